/*
 * Reads and writes invoice product lines in SQL Server through ADO.NET. Inserts and updates run
 * inside a caller-supplied transaction and share one parameter builder, so the row key (Filial,
 * Sequencia, Linha) and the values always come from the same object. Both list queries open their
 * own connection per call and feed a single positional mapper, so each SELECT must return its 29
 * columns in the same order. A separate lookup returns a national tax-burden rate for an NCM code.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    public class NFe_Saida_ProdutoDAL
    {
        /// <summary>
        /// Builds the ten named parameters used by both the INSERT and the UPDATE. A new array is
        /// created per call because a SqlParameter can belong to only one command's parameter
        /// collection at a time.
        /// </summary>
        private static SqlParameter[] getParametersADV(NFe_Saida_Produto o)
        {
            // Property names differ from column names here: Valor_Unit feeds Preco_Unit,
            // Valor_Total feeds Preco_Total, Desconto feeds Desconto_Valor and Valor_Aprox_Trib
            // feeds Valor_Carga_Tributaria.
            SqlParameter[] p = new SqlParameter[] 
            {
                new SqlParameter("@Filial", o.Filial),
                new SqlParameter("@Sequencia", o.Sequencia),
                new SqlParameter("@Linha", o.Linha),
                new SqlParameter("@Codigo", o.Produto.Codigo),
                new SqlParameter("@Qtde", o.Qtde),
                new SqlParameter("@Preco_Unit", o.Valor_Unit),
                new SqlParameter("@Preco_Total", o.Valor_Total),
                new SqlParameter("@Desconto_Valor", o.Desconto),
                new SqlParameter("@Preco_Final", o.Preco_Final),
                new SqlParameter("@Valor_Carga_Tributaria", o.Valor_Aprox_Trib)                
            };

            return p;
        }
        public static void setSaidaProdutoADV(NFe_Saida_Produto o, SqlTransaction tran)
        {
            try
            {
                string insert = @"INSERT INTO Saidas_Produtos (Filial, Sequencia, Linha, Codigo,
                    Qtde, Preco_Unit, Preco_Total, Desconto_Valor, Preco_Final,
                    Valor_Carga_Tributaria) VALUES (@Filial, @Sequencia, @Linha, @Codigo,
                    @Qtde, @Preco_Unit, @Preco_Total, @Desconto_Valor, @Preco_Final,
                    @Valor_Carga_Tributaria)";

                // The command takes both the connection and the transaction from tran, so the
                // insert commits or rolls back with the caller's other statements. The caller must
                // have opened that connection and keeps ownership of commit, rollback and
                // disposal.
                SqlCommand cmd = new SqlCommand(insert, tran.Connection, tran);
                cmd.Parameters.AddRange(NFe_Saida_ProdutoDAL.getParametersADV(o));
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }
        public static void upSaidaProdutoADV(NFe_Saida_Produto o, SqlTransaction tran)
        {
            try
            {
                // Only the row matching Filial, Sequencia and Linha is changed, and those key
                // columns are never updated. Changing a key on the object therefore targets a
                // different row, and when no row matches the statement affects zero rows without
                // raising an error.
                string up = @"UPDATE Saidas_Produtos SET 
                    Codigo = @Codigo, Qtde = @Qtde, Preco_Unit = @Preco_Unit, 
                    Preco_Total = @Preco_Total, Desconto_Valor = @Desconto_Valor, 
                    Preco_Final = @Preco_Final, Valor_Carga_Tributaria = @Valor_Carga_Tributaria
                    WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND (Linha = @Linha)";

                SqlCommand cmd = new SqlCommand(up, tran.Connection, tran);
                cmd.Parameters.AddRange(NFe_Saida_ProdutoDAL.getParametersADV(o));
                // The affected-row count returned by ExecuteNonQuery is discarded, so a missing
                // row goes unnoticed by the caller.
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the Aliq_Nacional of the first Carga_Tributaria row whose NCM equals ncm, or 0
        /// when no row matches. TOP(1) has no ORDER BY, so when several rows match, the server
        /// chooses which one is returned.
        /// </summary>
        public static decimal getCargaTrib(string ncm)
        {
            decimal perc = 0;
            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                string sql = @"SELECT TOP(1) Aliq_Nacional
                        FROM Carga_Tributaria 
                        WHERE (NCM = @NCM)";

                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@NCM", ncm);

                    conn.Open();
                    // ExecuteScalar returns null when the query yields no row, which also leaves
                    // perc at 0.
                    object o = cmd.ExecuteScalar();

                    // A NULL Aliq_Nacional comes back as DBNull rather than null, and leaves 0.
                    if (o != null && o != System.DBNull.Value)
                        perc = decimal.Parse(o.ToString());
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // The using block disposes the connection as well, and closing an already
                    // closed connection is allowed.
                    conn.Close();
                }
            }
            return perc;
        }

        /// <summary>
        /// Maps the current reader row by column position, not by name. For example, index 14 lands
        /// in Valor_Aprox_Trib whether the query returned Valor_Carga_Tributaria or FCI_Perc. Every
        /// value goes through ToString and Parse, so a NULL column turns into an empty string, the
        /// parse throws FormatException and the whole list call fails.
        /// </summary>
        private static NFe_Saida_Produto fill(SqlDataReader dr)
        {
            NFe_Saida_Produto o = new NFe_Saida_Produto();

            o.Filial = int.Parse(dr[0].ToString());
            o.Sequencia = int.Parse(dr[1].ToString());
            o.Linha = int.Parse(dr[2].ToString());

            o.Produto.Codigo = dr[3].ToString();
            o.Qtde = decimal.Parse(dr[4].ToString());
            o.Valor_Unit = decimal.Parse(dr[5].ToString());
            o.Valor_Total = decimal.Parse(dr[6].ToString());
            o.Desconto = decimal.Parse(dr[7].ToString());
            o.Base_ICMS = decimal.Parse(dr[8].ToString());
            o.Valor_ICMS = decimal.Parse(dr[9].ToString());
            o.Base_ICMS_ST = decimal.Parse(dr[10].ToString());
            o.Valor_ICMS_ST = decimal.Parse(dr[11].ToString());
            o.Valor_PIS = decimal.Parse(dr[12].ToString());
            o.Valor_COFINS = decimal.Parse(dr[13].ToString());
            o.Valor_Aprox_Trib = decimal.Parse(dr[14].ToString());
            o.Valor_Frete = decimal.Parse(dr[15].ToString());
            o.Produto__Codigo_Sem_Grade = dr[16].ToString();
            // Tamanho and Cor must fit in a short (-32768 to 32767); anything larger throws
            // OverflowException.
            o.Produto__Tamanho =short.Parse(dr[17].ToString());
            o.Produto__Cor = short.Parse(dr[18].ToString());
            o.Produto_Complemento = dr[19].ToString();
            o.Margem_Valor_Agregado = decimal.Parse(dr[20].ToString());
            o.Perc_ICMS_ST = decimal.Parse(dr[21].ToString());

            o.Perc_Cred_ICMS_SN = decimal.Parse(dr[22].ToString());
            o.Valor_Cred_ICMS_SN = decimal.Parse(dr[23].ToString());

            o.Perc_ICMS = decimal.Parse(dr[24].ToString());
            o.Base_IPI = decimal.Parse(dr[25].ToString());
            o.Perc_IPI = decimal.Parse(dr[26].ToString());
            o.Valor_IPI = decimal.Parse(dr[27].ToString());
            o.Despesa_Acessoria = decimal.Parse(dr[28].ToString());

            return o;
        }
        /// <summary>
        /// Returns every line of one Saidas_Produtos document for the given branch and sequence, or
        /// an empty list when none match. The query has no ORDER BY, so the lines are not
        /// guaranteed to come back in Linha order.
        /// </summary>
        public static List<NFe_Saida_Produto> listBySequenciaSaida(short filial, int seq)
        {
            List<NFe_Saida_Produto> f = new List<NFe_Saida_Produto>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                string sql = @"SELECT Filial, Sequencia, Linha, Codigo, Qtde, Preco_Unit,
                        Preco_Total, Desconto_Valor, Base_ICMS, Valor_ICMS, Base_ICMS_Subs,
                        Valor_ICMS_Subs, Valor_PIS, Valor_Cofins, Valor_Carga_Tributaria, 
                        Valor_Frete_Pago_Cliente, Codigo_Sem_Grade, Tamanho, Cor, Complemento,
                        Perc_Red_ICMS, Perc_ICMS_Subs_Soma_Total, Perc_CSOSN, Valor_CSOSN, Perc_ICMS,
                        Base_IPI, Perc_IPI ,Valor_IPI, Despesa_Acessoria
                        FROM Saidas_Produtos 
                        WHERE (Filial = @Filial) AND (Sequencia =@Sequencia)";
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", seq);

                    conn.Open();
                    // CloseConnection makes closing the reader also close conn. The finally block
                    // still closes both, reader first, so cleanup runs even when fill throws
                    // partway through the rows.
                    dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        f.Add(NFe_Saida_ProdutoDAL.fill(dr));
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // dr stays null when Open or ExecuteReader fails, which is why it is checked
                    // before closing.
                    if (dr != null)
                        dr.Close();
                    conn.Close();
                }
            }

            return f;
        }
        /// <summary>
        /// Works like listBySequenciaSaida but reads Entradas_Produtos and still returns
        /// NFe_Saida_Produto objects. By position, FCI_Perc fills Valor_Aprox_Trib, Valor_Frete
        /// fills Valor_Frete and Valor_Despesas_Ace fills Despesa_Acessoria.
        /// </summary>
        public static List<NFe_Saida_Produto> listBySequenciaEntrada(short filial, int seq)
        {
            List<NFe_Saida_Produto> f = new List<NFe_Saida_Produto>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                string sql = @"SELECT Filial, Sequencia, Linha, Codigo, Qtde, Preco_Unit,
                        Preco_Total, Desconto_Valor, Base_ICMS, Valor_ICMS, Base_ICMS_Subs,
                        Valor_ICMS_Subs, Valor_PIS, Valor_Cofins, FCI_Perc, 
                        Valor_Frete, Codigo_Sem_Grade, Tamanho, Cor, Complemento,
                        Perc_Red_ICMS, Perc_ICMS_Subs_Soma_Total, Perc_CSOSN, Valor_CSOSN, Perc_ICMS,
                        Base_IPI, Perc_IPI, Valor_IPI, Valor_Despesas_Ace
                        FROM Entradas_Produtos 
                        WHERE (Filial = @Filial) AND (Sequencia =@Sequencia)";
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", seq);

                    conn.Open();
                    dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        f.Add(NFe_Saida_ProdutoDAL.fill(dr));
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                    conn.Close();
                }
            }

            return f;
        }
    }
}
