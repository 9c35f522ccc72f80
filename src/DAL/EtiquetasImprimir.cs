/*
 * Inserts one label-printing row of product, quantity and supplier into Etiquetas_Imprimir. The
 * insert runs inside the caller's CommittableTransaction on the caller's open connection.
 */
using System.Data.SqlClient;

namespace DAL
{
    public class EtiquetasImprimir
    {
        //Salva ultimas etiquetas
        public void setEtiquetas(int filial, int funcionario, string produto, decimal etiquetas, int fornecedor, SqlConnection conexaoSql, System.Transactions.CommittableTransaction ct)
        {
            conexaoSql.EnlistTransaction(ct);

            SqlCommand cmd = conexaoSql.CreateCommand();
            string strInsert = "INSERT INTO Etiquetas_Imprimir (Filial, Funcionario, Produto, Quantidade, Fornecedor) VALUES (@Filial, @Funcionario, @Produto, @Quantidade, @Fornecedor)";
            
				// Unlike the transactional methods in Estoque, this method rethrows without
				// rolling back ct, so the caller decides whether to roll back.
				try {
                    cmd.CommandText = strInsert;
                    cmd.Parameters.AddWithValue("@Filial", filial );
                    cmd.Parameters.AddWithValue("@Funcionario", funcionario);
                    cmd.Parameters.AddWithValue("@Produto", produto);
                    cmd.Parameters.AddWithValue("@Quantidade", etiquetas);
                    cmd.Parameters.AddWithValue("@Fornecedor", fornecedor);
                    cmd.ExecuteNonQuery();
				
				} catch  {
					throw;
				}
        }

    }
}
