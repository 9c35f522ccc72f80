using System;
using System.Data.SqlClient;
using DAL;

namespace DAL
{
    class ParametroFilial
    {
        //Pega Ultima seqüencia
        public static long getUltimaSeq
        {
            get
            {
                // Stays 0 on any failure, so a caller cannot tell a real zero from a failed read.
                long ultima = 0;
                //Conexão                
                string strconn = Dados.StringDeConexao;
                SqlConnection connection = new SqlConnection(strconn);
                // Always reads the row with Codigo 1, unlike getUltimaNota which takes the branch
                // code.
                SqlCommand cmd = new SqlCommand("SELECT Ultima_Sequencia FROM Parametros_Filial WHERE Codigo = @Codigo", connection);
                cmd.Parameters.AddWithValue("@Codigo", 1);
                try
                {
                    connection.Open();
                    // ExecuteScalar returns null when no row has Codigo 1, so ToString throws and
                    // the catch leaves ultima at 0; a DBNull column gives an empty string that
                    // long.Parse rejects, also yielding 0.
                    string valor = cmd.ExecuteScalar().ToString();
                    ultima = long.Parse(valor);
                    connection.Close();
                }
                catch
                {
                    connection.Close();
                }
                return ultima;
            }
        }

        // Pega ultima Nota
        public static int getUltimaNota(Int16 filial)
        {
            int ultimaNota = 0;
            string strconn = Dados.StringDeConexao;
            SqlConnection connection = new SqlConnection(strconn);
            SqlCommand cmd = new SqlCommand("SELECT Ultima_Nota FROM Parametros_Filial WHERE Codigo = @Codigo", connection);
            cmd.Parameters.AddWithValue("@Codigo", filial);
            try
            {
                connection.Open();
                // A missing row or failed conversion lands in the catch, and the method returns 0
                // instead of throwing.
                string valor = cmd.ExecuteScalar().ToString();
                ultimaNota = int.Parse(valor);

            }
            catch
            {
                connection.Close();
            }
            finally
            {
                connection.Close();
            }
            return ultimaNota;
        }

        public static void upParametros(long sequencia)
        {
            String retcomando;
            string strconn = Dados.StringDeConexao;
            SqlConnection cnn = new SqlConnection(strconn);
            SqlCommand command = cnn.CreateCommand();
            string SQL = "UPDATE Parametros_Filial" +
                " SET [Ultima_Sequencia] = @Ultima_Sequencia" +
                " WHERE Codigo = @Codigo";
            try
            {
                cnn.Open();

                command.CommandText = SQL;
                command.Parameters.AddWithValue("@Ultima_Sequencia", sequencia);
                // Writes only the row with Codigo 1, matching getUltimaSeq.
                command.Parameters.AddWithValue("@Codigo", 1);
                command.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                // The error text is kept only in a local, so a failed update is not reported to
                // the caller.
                retcomando = "Error: " + ex.Message;
            }
            finally
            {
                cnn.Close();
            }
        
        }


    }
}
