/*
 * Looks up a city in the Cidades table by state and city name, ignoring letter case, and returns
 * it as an NFe_Cidades model. get runs the query and passes the first row to fill, which reads
 * columns by position.
 */
using System;
using System.Text;

using System.Data;
using System.Data.SqlClient;

using BLL;

namespace DAL
{
	public class NFe_CidadesDAL
	{
        #region private fill
        /// <summary>
        /// Reads by ordinal from SELECT *, so it depends on the table's column order being text,
        /// text, int, int, int; GetString and GetInt32 throw when a column has another type or is
        /// NULL.
        /// </summary>
        private static NFe_Cidades fill(SqlDataReader dr)
        {
            NFe_Cidades obj = new NFe_Cidades();
 
            obj.Cidade = dr.GetString(0);
            obj.UF = dr.GetString(1);
            obj.Ordem = dr.GetInt32(2);
            obj.Cod_UF = dr.GetInt32(3);
            obj.Cod_Cidade = dr.GetInt32(4);

            return obj;
        }
        #endregion


        #region get
        /// <summary>
        /// Get
        /// </summary>
        /// <param name="uf">string</param>
        /// <param name="cidade">string</param>
        public static NFe_Cidades get(string uf, string cidade)
        {
            
            NFe_Cidades obj = new NFe_Cidades();
            SqlDataReader dr = null;
            using (SqlConnection oConn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // Both the columns and the arguments are upper-cased, so a match does not
                    // depend on how either side is cased.
                    string select = @"SELECT * FROM Cidades WHERE (UPPER(Estado) = @Estado) AND 
                        (UPPER(Cidade) = @Cidade)";
                    SqlCommand oCmd = new SqlCommand(select, oConn);
                    oCmd.Parameters.AddWithValue("@Estado", uf.ToUpper());
                    oCmd.Parameters.AddWithValue("@Cidade", cidade.ToUpper());
                    oConn.Open();
                    dr = oCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        obj = fill(dr);
                        // break keeps only the first match; with none, the empty NFe_Cidades
                        // created above is returned.
                        break;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                    oConn.Close();
                }
            }
            return obj;
            
        }
        #endregion
	}
}
