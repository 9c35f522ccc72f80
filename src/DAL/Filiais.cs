/*
 * Reads branch records from Parametros_Filial. get and checkFilial look up one code on the default
 * connection and turn any error into an empty Filial or false instead of throwing. listAll reads
 * every branch through a caller-supplied connection string and rethrows errors.
 */
using BLL;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace DAL
{
    public class Filiais
    {
        public Filiais()
        { 
            
        }
        /// <summary>
        /// Returns an empty Filial when the code is missing or any error occurs, since the catch
        /// starts it anew.
        /// </summary>
        public static Filial get(Int16 codigo)
        {
            Filial res = new Filial();
            SqlDataReader rdr = null;
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT Codigo, Nome, CNPJ FROM Parametros_Filial " +
                        "WHERE (Codigo = @Codigo)";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conn.Open();
                    rdr = cmd.ExecuteReader();

                    while (rdr.Read())
                    {
                        // GetInt16 and GetString require a smallint Codigo and non-NULL text
                        // columns. Any other type or a NULL makes them throw, and the catch then
                        // returns an empty Filial.
                        res.Codigo = rdr.GetInt16(0);
                        res.Nome = rdr.GetString(1);
                        res.CNPJ = rdr.GetString(2);
                        // Only the first matching row is used.
                        break;
                    }
                    conn.Close();
                }
                catch
                {
                    conn.Close();
                    res = new Filial();
                }
            }
            return res;
        }//Get
        /// <summary>
        /// An instance method, unlike get and listAll. Returns true when at least one row has the
        /// code. Returns false when none does, and also when opening or reading fails, because the
        /// catch does not rethrow.
        /// </summary>
        public bool checkFilial(Int16 codigo)
        {
            bool res = false;
            SqlDataReader rdr = null;
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT Codigo FROM Parametros_Filial WHERE (Codigo = @Codigo)";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conn.Open();
                    rdr = cmd.ExecuteReader();

                    if (rdr.Read())
                    {
                        res = true;
                    }
                    else
                    {
                        res = false;
                    }
                    rdr.Close();
                    conn.Close();
                } 
                catch
                {
                    conn.Close();
                }
            }
            return res;
        }//Check
        /// <summary>
        /// Lists the code and name of every branch, leaving CNPJ unset, in no set order. An empty
        /// table gives an empty list.
        /// </summary>
        public static List<Filial> listAll(string conx)
        {
            List<Filial> res = new List<Filial>();
            SqlDataReader rdr = null;

            using (SqlConnection conn = new SqlConnection(conx))
            {
                try
                {

                    string sql = "SELECT Codigo, Nome FROM Parametros_Filial";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    conn.Open();
                    rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (rdr.Read())
                    {
                        Filial f = new Filial();
                        f.Codigo = Int16.Parse(rdr[0].ToString());
                        f.Nome = rdr[1].ToString();
                        res.Add(f);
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
        }//FIM
    }
}
