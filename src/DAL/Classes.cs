/*
 * Reads and writes the Codigo/Nome rows of the Classes table, mapped to Classe objects. insert,
 * update, valid and getAll use the shared Dados.StringDeConexao, while list takes its own
 * connection string and filters on Data_Alteracao. getAll is the only instance method, so it alone
 * needs a Classes object to be created first.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace DAL
{
    public class Classes
    {
        public Classes()
        { }

        public static void insert(Classe o)
        {
            // The connection is not in a using block here; the finally below is what closes it,
            // whether the insert succeeds or throws.
            SqlConnection cn = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cm = cn.CreateCommand();
            string stm = @"INSERT INTO Classes (Codigo, Nome) VALUES (@Codigo,  @Nome)";

            // Open is inside try so a failed open still reaches the finally close.
            try
            {
                cn.Open();
                cm.CommandText = stm;
                cm.Parameters.AddWithValue("@Codigo", o.Codigo);
                cm.Parameters.AddWithValue("@Nome", o.Nome);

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

        /// <summary>
        /// Renames the row with o.Codigo; Codigo itself is only matched, never changed, and a
        /// missing row is silently left alone.
        /// </summary>
        public static void update(Classe o)
        {
            SqlConnection cn = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cm = cn.CreateCommand();
            string stm = @"UPDATE Classes SET Nome = @Nome WHERE (Codigo = @Codigo)";

            try
            {
                cn.Open();
                cm.CommandText = stm;
                cm.Parameters.AddWithValue("@Nome", o.Nome);
                cm.Parameters.AddWithValue("@Codigo", o.Codigo);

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

        /// <summary>
        /// Returns true when at least one row has this Codigo, e.g. a count of 1 gives true and 0
        /// gives false.
        /// </summary>
        public static bool valid(short codigo)
        {
            bool rtn = false;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(
                        @"SELECT COUNT(Codigo) AS Expr1 FROM Classes WHERE (Codigo = @Codigo)", cn);
                    cm.Parameters.AddWithValue("@Codigo", codigo);
                    cn.Open();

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

        /// <summary>
        /// Returns the rows changed on or after data_alteracao, read through the conx connection
        /// string rather than the shared one, with no ordering and no filter on Codigo.
        /// </summary>
        public static List<Classe> list(DateTime data_alteracao, string conx)
        {
            List<Classe> lista = new List<Classe>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(conx))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(
                        @"SELECT Codigo, Nome FROM Classes WHERE Data_Alteracao >= @Data", cn);
                    cm.Parameters.AddWithValue("@Data", data_alteracao);

                    cn.Open();
                    dr = cm.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Classe obj = new Classe();
                        // Values are read as objects and converted through text, so Codigo must
                        // parse as a short and a NULL Nome comes back as an empty string.
                        obj.Codigo = short.Parse(dr[0].ToString());
                        obj.Nome = dr[1].ToString();

                        lista.Add(obj);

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

        /// <summary>
        /// Returns every row with Codigo above zero, sorted by Nome; rows with Codigo 0 or below
        /// are left out, unlike in list.
        /// </summary>
        public List<Classe> getAll()
        {
            List<Classe> lista = new List<Classe>();
            SqlDataReader dr = null;
            using (SqlConnection cn= new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // There is no finally here; closing relies on the using block disposing the
                    // connection and on CloseConnection tying it to the reader.
                    SqlCommand cm = new SqlCommand(
                        @"SELECT Codigo, Nome FROM Classes WHERE (Codigo > 0) ORDER BY Nome", cn);
                    cn.Open();
                    dr = cm.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Classe obj = new Classe();
                        obj.Codigo = short.Parse(dr[0].ToString());
                        obj.Nome = dr[1].ToString();

                        lista.Add(obj);

                    }
                }
                catch
                {
                    throw;
                }
            }

            return lista;
        }



    }
}
