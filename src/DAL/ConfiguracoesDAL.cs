/*
 * Keeps a settings table (Configuracoes) keyed by Funcao, clears the active-users table, and reads
 * a network adapter address from the database server. Each method opens its own connection from
 * Dados.StringDeConexao, or from Dados.StringDeConexaoShop for getValorShop, runs one command, and
 * closes the connection in a finally block. Every failure is rethrown unchanged. validIntegracao
 * returns true when Funcao has no non-null value, and insertIntegracao does not check for an
 * existing row, so that answer is what separates the insert case from the update case.
 */
using BLL;

using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using Util;

namespace DAL
{
    #region(ConfiguracoesDAL)

    public class ConfiguracoesDAL
    {
        /// <summary>
        /// Deletes every row of Usuarios_Ativos with no filter. The finally closes the connection
        /// even when ExecuteNonQuery throws, before the using block disposes it.
        /// </summary>
        public static void delUsuariosLogados()
        {
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strCmdText;
                    strCmdText = "DELETE FROM Usuarios_Ativos";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx);
                    conx.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
        }
        /// <summary>
        /// Adds a settings row for funcao with Filial fixed at 0. Nothing here looks for an
        /// existing row with the same Funcao, so two calls store two rows.
        /// </summary>
        public static void insertIntegracao(string valor, string funcao)
        {
            SqlConnection conx = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conx.CreateCommand();
            string strCmdText = @"INSERT INTO Configuracoes (Filial, Funcao, Configuracao1) 
                VALUES (@Filial, @Funcao, @Configuracao1)";
            try
            {
                conx.Open();
                cmd.CommandText = strCmdText;
                cmd.Parameters.AddWithValue("@Filial", 0);//Precisa insirir essa opção no banco de dados como 0
                cmd.Parameters.AddWithValue("@Funcao", funcao);
                cmd.Parameters.AddWithValue("@Configuracao1", valor);

                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }
        }
        /// <summary>
        /// Sets Configuracao1 on every row whose Funcao matches, whatever its Filial. If no row
        /// matches, nothing changes and no error is raised.
        /// </summary>
        public static void updateIntegracao(string valor, string funcao)
        {
            SqlConnection conx = new SqlConnection(Dados.StringDeConexao);
            SqlCommand cmd = conx.CreateCommand();
            string strCmdText = @"UPDATE Configuracoes SET Configuracao1 = @Configuracao1 
                    WHERE (Funcao = @Funcao)";
            try
            {
                conx.Open();
                cmd.CommandText = strCmdText;
                cmd.Parameters.AddWithValue("@Configuracao1", valor);
                cmd.Parameters.AddWithValue("@Funcao", funcao);

                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }
        }
        /// <summary>
        /// COUNT(Configuracao1) skips NULLs, so a row that exists but holds a NULL value still
        /// counts as 0 and gives true. Any non-null value gives false.
        /// </summary>
        public static Boolean validIntegracao(String funcao)
        {
            Boolean stValid = false;
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strCmdText;
                    strCmdText = @"SELECT COUNT(Configuracao1) AS Expr1 FROM Configuracoes 
                        WHERE (Funcao = @Funcao)";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx);
                    cmd.Parameters.AddWithValue("@Funcao", funcao);

                    conx.Open();
                    // COUNT always yields one value, which is parsed into a short through its
                    // string form. A count above 32767 makes short.Parse throw.
                    short n = short.Parse(cmd.ExecuteScalar().ToString());

                    if (n == 0)
                        stValid = true;
                    else
                        stValid = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
            return stValid;
        }
        /// <summary>
        /// ExecuteScalar takes the first column of the first matching row, so with duplicate Funcao
        /// rows the server's row order decides which value is returned.
        /// </summary>
        public static String getValor(String funcao)
        {
            String valor = string.Empty;
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strCmdText;
                    strCmdText = @"SELECT Configuracao1 FROM Configuracoes 
                        WHERE (Funcao = @Funcao)";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx);
                    cmd.Parameters.AddWithValue("@Funcao", funcao);

                    conx.Open();
                    object o = cmd.ExecuteScalar();
                    // No row gives null and so an empty string. A NULL column comes back as
                    // DBNull, not null, and DBNull's ToString is also an empty string, so both
                    // cases return "".
                    if (o != null)
                        valor = o.ToString();
                    else
                        valor = string.Empty;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
            return valor;
        }
        /// <summary>
        /// Same lookup as getValor, run against the database named by StringDeConexaoShop instead
        /// of the main one.
        /// </summary>
        public static String getValorShop(String funcao)
        {
            String valor = string.Empty;
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexaoShop))
            {
                try
                {
                    string strCmdText;
                    strCmdText = @"SELECT Configuracao1 FROM Configuracoes 
                        WHERE (Funcao = @Funcao)";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx);
                    cmd.Parameters.AddWithValue("@Funcao", funcao);

                    conx.Open();
                    object o = cmd.ExecuteScalar();
                    if (o != null)
                        valor = o.ToString();
                    else
                        valor = string.Empty;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
            return valor;
        }
        /// <summary>
        /// Runs on the SQL Server host, not on the client. The batch turns on 'show advanced
        /// options' and xp_cmdshell, which stay on afterwards, captures the ipconfig /all lines
        /// holding the Portuguese label into #IP, and returns one address.
        /// </summary>
        public static String getMAC_Address_PT()
        {
            String valor = "";
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // REPLICATE builds six "[0-9a-f][0-9a-f]-" groups (102 characters), and
                    // LEFT(...,101) drops the trailing hyphen, so only lines with six
                    // hyphen-separated hex pairs match. SUBSTRING takes 17 characters from
                    // position 50, the width of "00-1A-2B-3C-4D-5E". TOP(1) with DESC picks the
                    // highest string.
                    string strCmdText = @"EXEC sp_configure 'show advanced options', 1
                                        RECONFIGURE
                                        EXEC sp_configure 'xp_cmdshell', 1
                                        RECONFIGURE
                                        CREATE TABLE #IP (data         VARCHAR(256))
                                        INSERT #IP          
                                        EXEC master..xp_cmdshell 'ipconfig /all | findstr ""Endereço Físico""'
                                        SELECT TOP(1) SUBSTRING(data, 50, 17) AS MacAddress
                                        FROM   #IP
                                        WHERE  data LIKE '%' + LEFT(REPLICATE('[0-9a-f][0-9a-f]-', 6), 101) + '%'
                                        ORDER BY MacAddress DESC
                                        DROP TABLE #IP";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx);

                    conx.Open();
                    // When no line matches, the SELECT returns no rows, ExecuteScalar gives null,
                    // and "" is returned.
                    object o = cmd.ExecuteScalar();
                    if (o != null)
                        valor = o.ToString();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
            return valor;
        }
        /// <summary>
        /// Same batch as getMAC_Address_PT, but findstr looks for the English label and SUBSTRING
        /// starts at position 40 instead of 50.
        /// </summary>
        public static String getMAC_Address_EN()
        {
            String valor = "";
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strCmdText = @"EXEC sp_configure 'show advanced options', 1
                                        RECONFIGURE
                                        EXEC sp_configure 'xp_cmdshell', 1
                                        RECONFIGURE
                                        CREATE TABLE #IP (data         VARCHAR(256))
                                        INSERT #IP          
                                        EXEC master..xp_cmdshell 'ipconfig /all | findstr ""Physical Address""'
                                        SELECT TOP(1) SUBSTRING(data, 40, 17) AS MacAddress
                                        FROM   #IP
                                        WHERE  data LIKE '%' + LEFT(REPLICATE('[0-9a-f][0-9a-f]-', 6), 101) + '%'
                                        ORDER BY MacAddress DESC
                                        DROP TABLE #IP";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx);

                    conx.Open();
                    object o = cmd.ExecuteScalar();
                    if (o != null)
                        valor = o.ToString();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
            return valor;
        }
    }

    #endregion
}
