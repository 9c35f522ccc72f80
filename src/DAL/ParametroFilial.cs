/*
 * Reads and updates counters kept in the Parametros_Filial table, opening a new connection from
 * Dados.StringDeConexao for each call. The sequence value is always read from and written to the
 * row with Codigo 1. The last note number is read from the row whose Codigo matches the filial
 * argument. A caller that needs the next sequence reads it through getUltimaSeq and stores the new
 * value with upParametros; each call runs on its own connection, with no transaction linking them.
 */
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
                // Stays 0 only until the parse succeeds; any failure rethrows, so the caller never
                // receives this default.
                long ultima = 0;
                //Conexão                
                string strconn = Dados.StringDeConexao;
                SqlConnection connection = new SqlConnection(strconn);
                SqlCommand cmd = new SqlCommand("SELECT Ultima_Sequencia FROM Parametros_Filial WHERE Codigo = @Codigo", connection);
                cmd.Parameters.AddWithValue("@Codigo", 1);
                try
                {
                    connection.Open();
                    // A missing row, a NULL column or a failed read throws to the caller.
                    string valor = cmd.ExecuteScalar().ToString();
                    // The scalar is turned into text and parsed back, so text that is not a whole
                    // number within the range of long throws here.
                    ultima = long.Parse(valor);
                    connection.Close();
                }
                catch
                {
                    // Closing here as well as after the read keeps the connection from staying
                    // open when the query or the parse throws; the same exception then goes on to
                    // the caller.
                    connection.Close();
                    throw;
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
            // Unlike getUltimaSeq, the row is chosen by the caller's filial value rather than
            // fixed at 1.
            cmd.Parameters.AddWithValue("@Codigo", filial);
            try
            {
                connection.Open();
                // A missing row or failed conversion throws to the caller.
                string valor = cmd.ExecuteScalar().ToString();
                ultimaNota = int.Parse(valor);

            }
            catch
            {
                throw;
            }
            finally
            {
                connection.Close();
            }
            return ultimaNota;
        }

        public static void upParametros(long sequencia)
        {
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
                // Codigo is fixed at 1, the same row getUltimaSeq reads, so one sequence counter
                // is shared whatever branch the caller works for.
                command.Parameters.AddWithValue("@Codigo", 1);
                // The affected row count is not checked, so if no row has Codigo 1 the call
                // finishes without changing anything.
                command.ExecuteNonQuery();

            }
            catch
            {
                throw;
            }
            finally
            {
                cnn.Close();
            }
        
        }


    }
}
