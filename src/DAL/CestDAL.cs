/*
 * Reads and writes rows of the CEST table, each mapped to a BLL.Cest with the three text columns
 * CEST, NCM and Nome. Every method opens its own connection from Dados.StringDeConexao; fill holds
 * the shared column-to-field mapping used by get and getByNCM, and CEST serves as the key for get,
 * up and valid.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using BLL;

namespace DAL
{
    public class CestDAL
    {
        /// <summary>
        /// Maps the current reader row by ordinal, so any query passed here must select CEST, NCM
        /// and Nome in that order, each non-NULL, or GetString throws.
        /// </summary>
        private static Cest fill(SqlDataReader dr)
        {
            Cest o = new Cest();
            o.CEST = dr.GetString(0);
            o.NCM = dr.GetString(1);
            o.Nome = dr.GetString(2);
            return o;
        }

        /// <summary>
        /// Looks up one CEST by exact code; when no row matches, the result is a fresh
        /// default-constructed Cest rather than null, so callers cannot tell absence by a null
        /// check.
        /// </summary>
        public static Cest get(string codigo)
        {
            Cest o = new Cest();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(
                        @"SELECT CEST, NCM, Nome FROM CEST 
                        WHERE (CEST = @CEST)", cn);
                    cm.Parameters.AddWithValue("@CEST", codigo);
                    cn.Open();

                    dr = cm.ExecuteReader();

                    // The loop reads at most one row: break stops after the first, so if
                    // duplicates existed only the first one returned would be used.
                    while (dr.Read())
                    {                            
                        o = fill(dr);
                        break;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // The reader is closed before the connection, and only if ExecuteReader got
                    // far enough to create it.
                    if (dr != null)
                        dr.Close();
                    cn.Close();
                }
            }
            return o;
        }

        /// <summary>
        /// Returns every CEST whose NCM contains the given text anywhere, e.g. ncm "8471" matches
        /// NCM values beginning, ending or containing 8471.
        /// </summary>
        public static List<Cest> getByNCM(string ncm)
        {
            List<Cest> lista = new List<Cest>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The IF EXISTS guard runs the SELECT only when a table named CEST exists;
                    // otherwise the batch yields no result set, Read returns false at once and the
                    // method returns an empty list instead of failing.
                    SqlCommand cm = new SqlCommand(
                        @"
                        IF (EXISTS (SELECT * 
                         FROM INFORMATION_SCHEMA.TABLES 
                         WHERE TABLE_NAME = 'CEST'))
                            BEGIN
                        SELECT CEST, NCM, Nome FROM CEST 
                        WHERE (NCM LIKE @NCM)
                            END", cn);
                    cm.Parameters.AddWithValue("@NCM", "%" + ncm + "%");
                    cn.Open();

                    dr = cm.ExecuteReader();

                    while (dr.Read())
                    {                          
                        lista.Add(fill(dr));
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                    cn.Close();
                }
            }
            return lista;
        }

        /// <summary>
        /// Rewrites NCM and Nome for the row with o.CEST; a code with no row changes nothing and
        /// raises no error, since the row count is not checked.
        /// </summary>
        public static void up(Cest o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"UPDATE CEST SET NCM = @NCM,
                        Nome = @Nome 
                        WHERE (CEST = @CEST)", cn);
                    cm.Parameters.AddWithValue("@NCM", o.NCM);
                    cm.Parameters.AddWithValue("@Nome", o.Nome);
                    cm.Parameters.AddWithValue("@CEST", o.CEST);
                    
                    cn.Open();
                    cm.ExecuteNonQuery();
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
        }

        /// <summary>
        /// Adds a new row with all three fields; duplicate handling is left to the database, and
        /// any error is rethrown to the caller.
        /// </summary>
        public static void set(Cest o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"INSERT INTO CEST (CEST, NCM, Nome) VALUES 
                        (@CEST, @NCM, @Nome)", cn);
                    cm.Parameters.AddWithValue("@CEST", o.CEST);
                    cm.Parameters.AddWithValue("@NCM", o.NCM);
                    cm.Parameters.AddWithValue("@Nome", o.Nome);

                    cn.Open();
                    cm.ExecuteNonQuery();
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
        }

        public static bool valid(string codigo)
        {
            bool rtn = false;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(
                        @"SELECT COUNT(CEST) AS Expr1 FROM CEST 
                        WHERE (CEST = @CEST)", cn);
                    cm.Parameters.AddWithValue("@CEST", codigo);

                    cn.Open();

                    // COUNT is parsed as short, so any positive count gives true and zero gives
                    // false.
                    short valor = short.Parse(cm.ExecuteScalar().ToString());

                    if (valor > 0)
                        rtn = true;
                    else
                        rtn = false;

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
            return rtn;
        }
    }   
}
