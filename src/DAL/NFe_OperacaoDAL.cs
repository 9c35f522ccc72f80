/*
 * Reads one operation from either Operacoes_Saida or Operacoes_Entrada into an NFe_Operacao.
 * getSaida and getEntrada run the same lookup against different tables and share fill, which maps
 * four columns by position.
 */
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    public class NFe_OperacaoDAL
    {  
        /// <summary>
        /// Column 2 always lands in Tipo_Estado, so for entry operations that property holds
        /// Tipo_Modelo_Nota. Nome is filled from the Nome_Nota column.
        /// </summary>
        private static NFe_Operacao fill(SqlDataReader dr)
        {
            NFe_Operacao c = new NFe_Operacao();
            c.Codigo = int.Parse(dr[0].ToString());
            c.Nome = dr[1].ToString();
            c.Tipo_Estado = dr[2].ToString();           
            c.Tipo = dr[3].ToString();
            return c;
        }

        /// <summary>
        /// Returns a blank NFe_Operacao when no row has this code; otherwise only the first row
        /// read is used. Closing cn in finally also ends the reader opened with CloseConnection.
        /// </summary>
        public static NFe_Operacao getSaida(int codigo)
        {
            NFe_Operacao temp = new NFe_Operacao();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"SELECT Codigo, Nome_Nota, Tipo_Estado, Tipo FROM Operacoes_Saida 
                        WHERE Codigo = @Codigo", cn);
                    cm.Parameters.AddWithValue("@Codigo", codigo);
                    cn.Open();
                    dr = cm.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while(dr.Read())
                    {
                        temp = NFe_OperacaoDAL.fill(dr);
                        break;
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
            return temp;
        }


        /// <summary>
        /// Works like getSaida but reads Operacoes_Entrada. The returned object carries nothing
        /// that marks which table it came from.
        /// </summary>
        public static NFe_Operacao getEntrada(int codigo)
        {
            NFe_Operacao temp = new NFe_Operacao();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"SELECT Codigo, Nome_Nota, Tipo_Modelo_Nota, Tipo 
                        FROM Operacoes_Entrada 
                        WHERE Codigo = @Codigo", cn);
                    cm.Parameters.AddWithValue("@Codigo", codigo);
                    cn.Open();
                    dr = cm.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while(dr.Read())
                    {
                        temp = NFe_OperacaoDAL.fill(dr);
                        break;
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
            return temp;
        }
    }
}
