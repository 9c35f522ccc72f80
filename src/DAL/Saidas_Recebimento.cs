/*
 * Reads and copies the payment entries of a sale. listContasReceber joins Saidas_Recebimento with
 * the Saidas header on Filial and Sequencia and turns each entry into a Contas_Receber carrying
 * the client, issue date, printed note number and internal reference of that sale.
 * listSaidas_RecebimentoDravezo reads a sale's entries through the Dravezo connection string, and
 * setSaidas_RecebimentoDravezo inserts one such entry into the main database. Each method opens
 * and closes its own connection, with no transaction spanning several inserts.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using BLL;

namespace DAL
{
    public class Saidas_Recebimento
    {
        /// <summary>
        /// Builds one Contas_Receber per payment entry ordered by Ordem. The inner join drops
        /// entries whose sale header is missing, and an unknown sale yields an empty list.
        /// Sequencia is a long here, while the Dravezo methods take an int.
        /// </summary>
        public static List<BLL.Contas_Receber> listContasReceber(short filial, long sequencia)
        {
            SqlDataReader dr=null;
            List<BLL.Contas_Receber> lista = new List<BLL.Contas_Receber>();
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The long runs of spaces inside these literals only widen the SQL text; the
                    // server ignores them.
                    SqlCommand cmd = new SqlCommand("SELECT Saidas_Recebimento.ID, Saidas_Recebimento.Filial, " +
                        "Saidas_Recebimento.Tipo, Saidas_Recebimento.Sequencia, Saidas.Cliente, " +
                        "Saidas_Recebimento.Tipo_Parcela, Saidas.Data, Saidas_Recebimento.Bom_Para, " +
                        "Saidas_Recebimento.Valor, Saidas.Nota_Impressa, Saidas_Recebimento.Ordem, " +
                        "Saidas.plugin_BolImportada, Saidas.Referencia_Interna " +
                        "FROM Saidas_Recebimento INNER JOIN                                                                      " +
                        "Saidas ON Saidas_Recebimento.Filial = Saidas.Filial AND " +
                        "Saidas_Recebimento.Sequencia = Saidas.Sequencia             " +
                        "WHERE (Saidas_Recebimento.Filial = @Filial) AND " +
                        "(Saidas_Recebimento.Sequencia = @Sequencia)                     " +
                        "ORDER BY Saidas_Recebimento.Ordem", con);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    con.Open();
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        BLL.Contas_Receber o = new BLL.Contas_Receber();
                        // Every field except the last goes through ToString and Parse, so a NULL
                        // such as an unset Nota_Impressa becomes an empty string and throws
                        // FormatException, aborting the whole list.
                        o.ID = int.Parse(dr[0].ToString());
                        o.Filial = short.Parse(dr[1].ToString());
                        o.Tipo = dr[2].ToString();
                        o.Sequencia = long.Parse(dr[3].ToString());
                        o.Cliente = long.Parse(dr[4].ToString());
                        o.Tipo_Parcelamento = dr[5].ToString();
                        // Emissao is the header's Data and Vencimento is the entry's Bom_Para,
                        // both parsed from text under the current culture.
                        o.Emissao = DateTime.Parse(dr[6].ToString());
                        o.Vencimento = DateTime.Parse(dr[7].ToString());
                        o.Valor = decimal.Parse(dr[8].ToString());
                        o.Nota = int.Parse(dr[9].ToString());
                        // The entry's Ordem becomes the installment number.
                        o.Parcela = short.Parse(dr[10].ToString());
                        o.plugin_BolImporatada = int.Parse(dr[11].ToString());
                        // Unlike the reads above, GetString throws on a NULL Referencia_Interna or
                        // on a column that is not a string type.
                        o.Ref_Interna = dr.GetString(12);
                        lista.Add(o);
                    }
                }
                catch (Exception)
                {
                    // A bare throw keeps the original stack trace; finally still closes the
                    // connection.
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
            return lista;
        }
        /// <summary>
        /// Reads the payment entries of one sale from the second store database, to be copied with
        /// setSaidas_RecebimentoDravezo.
        /// </summary>
        public static List<BLL.Saidas_Recebimento> listSaidas_RecebimentoDravezo(short filial, int sequencia)
        {
            SqlDataReader dr = null;
            List<BLL.Saidas_Recebimento> lista = new List<BLL.Saidas_Recebimento>();

            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao_Dravezo))
            {
                try
                {
                    // The fourteen columns here must stay in step with the dr[0] to dr[13] reads
                    // below and with the INSERT in setSaidas_RecebimentoDravezo.
                    SqlCommand cmd = new SqlCommand("SELECT Filial, Sequencia, Tipo, Ordem, Bom_Para, Valor," +
                        "Parcelas, Banco, Cheque, Nome, Agencia, Conta, Descricao_Geral," +
                        "Tipo_Parcela " +
                        "FROM Saidas_Recebimento            " +
                        "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) ORDER BY Ordem", con);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    con.Open();
                    // The reader is not closed on its own; it ends when the connection closes in
                    // finally.
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        BLL.Saidas_Recebimento obj = new BLL.Saidas_Recebimento();
                        obj.Filial = short.Parse(dr[0].ToString());
                        obj.Sequencia = int.Parse(dr[1].ToString());
                        obj.Tipo = dr[2].ToString();
                        obj.Ordem = short.Parse(dr[3].ToString());
                        // A NULL Bom_Para, Valor, Parcelas or Banco turns into an empty string and
                        // makes its Parse throw, while the text columns below simply become empty
                        // strings.
                        obj.Bom_Para = DateTime.Parse(dr[4].ToString());
                        obj.Valor = decimal.Parse(dr[5].ToString());
                        obj.Parcelas = short.Parse(dr[6].ToString());
                        obj.Banco = short.Parse(dr[7].ToString());
                        obj.Cheque = dr[8].ToString();
                        obj.Nome = dr[9].ToString();
                        obj.Agencia = dr[10].ToString();
                        obj.Conta = dr[11].ToString();
                        obj.Descricao_Geral = dr[12].ToString();
                        obj.Tipo_Parcela = dr[13].ToString();
                        lista.Add(obj);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
            return lista;
        }
        /// <summary>
        /// Inserts one entry read by listSaidas_RecebimentoDravezo into the main database under the
        /// same Filial, Sequencia and Ordem. Copying a whole sale means one call per entry, and
        /// rows inserted before a failing call stay written.
        /// </summary>
        public static void setSaidas_RecebimentoDravezo(BLL.Saidas_Recebimento obj)
        {
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("INSERT INTO Saidas_Recebimento (Filial, Sequencia, " +
                        "Tipo, Ordem, Bom_Para, Valor," +
                        "Parcelas, Banco, Cheque, Nome, Agencia, Conta, Descricao_Geral," +
                        "Tipo_Parcela) " +
                        "VALUES" +
                        "(@Filial, @Sequencia," +
                        "@Tipo, @Ordem, @Bom_Para, @Valor," +
                        "@Parcelas, @Banco, @Cheque, @Nome, @Agencia, @Conta, @Descricao_Geral," +
                        "@Tipo_Parcela)", con);
                    // Parameters are bound before Open; the order does not matter because nothing
                    // is sent until ExecuteNonQuery.
                    cmd.Parameters.AddWithValue("@Filial", obj.Filial);
                    cmd.Parameters.AddWithValue("@Sequencia", obj.Sequencia);
                    cmd.Parameters.AddWithValue("@Tipo", obj.Tipo);
                    cmd.Parameters.AddWithValue("@Ordem", obj.Ordem);
                    cmd.Parameters.AddWithValue("@Bom_Para", obj.Bom_Para);
                    cmd.Parameters.AddWithValue("@Valor", obj.Valor);
                    cmd.Parameters.AddWithValue("@Parcelas", obj.Parcelas);
                    cmd.Parameters.AddWithValue("@Banco", obj.Banco);
                    // A null string property is sent as a parameter with no value, which SqlClient
                    // rejects when the command executes.
                    cmd.Parameters.AddWithValue("@Cheque", obj.Cheque);
                    cmd.Parameters.AddWithValue("@Nome", obj.Nome);
                    cmd.Parameters.AddWithValue("@Agencia", obj.Agencia);
                    cmd.Parameters.AddWithValue("@Conta", obj.Conta);
                    cmd.Parameters.AddWithValue("@Descricao_Geral", obj.Descricao_Geral);
                    cmd.Parameters.AddWithValue("@Tipo_Parcela", obj.Tipo_Parcela);
                    con.Open();
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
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
