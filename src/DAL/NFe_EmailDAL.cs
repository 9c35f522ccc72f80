/*
 * Reads and updates the e-mail settings row named Padrão in Email_Configuracao. get selects that
 * row and passes it to fill, which maps its ten columns into an NFe_Email, while upSenha rewrites
 * only that row's Senha. Each call opens and closes its own connection and rethrows any database
 * error unchanged.
 */
using System;
using System.Linq;

using System.Data;
using System.Data.SqlClient;

using BLL;

namespace DAL
{
	public class NFe_EmailDAL
	{
        #region upSenha
        /// <summary>
        /// Replaces the stored password of the Padrão row; if that row does not exist, nothing
        /// changes and no error is raised.
        /// </summary>
        public static void upSenha(string senha)
        {
                 
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"UPDATE Email_Configuracao SET Senha = @Senha
                    WHERE (Configuracao = @Configuracao)";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Senha", senha);
                    cmd.Parameters.AddWithValue("@Configuracao", "Padrão");

                    conn.Open();

                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    conn.Close();
                }
            }
        }
        #endregion

        #region fill
        /// <summary>
        /// Fill the model from the database record
        /// </summary>
        private static NFe_Email fill(SqlDataReader dr)
        {
            NFe_Email obj = new NFe_Email();

            // Ordinals follow the SELECT list in get, so the two must change together.
            obj.Configuracao = dr[0].ToString();
            obj.Servidor = dr[1].ToString();
            obj.Nome = dr[2].ToString();                                    
            obj.Email = dr[3].ToString();
            obj.Cc = dr[4].ToString();
            obj.Bcc = dr[5].ToString();
            obj.Usuario = dr[6].ToString();
            obj.Senha = dr[7].ToString();
            // A bit column prints as True or False for Boolean.Parse; Porta must hold a whole
            // number or Int32.Parse throws, and a NULL in either throws too.
            obj.SSL = Boolean.Parse(dr[8].ToString());
            obj.Porta = Int32.Parse(dr[9].ToString());

            return obj;
        }
        #endregion


        #region get
        /// <summary>
        /// Get
        /// </summary>
        /// <param name="configuracao">string</param>
        public static NFe_Email get(string configuracao)
        {

            NFe_Email obj = new NFe_Email();
            SqlDataReader dr = null;
            using (SqlConnection oConn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string select = @"SELECT Configuracao, Servidor, Nome, Email, Cc, Bcc, Usuario,
                        Senha, SSL, Porta    
                        FROM Email_Configuracao
                        WHERE (Configuracao = @Configuracao)";
                    SqlCommand oCmd = new SqlCommand(select, oConn);

                    // The row is always selected by the fixed name Padrão, the same row upSenha
                    // writes.
                    oCmd.Parameters.AddWithValue("@Configuracao", "Padrão");

                    oConn.Open();

                    // CloseConnection closes the connection when the reader closes; the Close in
                    // finally acts on the same connection either way.
                    dr = oCmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        // Each row read replaces obj, so the last match wins; with no match, an
                        // empty NFe_Email is returned.
                        obj = fill(dr);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    oConn.Close();
                }
            }
            return obj;

        }
        #endregion
	}
}
