/*
 * Reads and writes rows of the Familias table, each mapped to a BLL Familia with Codigo and Nome.
 * Every method opens its own SqlConnection. The connection string comes from
 * Dados.StringDeConexao, except in list, which takes it from the caller. Any input values are
 * bound as SQL parameters, not joined into the SQL text. Errors are rethrown unchanged, so callers
 * must handle them. valid, getMaxCodigo and insert are separate calls with no shared transaction,
 * so a code found free by one call is not held for the next.
 */
using BLL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;

namespace DAL
{
    public class Familias
    {
        public Familias()
        {

        }
        /// <summary>
        /// Inserts one row with the given Codigo and Nome without first checking whether that code
        /// exists; callers can use valid beforehand.
        /// </summary>
        public static void insert(Familia o)
        {
            // The connection is closed in the finally block rather than by a using block, so Close
            // runs whether the insert succeeds or throws.
            SqlConnection conn = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conn.CreateCommand();
            string sql = "INSERT INTO Familias " +
                        "(Codigo, Nome) " +
                        "VALUES " +
                        "(@Codigo, " +
                        " @Nome)";

            try
            {
                conn.Open();
                cmd.CommandText = sql;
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
        /// Changes only Nome, matching the row by Codigo. If no row has that code, ExecuteNonQuery
        /// affects zero rows and the method still returns normally.
        /// </summary>
        public static void update(Familia o)
        {
            SqlConnection conn = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conn.CreateCommand();
            string sql = "UPDATE Familias SET " +
                         "Nome = @Nome " +
                         "WHERE (Codigo = @Codigo)";
            try
            {
                conn.Open();
                cmd.CommandText = sql;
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
        /// COUNT always yields exactly one row, so ExecuteScalar returns a number, 0 when the code
        /// is absent, which is converted to Int16 through its string form. Example: a code stored
        /// once gives 1, so the result is true.
        /// </summary>
        public static bool valid(Int16 codigo)
        {
            bool res = false;
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT COUNT(Codigo) AS Expr1 FROM Familias " +
                                 "WHERE (Codigo = @Codigo)";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conn.Open();
                    Int16 contar;
                    contar = Int16.Parse(cmd.ExecuteScalar().ToString());
                    if (contar > 0) { res = true; } else { res = false; }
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
            return res;
        }
        /// <summary>
        /// Returns a new Familia even when nothing matches, leaving its fields as the constructor
        /// sets them. If several rows matched, the last one read would overwrite the earlier ones.
        /// </summary>
        public static Familia get(int codigo)
        {
            Familia res = new Familia();
            SqlDataReader rdr = null;
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT Codigo, Nome FROM Familias " +
                                 "WHERE (Codigo = @Codigo)";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conn.Open();
                    // CloseConnection makes closing the reader also close the connection; the
                    // finally block and the using block close it as well.
                    rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (rdr.Read())
                    {
                        res.Codigo = Int16.Parse(rdr[0].ToString());
                        res.Nome = rdr[1].ToString();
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
            return res;
        }
        /// <summary>
        /// Codes of 9999 and above are left out of the maximum. Example: codes 1, 7 and 9999 give
        /// 7. If no row qualifies, MAX returns NULL, which arrives as DBNull, so the result stays
        /// 0.
        /// </summary>
        public static int getMaxCodigo()
        {
            int res = 0;
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT MAX(Codigo) FROM Familias " +
                                "WHERE (Codigo < 9999)";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    conn.Open();
                    var campo = cmd.ExecuteScalar();
                    if (campo != null && campo != DBNull.Value)
                        res = int.Parse(campo.ToString());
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
            return res;
        }
        /// <summary>
        /// This is an instance method, unlike the others here, so a Familias object is needed to
        /// call it. Rows with Codigo 0 or below are skipped, and the list is sorted by Nome. No
        /// rows gives an empty list. The using block closes the connection on both success and
        /// error.
        /// </summary>
        public List<Familia> getAll()
        {
            List<Familia> res = new List<Familia>();
            SqlDataReader rdr = null;
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT Codigo, Nome FROM Familias " +
                                 "WHERE (Codigo > 0) " +
                                 "ORDER BY Nome";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    conn.Open();
                    rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (rdr.Read())
                    {
                        Familia Lfamilia = new Familia();
                        Lfamilia.Codigo = Int16.Parse(rdr[0].ToString());
                        Lfamilia.Nome = rdr[1].ToString();
                        res.Add(Lfamilia);
                    }
                }
                catch
                {
                    throw;
                }

            }
            return res;
        }
        /// <summary>
        /// Returns families whose Data_Alteracao is on or after the given moment, through the
        /// connection string passed in conx. The rows come back in no set order.
        /// </summary>
        public static List<Familia> list(DateTime data, string conx)
        {
            List<Familia> res = new List<Familia>();
            SqlDataReader rdr = null;
            using (SqlConnection conn = new SqlConnection(conx))
            {
                try
                {
                    string sql = "SELECT Codigo, Nome FROM Familias " +
                                 "WHERE Data_Alteracao >= @Data";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Data", data);
                    conn.Open();
                    rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (rdr.Read())
                    {
                        Familia Lfamilia = new Familia();
                        Lfamilia.Codigo = Int16.Parse(rdr[0].ToString());
                        Lfamilia.Nome = rdr[1].ToString();
                        res.Add(Lfamilia);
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
            return res;
        }
    }
}
