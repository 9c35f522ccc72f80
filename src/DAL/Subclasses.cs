/*
 * Reads and writes the SubClasses table, mapping each row's Codigo, parsed as a short, and its
 * Nome onto a Subclasse object. insert, update, valid and getAll connect through
 * Dados.StringDeConexao, while list uses a connection string passed in by its caller, so it can
 * read a different database. Each method opens its own connection and rethrows any exception after
 * that connection is closed or disposed. getAll is the only instance method, so it needs a
 * Subclasses object, while the others are called on the type.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    public class Subclasses
    {
        public Subclasses()
        {
        }

        #region Métodos
        /// <summary>
        /// Insert registro
        /// </summary>
        public static void insert(Subclasse o)
        {
            // Codigo comes from the caller rather than being generated here; any SQL error is
            // rethrown to the caller once finally has closed the connection.
            SqlConnection conn = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "INSERT INTO SubClasses (Codigo, Nome) VALUES (@Codigo,  @Nome)";

            try
            {
                conn.Open();

                cmd.CommandText = comando;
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
                conn.Close();
            }
        }

        /// <summary>
        /// Update Registro
        /// </summary>
        public static void update(Subclasse o)
        {
            // Only Nome changes, and Codigo selects the row; a Codigo with no matching row updates
            // nothing and raises no error.
            SqlConnection conn = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "UPDATE SubClasses SET Nome = @Nome WHERE (Codigo = @Codigo)";

            try
            {
                conn.Open();

                cmd.CommandText = comando;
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
                conn.Close();
            }
        }

        /// <summary>
        /// Valida existencia da sub classe de acordo com o codigo
        /// </summary>
        public static Boolean valid(short codigo)
        {
            // Counts SubClasses rows with the given Codigo: a count above zero returns true and
            // zero returns false, while a failure propagates to the caller instead of returning
            // false.
            Boolean status = false;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT COUNT(Codigo) AS Expr1 FROM SubClasses WHERE (Codigo = @Codigo)", conn);
                    // @codigo is C# verbatim-identifier syntax for the codigo parameter, not a
                    // separate variable.
                    cmd.Parameters.AddWithValue("@Codigo", @codigo);
                    conn.Open();

                    short resp = short.Parse(cmd.ExecuteScalar().ToString());

                    if (resp > 0)
                        status = true;
                    else
                        status = false;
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

            return status;
        }

        /// <summary>
        /// Records with specification
        /// </summary>
        public List<Subclasse> getAll()
        {
            // Only subclasses with Codigo above 0 are returned, sorted by Nome, so a row with code
            // 0 or below never appears in the list.
            List<Subclasse> lstSub = new List<Subclasse>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT Codigo, Nome" +
                                                    " FROM Subclasses" +
                                                    " WHERE (Codigo > 0)" +
                                                    " ORDER BY Nome", conn);
                    conn.Open();
                    // CloseConnection closes the connection when the reader closes; the enclosing
                    // using block also disposes the connection when the loop ends or an exception
                    // leaves it.
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Subclasse o = new Subclasse();
                        o.Codigo = short.Parse(dr[0].ToString());
                        o.Nome = dr[1].ToString();

                        lstSub.Add(o);
                    }
                }
                catch
                {
                    throw;
                }
            }

            return lstSub;
        }

        /// <summary>
        /// List Records
        /// </summary>
        public static List<Subclasse> list(DateTime data, String conx)
        {
            // Returns the subclasses whose Data_Alteracao is on or after data, read through conx.
            // Rows with NULL Data_Alteracao are excluded, and with no ORDER BY the rows arrive in
            // whatever order the server returns them.
            List<Subclasse> lstSub = new List<Subclasse>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(conx))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT Codigo, Nome" +
                                                             " FROM Subclasses" +
                                                             " WHERE Data_Alteracao >= @Data", conn);
                    cmd.Parameters.AddWithValue("@Data", data);
                    conn.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Subclasse o = new Subclasse();
                        // short.Parse on the text of Codigo throws if the value does not fit in a
                        // short, and that exception is passed on to the caller.
                        o.Codigo = short.Parse(dr[0].ToString());
                        o.Nome = dr[1].ToString();

                        lstSub.Add(o);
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

            return lstSub;
        }
        #endregion
    }
}
