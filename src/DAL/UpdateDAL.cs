using System.Data.SqlClient;

namespace DAL
{
    public class UpdateDAL
    {
        public static void runCommandDB(string comando)
        {
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(comando, con);
                    con.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }               
            }
        }      
    }
}
