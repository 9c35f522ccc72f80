/*
 * Reads and writes rows of the Caixas table for the data layer, mapping each row to a BLL.Caixas
 * object. Every method opens its own connection from the given connection string, runs one
 * parameterized command and closes the connection in finally, so no call shares a connection or
 * transaction with another. list returns the rows of one filial changed since a date. valid tells
 * whether a filial and code pair exists. update and insert write one object keyed by Filial and
 * Codigo, and callers choose between them themselves.
 */
using BLL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace DAL
{
    public class Caixas
    {
        /// <summary>
        /// Returns the filial's rows whose Data_Alteracao is on or after the given date; with no
        /// match the list comes back empty, never null. The ordinals read below follow the column
        /// order of this SELECT, so the two must change together.
        /// </summary>
        public static List<BLL.Caixas> list(DateTime data_alteracao, Int16 filial, string conx)
        {
            List<BLL.Caixas> lista = new List<BLL.Caixas>();
            SqlDataReader reader = null;
            using (SqlConnection conn = new SqlConnection(conx))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(@"SELECT Filial, Codigo, Nome, Todos_Operadores, Operadores, 
                        Data_Alteracao, Ordem FROM Caixas WHERE (Data_Alteracao >= @Data) 
                        AND (Filial = @Filial)", conn);
                    cmd.Parameters.AddWithValue("@Data", data_alteracao);
                    cmd.Parameters.AddWithValue("@Filial", filial);

                    conn.Open();
                    // CloseConnection ties the connection's lifetime to the reader; the finally
                    // block and the using still close it when the method leaves.
                    reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        BLL.Caixas o = new BLL.Caixas();
                        o.Filial = reader.GetInt16(0);
                        o.Codigo = reader.GetInt16(1);
                        // GetString throws on a database NULL, so Nome and Operadores must hold
                        // values for the read to succeed.
                        o.Nome = reader.GetString(2);
                        o.Todos_Operadores = reader.GetBoolean(3);
                        o.Operadores = reader.GetString(4);
                        o.Data_Alteracao = reader.GetDateTime(5);
                        o.Ordem = reader.GetInt32(6);
                        lista.Add(o);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conn.Close();
                }
            }
            return lista;
        }
        /// <summary>
        /// Counts rows with this filial and code and returns true for one or more; for example a
        /// count of 1 parses to 1, which is greater than 0, so the pair is taken as existing.
        /// </summary>
        public static Boolean valid(Int16 filial, Int16 codigo, string conx)
        {
            Boolean ret = false;
            
            using (SqlConnection conn = new SqlConnection(conx))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(@"SELECT COUNT(Codigo) AS Expr1 FROM Caixas 
                        WHERE (Filial = @Filial) AND (Codigo = @Codigo)", conn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conn.Open();
                    Int16 registros = Int16.Parse(cmd.ExecuteScalar().ToString());
                    if (registros > 0)
                        ret = true;
                    else
                        ret = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conn.Close();
                }
            }
            return ret;
        }
        /// <summary>
        /// Overwrites Nome, the operator fields and Data_Alteracao of the row matching Filial and
        /// Codigo; Ordem is left untouched, and when no row matches the command affects zero rows
        /// without raising an error.
        /// </summary>
        public static void update(BLL.Caixas o, string conx)
        {
           
            using (SqlConnection conn = new SqlConnection(conx))
            {
                try
                {
                    string sql = @"UPDATE Caixas SET Nome = @Nome, 
                        Todos_Operadores = @Todos_Operadores, Operadores = @Operadores, 
                        Data_Alteracao = @Data_Alteracao WHERE (Filial = @Filial) AND (Codigo = @Codigo)";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Nome", o.Nome);
                    cmd.Parameters.AddWithValue("@Todos_Operadores", o.Todos_Operadores);
                    cmd.Parameters.AddWithValue("@Operadores", o.Operadores);
                    cmd.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);
                    cmd.Parameters.AddWithValue("@Filial", o.Filial);
                    cmd.Parameters.AddWithValue("@Codigo", o.Codigo);

                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Adds one row from the object's fields; Ordem is not in the column list, so the new row's
        /// Ordem comes from the table rather than from o.Ordem. Database errors are rethrown
        /// unchanged.
        /// </summary>
        public static void insert(BLL.Caixas o, string conx)
        {
            
            using (SqlConnection conn = new SqlConnection(conx))
            {
                try
                {
                    string sql = @"INSERT INTO Caixas (Filial, Codigo, Nome, Todos_Operadores, Operadores, 
                        Data_Alteracao) VALUES (@Filial, @Codigo, @Nome, @Todos_Operadores, @Operadores, 
                        @Data_Alteracao)";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Filial", o.Filial);
                    cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
                    cmd.Parameters.AddWithValue("@Nome", o.Nome);
                    cmd.Parameters.AddWithValue("@Todos_Operadores", o.Todos_Operadores);
                    cmd.Parameters.AddWithValue("@Operadores", o.Operadores);
                    cmd.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);

                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conn.Close();
                }
            }
        }
    }
}
