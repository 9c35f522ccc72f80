/*
 * Loads and saves a branch record from Parametros_Filial together with the NFe_Parametros row it
 * points to through its NFe_Parametro column. get joins both tables plus NFe_Certificados into one
 * NFe_Filial. The up methods each write back one group of those fields: branch data is keyed by
 * Codigo, and NF-e parameter data is keyed by NFe_Parametro. getSerial reads a per-branch serial
 * from a Keys table that may not exist. Every database method opens its own connection and closes
 * it before returning.
 */
using System;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    /// <summary>
    /// Has no access modifier, so it is internal and callable only from within its own assembly.
    /// </summary>
    class NFe_FilialDAL
    {
        /// <summary>
        /// Positions follow get's SELECT list. Columns 11 onward come from LEFT JOINed tables, so a
        /// branch without matching rows there yields NULLs, which ToString turns into empty
        /// strings.
        /// </summary>
        private static NFe_Filial fill(SqlDataReader dr)
        {
            NFe_Filial c = new NFe_Filial();
            c.Codigo = short.Parse(dr[0].ToString());
            c.Nome = dr[1].ToString();
            c.CNPJ = dr[2].ToString();
            c.Razao_Social = dr[3].ToString();
            c.Endereco_Completo = dr[4].ToString();
            c.Bairro = dr[5].ToString();
            c.Telefone = dr[6].ToString();
            c.Cidade = dr[7].ToString();
            c.UF = dr[8].ToString();
            c.CEP = dr[9].ToString();
            c.InscricaoEstadual = dr[10].ToString();            
            c.NFe_Cert_Serie = dr[11].ToString();
            // Empty text, including a NULL from the LEFT JOIN, maps to 0; otherwise the text is
            // parsed, so "1534" gives 1534.
            c.NFe_Numero = dr[12].ToString().Length == 0 ? 0 : int.Parse(dr[12].ToString());
            // short.Parse("0") is simply the short value 0, so a missing parameter link reads as
            // NFe_Parametro 0.
            c.NFe_Parametro = dr[13].ToString().Length == 0 ? short.Parse("0") : short.Parse(dr[13].ToString());
            c.Obs1 = dr[14].ToString();
            c.Obs2 = dr[15].ToString();
            c.Obs3 = dr[16].ToString();
            c.Obs4 = dr[17].ToString();
            // Both NULL and empty text become 0 here, so the two cannot be told apart after
            // loading.
            c.Ambiente = dr[18].ToString().Length == 0 ? 0 : int.Parse(dr[18].ToString());
            c.NFCe_Numero = dr[19].ToString().Length == 0 ? 0 : int.Parse(dr[19].ToString());
            c.NFCe_Token = dr[20].ToString();
            c.NFCe_Seq_Token = dr[21].ToString();
            // Extra11 and Extra12 are read into Impressora and Tam_QRCode, and upParametrosFilial
            // writes them back to the same columns.
            c.Impressora = dr[22].ToString();
            c.Tam_QRCode = dr[23].ToString();
            c.NFe_Serie = dr[24].ToString();
            // A NULL Optante_Simples defaults to true. A bit column comes back as a bool whose
            // ToString is "True" or "False", which bool.Parse accepts.
            c.Optante_Simples = dr[25].ToString().Length == 0 ? true : bool.Parse(dr[25].ToString());
            c.Cod_CRT = dr[26].ToString();
            return c;
        }

        /// <summary>
        /// Returns a blank NFe_Filial with default field values when no branch has this code. Only
        /// the first row read is used; the break stops the loop after it.
        /// </summary>
        public static NFe_Filial get(short codigo)
        {
            NFe_Filial temp = new NFe_Filial();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // Both joins are LEFT, so the branch row is returned even without NF-e
                    // parameters or a certificate. If several certificates share one parameter
                    // code, several rows come back, and only the first is kept, with no ORDER BY
                    // deciding which.
                    String SQL = @"SELECT Parametros_Filial.Codigo, Parametros_Filial.Nome, 
                        Parametros_Filial.CNPJ, Parametros_Filial.Razao_Social, Parametros_Filial.Endereco, 
                        Parametros_Filial.Bairro, Parametros_Filial.Fone, Parametros_Filial.Cidade, 
                        Parametros_Filial.UF, Parametros_Filial.CEP, Parametros_Filial.Inscricao_Estadual, 
                        NFe_Certificados.Serie_Certificado, NFe_Parametros.NFe_Numero_Saida, 
                        Parametros_Filial.NFe_Parametro, NFe_Parametros.Obs1, NFe_Parametros.Obs2,
                        NFe_Parametros.Obs3, NFe_Parametros.Obs4,
                        NFe_Parametros.tpAmb, NFe_Parametros.NFCe_Numero, 
                        NFe_Parametros.NFCe_Token, NFe_Parametros.NFCe_Seq_Token,
                        Parametros_Filial.Extra11, Parametros_Filial.Extra12, NFe_Parametros.NFe_Serie,
                        Parametros_Filial.Optante_Simples, Parametros_Filial.CRT
                        FROM Parametros_Filial LEFT JOIN
                        NFe_Certificados ON Parametros_Filial.NFe_Parametro = 
                        NFe_Certificados.Codigo_NFe_Parametro LEFT JOIN
                        NFe_Parametros ON Parametros_Filial.NFe_Parametro = NFe_Parametros.Codigo
                        WHERE (Parametros_Filial.Codigo = @Codigo)";
                    SqlCommand cm = new SqlCommand(SQL, cn);
                    cm.Parameters.AddWithValue("@Codigo", codigo);
                    cn.Open();
                    dr = cm.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while(dr.Read())
                    {
                        temp = NFe_FilialDAL.fill(dr);
                        break;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    dr.Close();
                    cn.Close();
                }
            }
            return temp;
        }

        /// <summary>
        /// Returns the Serial for the branch, or an empty string in three cases: the Keys table
        /// does not exist, no row matches, or Serial is NULL.
        /// </summary>
        public static String getSerial(short filial)
        {
            String Retorno = string.Empty;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // When the Keys table is absent, the guarded SELECT never runs and no result
                    // set is produced, so ExecuteScalar returns null.
                    string sql = @"
                        IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.TABLES 
                             WHERE TABLE_NAME = 'Keys')
                        BEGIN
                        SELECT Serial FROM Keys WHERE Filial = @Filial
                        END
                    ";
                    SqlCommand cm = new SqlCommand(sql, cn);
                    cm.Parameters.AddWithValue("@Filial", filial);
                    cn.Open();
                    Object resultado = cm.ExecuteScalar();

                    // A NULL Serial comes back as DBNull rather than null, and DBNull.ToString()
                    // gives an empty string, so it also ends up as "".
                    if (resultado != null)
                        Retorno = resultado.ToString();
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
            return Retorno;
        }

        /// <summary>
        /// Writes the output note counter, the NFC-e counter and the token fields to the
        /// NFe_Parametros row linked to this branch. If o.NFe_Parametro matches no row, nothing is
        /// updated and no error is raised, because the affected-row count is ignored.
        /// </summary>
        public static void upParametrosNFe(NFe_Filial o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"UPDATE NFe_Parametros SET NFe_Numero_Saida = @NFe_Numero_Saida,
                        NFCe_Numero = @NFCe_Numero, NFCe_Token = @NFCe_Token, 
                        NFCe_Seq_Token = @NFCe_Seq_Token  
                        WHERE (Codigo = @Codigo)", cn);
                    cm.Parameters.AddWithValue("@NFe_Numero_Saida",o.NFe_Numero);
                    cm.Parameters.AddWithValue("@NFCe_Numero", o.NFCe_Numero);
                    cm.Parameters.AddWithValue("@NFCe_Token", o.NFCe_Token);
                    cm.Parameters.AddWithValue("@NFCe_Seq_Token", o.NFCe_Seq_Token);
                    // The key is the parameter row code, not the branch Codigo, which matches the
                    // join condition used in get.
                    cm.Parameters.AddWithValue("@Codigo", o.NFe_Parametro);
                    cn.Open();
                    cm.ExecuteNonQuery();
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
        }

        /// <summary>
        /// Saves only Obs1 to Obs4, keyed by o.NFe_Parametro, so the other NFe_Parametros columns
        /// keep their stored values.
        /// </summary>
        public static void upObsNFe(NFe_Filial o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"UPDATE NFe_Parametros SET Obs1 = @Obs1,
                        Obs2 = @Obs2, Obs3 = @Obs3, Obs4 = @Obs4
                        WHERE (Codigo = @Codigo)", cn);
                    cm.Parameters.AddWithValue("@Obs1", o.Obs1);
                    cm.Parameters.AddWithValue("@Obs2", o.Obs2);
                    cm.Parameters.AddWithValue("@Obs3", o.Obs3);
                    cm.Parameters.AddWithValue("@Obs4", o.Obs4);
                    cm.Parameters.AddWithValue("@Codigo", o.NFe_Parametro);
                    cn.Open();
                    cm.ExecuteNonQuery();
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
        }

        /// <summary>
        /// Updates only the printer and QR code size fields, keyed by the branch Codigo rather than
        /// NFe_Parametro.
        /// </summary>
        public static void upParametrosFilial(NFe_Filial o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"UPDATE Parametros_Filial SET 
                        Extra11 = @Extra11, Extra12 = @Extra12
                        WHERE (Codigo = @Codigo)", cn);
                    cm.Parameters.AddWithValue("@Extra11", o.Impressora);
                    cm.Parameters.AddWithValue("@Extra12", o.Tam_QRCode); 
                    cm.Parameters.AddWithValue("@Codigo", o.Codigo);
                    cn.Open();
                    cm.ExecuteNonQuery();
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
        }

        /// <summary>
        /// Writes the branch's registration data. NFe_Parametro, CRT, Extra11 and Extra12 are not
        /// in the SET list and keep their stored values.
        /// </summary>
        public static void upParametrosFilialRegistro(NFe_Filial o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"UPDATE Parametros_Filial SET 
                        Nome = @Nome, Razao_Social = @Razao_Social, 
                        Endereco = @Endereco, Bairro = @Bairro, 
                        Fone = @Fone, Cidade = @Cidade, UF = @UF, CEP = @CEP, 
                        CNPJ = @CNPJ, Inscricao_Estadual = @Inscricao_Estadual, 
                        Optante_Simples = @Optante_Simples
                        WHERE (Codigo = @Codigo)", cn);
                    cm.Parameters.AddWithValue("@Nome", o.Nome);
                    cm.Parameters.AddWithValue("@Razao_Social", o.Razao_Social);
                    // Endereco_Completo goes back to the Endereco column that get reads it from.
                    cm.Parameters.AddWithValue("@Endereco", o.Endereco_Completo);
                    cm.Parameters.AddWithValue("@Bairro", o.Bairro);
                    cm.Parameters.AddWithValue("@Fone", o.Telefone);
                    cm.Parameters.AddWithValue("@Cidade", o.Cidade);
                    cm.Parameters.AddWithValue("@UF", o.UF);
                    cm.Parameters.AddWithValue("@CEP", o.CEP);
                    cm.Parameters.AddWithValue("@CNPJ", o.CNPJ);
                    cm.Parameters.AddWithValue("@Inscricao_Estadual", o.InscricaoEstadual);
                    // Optante_Simples is sent as a bool, which SqlClient passes as a bit value.
                    cm.Parameters.AddWithValue("@Optante_Simples", o.Optante_Simples);

                    cm.Parameters.AddWithValue("@Codigo", o.Codigo);
                    cn.Open();
                    cm.ExecuteNonQuery();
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
        }
    }
}
