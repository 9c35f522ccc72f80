/*
 * Stores and reads sizes in the Tamanhos table, each a short Codigo with a Nome. insert, update
 * and valid open their own connection from Dados.StringDeConexao, close it in a finally block and
 * rethrow any database error unchanged. list takes its connection string from the caller and
 * returns only rows changed since a given date.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAL
{
    public class Tamanho
    {
        /// <summary>
        /// Codigo comes from the caller and is neither generated nor checked here, so a clash with
        /// an existing row is left to the table to reject; that error reaches the caller after the
        /// connection closes.
        /// </summary>
        public static void insert(BLL.Tamanho o)
        {
            SqlConnection con = new SqlConnection(Dados.StringDeConexao);
            SqlCommand command = con.CreateCommand();
            string query = "INSERT INTO Tamanhos (Codigo, Nome) VALUES (@Codigo,  @Nome)";
            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Codigo", o.Codigo);
                command.Parameters.AddWithValue("@Nome", o.Nome);
                command.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Codigo only selects the row and Nome is the one column written; the affected-row count
        /// is ignored, so an unknown Codigo changes nothing and reports nothing.
        /// </summary>
        public static void update(BLL.Tamanho o)
        {
            SqlConnection con = new SqlConnection(Dados.StringDeConexao);
            SqlCommand command = con.CreateCommand();
            string query = "UPDATE Tamanhos SET Nome = @Nome WHERE (Codigo = @Codigo)";
            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Nome", o.Nome);
                command.Parameters.AddWithValue("@Codigo", o.Codigo);
                command.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                con.Close();
            }
        }

        public static bool valid(short codigo)
        {
            bool valido = false;
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand command = new SqlCommand("SELECT COUNT(Codigo) AS Expr1 FROM Tamanhos WHERE (Codigo = @Codigo)", con);
                    command.Parameters.AddWithValue("@Codigo", codigo);
                    con.Open();
                    // COUNT's text is parsed as a short, so any count from 1 up gives true and 0
                    // gives false; a count above 32767 would throw OverflowException instead.
                    short quant = short.Parse(command.ExecuteScalar().ToString());
                    if (quant > 0)
                        valido = true;
                    else
                        valido = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
            return valido;
        }

        /// <summary>
        /// The date filter is inclusive, and the connection comes from conx rather than
        /// Dados.StringDeConexao, so the caller picks the database to read from.
        /// </summary>
        public static List<BLL.Tamanho> list(DateTime data_alteracao, string conx)
        {
            List<BLL.Tamanho> lista = new List<BLL.Tamanho>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(conx))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT Codigo, Nome FROM Tamanhos WHERE Data_Alteracao >= @Data", cn);
                    cmd.Parameters.AddWithValue("@Data", data_alteracao);

                    cn.Open();
                    dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        BLL.Tamanho c = new BLL.Tamanho();
                        // Columns are read by position in SELECT order; a NULL Codigo gives empty
                        // text and short.Parse throws.
                        c.Codigo = short.Parse(dr[0].ToString());
                        c.Nome = dr[1].ToString();
                        lista.Add(c);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    cn.Close();
                }
            }

            return lista;
        }
    }
}
