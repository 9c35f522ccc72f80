/*
 * Reads all tax-rule rows stored for one tax class in Classes_Imposto_Operacao and turns each one
 * into an NFe_Classe_Imposto_Operacao. listByClasse runs the filtered query and passes each reader
 * row to fill. fill reads columns purely by position, so the SELECT list and fill's indexes must
 * always change together.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    public class NFe_Classe_Imposto_OperacaoDAL
    {
        /// <summary>
        /// Maps the current reader row by position, and the SQL names differ from the property
        /// names: for example, column 5 (Extra6) becomes ICMS_Perc_ST and column 11
        /// (Base_Perc_Red_Normal) becomes ICMS_Perc_Red.
        /// </summary>
        private static NFe_Classe_Imposto_Operacao fill(SqlDataReader dr)
        {
            NFe_Classe_Imposto_Operacao c = new NFe_Classe_Imposto_Operacao();
            c.Classe_Imposto = short.Parse(dr[0].ToString());
            c.Operacao = int.Parse(dr[1].ToString());
            // A NULL CFOP reads as an empty string through DBNull.ToString() and is stored as 0.
            // For example, NULL gives 0 and "5102" gives 5102.
            c.CFOP = string.IsNullOrEmpty(dr[2].ToString()) ? 0 : int.Parse(dr[2].ToString());            
            c.ICMS_CST = dr[3].ToString();
            // The decimal columns get no empty check, so a NULL in any of them makes decimal.Parse
            // throw a FormatException, and the whole list is lost.
            c.ICMS_Perc = decimal.Parse(dr[4].ToString());
            c.ICMS_Perc_ST = decimal.Parse(dr[5].ToString());
            c.ICMS_MVA = decimal.Parse(dr[6].ToString());
            c.ICMS_Tipo_Base_Calculo = dr[7].ToString();
            c.ICMS_Base_Perc_Red = decimal.Parse(dr[8].ToString());
            c.ICMS_Base_Perc_Valor = decimal.Parse(dr[9].ToString());
            c.ICMS_Base_Valor = decimal.Parse(dr[10].ToString());
            c.ICMS_Perc_Red = decimal.Parse(dr[11].ToString());
            c.ICMS_Perc_Diferido = decimal.Parse(dr[12].ToString());
            c.Imp_Fiscal_Tipo = dr[13].ToString();
            c.Imp_Fiscal_Perc = decimal.Parse(dr[14].ToString());
            c.PIS_COFINS_Tipo = dr[15].ToString();
            c.PIS_Perc = decimal.Parse(dr[16].ToString());
            c.PIS_Perc_ST = decimal.Parse(dr[17].ToString());
            c.COFINS_Perc = decimal.Parse(dr[18].ToString());
            c.COFINS_Perc_ST = decimal.Parse(dr[19].ToString());
            c.ICMS_CST_Simples = dr[20].ToString();
            c.IPI_CST = dr[21].ToString();
            c.IPI_Perc = decimal.Parse(dr[22].ToString());
            return c;
        }

        /// <summary>
        /// Returns an empty list, not null, when the class has no rows. Rows come in whatever order
        /// the database returns, since there is no ORDER BY.
        /// </summary>
        public static List<NFe_Classe_Imposto_Operacao> listByClasse(short classe_imposto)
        {
            List<NFe_Classe_Imposto_Operacao> List = new List<NFe_Classe_Imposto_Operacao>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"SELECT Classe_Imposto, Operacao, CFOP, CST_ICMS, 
                        Percentual_ICMS, Extra6, MVA, Tipo_Base_Calculo, Base_Perc_Red,
                        Base_Perc_Valor, Base_Valor, Base_Perc_Red_Normal, ICMS_Diferido_Perc,
                        Imp_Fiscal_Tipo, Imp_Fiscal_ICMS, CST_PIS, Perc_Pis, Perc_Pis_ST,
                        Perc_Cofins, Perc_Cofins_ST, CST_ICMS_Simples, CST_IPI, Percentual_IPI 
                        FROM Classes_Imposto_Operacao 
                        WHERE (Classe_Imposto = @Classe_Imposto)", cn);
                    cm.Parameters.AddWithValue("@Classe_Imposto",classe_imposto);
                    cn.Open();
                    // CloseConnection ties the connection to the reader, so dr.Close in finally
                    // also closes cn. The later cn.Close and the using dispose then act on an
                    // already closed connection and do nothing.
                    dr = cm.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while(dr.Read())
                    {
                        List.Add(fill(dr));
                    }
                }
                catch
                {
                    // The rethrow passes the exception on unchanged, and finally still runs to
                    // release the reader and connection.
                    throw;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                    cn.Close();
                }
            }
            return List;
        }
    }
}
