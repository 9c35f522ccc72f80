/*
 * Reads and writes licensing data in SQL Server through ADO.NET: the XLiberacao and XLicencas
 * tables, the Configuracoes row with Tela 'Liberacao' and Funcao 'DU', and the Geral row with
 * Ordem 1. Each static method opens its own connection from Dados.StringDeConexao and runs one
 * parameterized statement or scalar query. Any exception is rethrown unchanged, and the connection
 * is closed in finally. The valid* checks report whether rows exist, so a caller can choose
 * between the set* inserts and the up* updates, which do no such check themselves. The get* reads
 * return String.Empty when there is no value.
 */
using System;
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// Holds no fields, so the database is the only shared state; calls are not grouped in any
    /// transaction, and a sequence such as a check followed by an insert can interleave with other
    /// writers.
    /// </summary>
    public class Licencas
    {
        #region SETAR Liberacao
        /// <summary>
        /// Grava uma Liberacao do Sistema para utilizacao do Modulo Fiscal
        /// </summary>
        public static void setLiberacao(string lib1, string lib2, string lib3,
            string lib4, string lib5, DateTime validade)
        {
            // The connection is built before the try, so an exception from the constructor escapes
            // without reaching finally; once the try is entered, finally closes it whether the
            // insert succeeds or throws.
            SqlConnection conexao = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexao.CreateCommand();

            String sql_ins = "INSERT INTO XLiberacao (Ordem, Lib1, Lib2, Lib3, Lib4, Lib5, Validade) VALUES (@Ordem, @Lib1, @Lib2, @Lib3, @Lib4, @Lib5, @Validade)";

            try
            {
                conexao.Open(); //abre a conexão

                comando.CommandText = sql_ins;

                // Ordem is always written as 1, so every row this method inserts carries the same
                // Ordem; validLiberacao counts Ordem values to see whether any row exists.
                comando.Parameters.AddWithValue("@Ordem", 1);
                comando.Parameters.AddWithValue("@Lib1", lib1);
                comando.Parameters.AddWithValue("@Lib2", lib2);
                comando.Parameters.AddWithValue("@Lib3", lib3);
                comando.Parameters.AddWithValue("@Lib4", lib4);
                comando.Parameters.AddWithValue("@Lib5", lib5);
                comando.Parameters.AddWithValue("@Validade", validade);

                // The affected-row count returned by ExecuteNonQuery is discarded; callers learn
                // of failure only through an exception.
                comando.ExecuteNonQuery();
            }
            catch //se ocorreu um erro
            {
                // A bare throw rethrows the original exception with its stack trace intact, and
                // finally still closes the connection afterwards.
                throw;
            }
            finally //fecha a conexão
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Atualiza uma Liberacao do Sistema para utilizacao do Modulo Fiscal
        /// </summary>
        public static void upLiberacao(string lib1, string lib2, string lib3,
            string lib4, string lib5, DateTime validade)
        {
            SqlConnection conexao = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexao.CreateCommand();

            // There is no WHERE clause, so Lib1 to Lib5 and Validade are overwritten on every row
            // of XLiberacao; if the table is empty, nothing changes and no error is raised.
            String sql_up = "UPDATE XLiberacao SET Lib1 = @Lib1, Lib2 = @Lib2, Lib3 = @Lib3, Lib4 = @Lib4, Lib5 = @Lib5, Validade = @Validade";

            try
            {
                conexao.Open(); //abre a conexão

                comando.CommandText = sql_up;

                comando.Parameters.AddWithValue("@Lib1", lib1);
                comando.Parameters.AddWithValue("@Lib2", lib2);
                comando.Parameters.AddWithValue("@Lib3", lib3);
                comando.Parameters.AddWithValue("@Lib4", lib4);
                comando.Parameters.AddWithValue("@Lib5", lib5);
                comando.Parameters.AddWithValue("@Validade", validade);

                comando.ExecuteNonQuery();
            }
            catch //se ocorreu um erro
            {
                throw;
            }
            finally //fecha a conexão
            {
                conexao.Close();
            }
        }
        #endregion

        #region UPDATE Config
        public static void upConfiguracao(string configuracao1, string configuracao2)
        {
            SqlConnection conexao = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexao.CreateCommand();

            // Only rows matching Tela 'Liberacao' and Funcao 'DU' change, which is the same filter
            // getLicencaKey reads Configuracao1 from; if no row matches, nothing is written and no
            // error is raised.
            String sql_up = "UPDATE Configuracoes SET Configuracao1 = @Configuracao1, Configuracao2 = @Configuracao2 WHERE Tela = 'Liberacao' AND Funcao = 'DU'";

            try
            {
                conexao.Open(); //abre a conexão

                comando.CommandText = sql_up;
                comando.Parameters.AddWithValue("@Configuracao1", configuracao1);
                comando.Parameters.AddWithValue("@Configuracao2", configuracao2);

                comando.ExecuteNonQuery();
            }
            catch //se ocorreu um erro
            {
                throw;
            }
            finally //fecha a conexão
            {
                conexao.Close();
            }
        }
        #endregion

        #region GETS
        /// <summary>
        /// Verifica se ja existe uma Liberacao do Sistema para utilizacao do Modulo Fiscal
        /// </summary>
        public static bool validLiberacao()
        {
            bool retorno = false;
            
            using (var conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // COUNT always yields exactly one row, even on an empty table, so
                    // ExecuteScalar does not return null here.
                    SqlCommand comando = new SqlCommand(@"SELECT COUNT(Ordem) AS Expr1 FROM XLiberacao", conexao);
                    conexao.Open();

                    // The count is turned into text and parsed as Int16. For example, one row
                    // gives "1", then 1, then true, while zero rows gives false. A count above
                    // 32767 makes Int16.Parse throw OverflowException.
                    Int16 count_result = Int16.Parse(comando.ExecuteScalar().ToString());
                    if (count_result > 0)
                        retorno = true;
                    else
                        retorno = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Closing in finally is followed by Dispose at the end of the using block;
                    // closing a connection that is already closed is allowed.
                    conexao.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Pega a chave de licenca gravada nas Configuracoes
        /// </summary>
        public static string getLicencaKey()
        {
            string retorno = String.Empty;
            using (var conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // This uses the same filter as upConfiguracao; if several rows match,
                    // ExecuteScalar returns Configuracao1 from the first row the server returns.
                    SqlCommand comando = new SqlCommand(@"SELECT Configuracao1 FROM Configuracoes
                        WHERE Tela = 'Liberacao' AND Funcao = 'DU'", conexao);
                    conexao.Open();

                    object resultado = comando.ExecuteScalar();

                    // A null result means no matching row, so String.Empty is kept. A NULL column
                    // comes back as DBNull.Value, whose ToString is also empty, so callers cannot
                    // tell the two cases apart.
                    if (resultado != null)
                        retorno = resultado.ToString();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Pega a senha de Liberacao
        /// </summary>
        public static string getSenhaLiberacao()
        {
            string retorno = String.Empty;
            using (var conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // Reads the Geral row with Ordem 1, the same row where upGeral stores
                    // Cod_Liberacao; the result is empty when that row is missing or the column is
                    // NULL.
                    SqlCommand comando = new SqlCommand(@"SELECT Cod_Liberacao FROM Geral
                        WHERE Ordem = 1", conexao);
                    conexao.Open();

                    object resultado = comando.ExecuteScalar();

                    if (resultado != null)
                        retorno = resultado.ToString();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Pega a senha de Liberacao Fiscal
        /// </summary>
        public static string getSenhaLiberacaoFiscal()
        {
            string retorno = String.Empty;
            using (var conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The value comes from the same Ordem 1 row as getSenhaLiberacao, but from the
                    // Cod_Liberacao_Fiscal column, which no method in this class writes.
                    SqlCommand comando = new SqlCommand(@"SELECT Cod_Liberacao_Fiscal FROM Geral
                        WHERE Ordem = 1", conexao);
                    conexao.Open();

                    object resultado = comando.ExecuteScalar();

                    if (resultado != null)
                        retorno = resultado.ToString();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Pega o Nome da Empresa
        /// </summary>
        public static string getNomeEmpresa()
        {
            string retorno = String.Empty;
            using (var conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // Follows the same pattern as the other Geral reads: it returns an empty
                    // string when the Ordem 1 row is absent or Nome_Empresa is NULL.
                    SqlCommand comando = new SqlCommand(@"SELECT Nome_Empresa FROM Geral
                        WHERE Ordem = 1", conexao);
                    conexao.Open();

                    object resultado = comando.ExecuteScalar();

                    if (resultado != null)
                        retorno = resultado.ToString();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return retorno;
        }
        #endregion

        #region XLicencas
        /// <summary>
        /// Verifica se para o Tipo passado ja existe uma Serie
        /// </summary>
        public static bool validXLicenca(string tipo_serie)
        {
            bool retorno = false;

            using (var conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // tipo_serie is bound as a parameter rather than concatenated. The method
                    // returns true for one or more rows with that Tipo and parses the count to
                    // Int16 as validLiberacao does.
                    SqlCommand comando = new SqlCommand(@"SELECT COUNT(Tipo) AS Expr1 FROM XLicencas
                        WHERE (Tipo = @Tipo)", conexao);
                    comando.Parameters.AddWithValue("@Tipo", tipo_serie);

                    conexao.Open();

                    Int16 count_result = Int16.Parse(comando.ExecuteScalar().ToString());
                    if (count_result > 0)
                        retorno = true;
                    else
                        retorno = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Atualiza Licencas do Sistema para utilizacao do Modulo Fiscal
        /// </summary>
        public static void upXLicenca(string parte1, string parte2, string parte3)
        {
            // parte1 is the Tipo key, parte2 the Serie and parte3 the DV; setXLicenca takes the
            // same order, so one set of values can go to either method once validXLicenca has
            // chosen.
            SqlConnection conexao = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexao.CreateCommand();

            // Every row with the given Tipo is updated; if none exists, zero rows change silently,
            // so a new Tipo has to go through setXLicenca.
            String sql_up = @"UPDATE XLicencas SET Serie = @Serie, DV = @DV
                WHERE (Tipo = @Tipo)";

            try
            {
                conexao.Open(); //abre a conexão

                comando.CommandText = sql_up;

                comando.Parameters.AddWithValue("@Serie", parte2);
                comando.Parameters.AddWithValue("@DV", parte3);
                comando.Parameters.AddWithValue("@Tipo", parte1);

                comando.ExecuteNonQuery();
            }
            catch //se ocorreu um erro
            {
                throw;
            }
            finally //fecha a conexão
            {
                conexao.Close();
            }
        }

        /// <summary>
        /// Grava Serie do Sistema para utilizacao do Modulo Fiscal
        /// </summary>
        public static void setXLicenca(string parte1, string parte2, string parte3)
        {
            SqlConnection conexao = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexao.CreateCommand();

            // The insert does not look for an existing row with the same Tipo first; validXLicenca
            // is the check that reports whether one is already there.
            String sql_ins = @"INSERT INTO XLicencas (Tipo, Serie, DV) VALUES (@Tipo, @Serie, @DV)";

            try
            {
                conexao.Open(); //abre a conexão

                comando.CommandText = sql_ins;

                comando.Parameters.AddWithValue("@Tipo", parte1);
                comando.Parameters.AddWithValue("@Serie", parte2);
                comando.Parameters.AddWithValue("@DV", parte3);

                comando.ExecuteNonQuery();
            }
            catch //se ocorreu um erro
            {
                throw;
            }
            finally //fecha a conexão
            {
                conexao.Close();
            }
        }
        #endregion

        /// <summary>
        /// Atualiza Licencas na Geral
        /// </summary>
        public static void upGeral(string parte1, string parte2, string parte3, string lib)
        {
            // Writes three series values and the release code into the Geral row with Ordem 1.
            // parte1 to parte3 map to Serie1 to Serie3 and lib to Cod_Liberacao, the value
            // getSenhaLiberacao reads back.
            SqlConnection conexao = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexao.CreateCommand();

            String sql_up = @"UPDATE Geral SET Serie1 = @Serie1, Serie2 = @Serie2, Serie3 = @Serie3,
                Cod_Liberacao = @Cod_Liberacao
                WHERE (Ordem = @Ordem)";

            try
            {
                conexao.Open(); //abre a conexão

                comando.CommandText = sql_up;

                comando.Parameters.AddWithValue("@Serie1", parte1);
                comando.Parameters.AddWithValue("@Serie2", parte2);
                comando.Parameters.AddWithValue("@Serie3", parte3);
                comando.Parameters.AddWithValue("@Cod_Liberacao", lib);
                // Ordem is fixed at 1; if the Geral table has no such row, the update affects zero
                // rows and completes without an error.
                comando.Parameters.AddWithValue("@Ordem", 1);

                comando.ExecuteNonQuery();
            }
            catch //se ocorreu um erro
            {
                throw;
            }
            finally //fecha a conexão
            {
                conexao.Close();
            }
        }
    }
}
