/*
 * Looks up one outgoing operation by its code and returns its code, name and type, or an object
 * with default fields when the code is not found.
 */
using System.Data.SqlClient;

namespace DAL
{
public class Operacoes_Saida
{
    /// <summary>
    /// The BLL prefix is required because inside namespace DAL the bare name refers to this class.
    /// </summary>
    public static BLL.Operacoes_Saida getOperacao_Saida(short codigo)
    {
        SqlDataReader dr = null;
        BLL.Operacoes_Saida op = new BLL.Operacoes_Saida();
        using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
        {
            try
            {
                SqlCommand com = new SqlCommand(
                    @"SELECT Codigo, Nome, Tipo FROM Operacoes_Saida WHERE (Codigo = @Codigo)"
, 
                    conn);
                com.Parameters.AddWithValue("@Codigo", codigo);
                conn.Open();
                dr = com.ExecuteReader();
                // Each matching row overwrites the fields in turn, so if the code appears more
                // than once, the last row read wins.
                while (dr.Read())
                {
                    op.Codigo = short.Parse(dr[0].ToString());
                    op.Nome = dr[1].ToString();
                    op.Tipo = dr[2].ToString();
                }
            }
            catch { throw; }
            finally
            {
                conn.Close();
            }
        }
        return op;
    }
}
}
