/*
 * Moves colours between BLL.Cor objects and the Cores table. insert and update write by code,
 * valid and get read a single code, and list returns the colours changed since a given moment from
 * a database named by the caller. Each call opens and closes its own connection and passes errors
 * on to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    public class Cor
    {
        /// <summary>
        /// Inserts a new row without first checking whether the code exists; valid reports whether
        /// a code is already stored.
        /// </summary>
        public static void insert(BLL.Cor o)
        {
            SqlConnection conx = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conx.CreateCommand();
            string SQL = "INSERT INTO Cores (" +
                "Codigo, Nome" +
                ") VALUES (" +
                "@Codigo, " +
                " @Nome)";

            try
            {
                conx.Open();
                cmd.CommandText = SQL;
                cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
                cmd.Parameters.AddWithValue("@Nome", o.Nome);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }
        }

        /// <summary>
        /// Renames the colour with o.Codigo. An unknown code updates nothing and raises no error.
        /// </summary>
        public static void update(BLL.Cor o)
        {
            SqlConnection conx = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conx.CreateCommand();
            string SQL = "UPDATE Cores SET " +
                "Nome = @Nome WHERE (Codigo = @Codigo)";
            try
            {
                conx.Open();
                cmd.CommandText = SQL;
                cmd.Parameters.AddWithValue("@Nome", o.Nome);
                cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }

        }

        /// <summary>
        /// Returns true when at least one Cores row has the code.
        /// </summary>
        public static bool valid(short codigo)
        {
            bool existe = false;
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT COUNT(Codigo) AS Expr1 FROM Cores WHERE (Codigo = @Codigo)", conx);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conx.Open();

                    // COUNT returns a single value, which is parsed through its text form into a
                    // short.
                    short i = short.Parse(cmd.ExecuteScalar().ToString());
                    if (i > 0)
                        existe = true;
                    else
                        existe = false;

                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }

            return existe;
        }

        /// <summary>
        /// Returns the colour with the given code. If there is no such row, a blank object is
        /// returned.
        /// </summary>
        public static BLL.Cor get(short codigo)
        {
            BLL.Cor p = new BLL.Cor();
            SqlDataReader dr = null;

            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT Codigo, Nome FROM Cores " +
                        "WHERE Codigo = @Codigo", conx);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conx.Open();
                    // CloseConnection ties the connection to the reader, and the finally and using
                    // close it either way. The break keeps the first row if a code occurs more
                    // than once.
                    dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        p.Codigo = short.Parse(dr[0].ToString());
                        p.Nome = dr[1].ToString();
                        
                        break;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }

            return p;
        }

        /// <summary>
        /// Returns the colours whose Data_Alteracao is on or after the given moment. It uses the
        /// connection string passed in rather than Dados, so it can read another database. Rows
        /// with a NULL Data_Alteracao fail the comparison and are left out.
        /// </summary>
        public static List<BLL.Cor> list(DateTime data_alteracao, string conx)
        {
            List<BLL.Cor> lst = new List<BLL.Cor>();
            SqlDataReader dr = null;

            using (SqlConnection con = new SqlConnection(conx))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT Codigo, Nome FROM Cores " +
                        "WHERE Data_Alteracao >= @Data", con);
                    cmd.Parameters.AddWithValue("@Data", data_alteracao);
                    con.Open();
                    dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        BLL.Cor p = new BLL.Cor();
                        // Codigo is parsed from text, so a stored value outside the short range
                        // throws OverflowException.
                        p.Codigo = short.Parse(dr[0].ToString());
                        p.Nome = dr[1].ToString();                        
                        lst.Add(p);
                    }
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

            return lst;
        }
    }
}
