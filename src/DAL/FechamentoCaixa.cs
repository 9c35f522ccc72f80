/*
 * Builds the rows of a cash-register closing report for one register and one day as
 * BLL.FechamentoCaixa objects. listVendas reads sales from Saidas joined to Cli_For, and
 * listRecebimentos reads grouped receipts from Caixas_Dia. Both fill the same object type, so a
 * caller can combine the two lists. Each method opens its own connection and converts every column
 * through its string form. On any error it shows the message in a MessageBox and then rethrows, so
 * it must run where a Windows Forms message box can appear.
 */
using BLL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;

namespace DAL
{
    public class FechamentoCaixa
    {
        /// <summary>
        /// Selects sales ('VND') of the given register whose Data_Efetiva_Financ equals data and
        /// which are not marked undone, ordered by Sequencia. The SQL adds the two cheque columns
        /// into Cheque, and the debit and credit card columns into Recebe_Cartao; for example, 50
        /// debit and 30 credit give 80.
        /// </summary>
        public static List<BLL.FechamentoCaixa> listVendas(short caixa, DateTime data)
        {
            List<BLL.FechamentoCaixa> LFechamentoCaixa = new List<BLL.FechamentoCaixa>();

            string strConexao = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(strConexao);
            SqlDataReader rdr = null;
            SqlCommand cmd = conn.CreateCommand();

            string sql = "SELECT Saidas.Data, Saidas.Sequencia, Cli_For.Nome, Saidas.Vendedor1, " +
                         "Saidas.Produtos, Saidas.Total, Saidas.Data_Efetiva_Financ, Saidas.Recebe_Dinheiro, " +
                         "Saidas.Recebe_Cheques + Saidas.Recebe_Cheques_Pre AS Cheque, Saidas.Recebe_Parcelamento, " +
                         "Saidas.Recebe_Cartao_Debito + Saidas.Recebe_Cartao_Credito AS Recebe_Cartao " +
                         "FROM Saidas INNER JOIN Cli_For ON Cli_For.Codigo = Saidas.Cliente " +
                         "WHERE (Saidas.Data_Efetiva_Financ = @Data) AND " +
                         "(Saidas.Caixa = @Caixa) AND " +
                         "(Saidas.Tipo_Operacao = 'VND') AND " +
                         "(Saidas.Desfeita_Financ = 'False') " +
                         "ORDER BY Saidas.Sequencia";
            try
            {
                conn.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Data", data);
                cmd.Parameters.AddWithValue("@Caixa", caixa);
                rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                // Columns are read by position, so the field mapping depends on the SELECT order:
                // column 4 (Produtos) goes into ValorBruto and column 5 (Total) into
                // ValorRecebido. DateTime.Parse and Decimal.Parse read the text form using the
                // current culture. A NULL column becomes an empty string that fails to parse,
                // which aborts the whole list.
                while (rdr.Read())
                {
                    BLL.FechamentoCaixa FechamentoCaixa = new BLL.FechamentoCaixa();
                    FechamentoCaixa.Data = DateTime.Parse(rdr[0].ToString());
                    FechamentoCaixa.Sequencia = int.Parse(rdr[1].ToString());
                    FechamentoCaixa.ClienteNome = rdr[2].ToString();
                    FechamentoCaixa.Funcionario = Int16.Parse(rdr[3].ToString());
                    FechamentoCaixa.ValorBruto = Decimal.Parse(rdr[4].ToString());
                    FechamentoCaixa.ValorRecebido = Decimal.Parse(rdr[5].ToString());
                    FechamentoCaixa.DataRecebimento = DateTime.Parse(rdr[6].ToString());
                    FechamentoCaixa.Recebe_Dinheiro = Decimal.Parse(rdr[7].ToString());
                    FechamentoCaixa.Recebe_Cheque = Decimal.Parse(rdr[8].ToString());
                    FechamentoCaixa.Recebe_Parcelado = Decimal.Parse(rdr[9].ToString());
                    FechamentoCaixa.Recebe_Cartao = Decimal.Parse(rdr[10].ToString());
                    LFechamentoCaixa.Add(FechamentoCaixa);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                throw;
            }
            finally
            {
                conn.Close();
            }
            return LFechamentoCaixa;
        }//Lista vendas
        /// <summary>
        /// Reads the register's Caixas_Dia entries of type REC for the day, summed per Ordem, Data,
        /// Descricao and Funcionario and returned in Ordem order. Ordem is grouped on but not
        /// selected.
        /// </summary>
        public static List<BLL.FechamentoCaixa> listRecebimentos(short caixa, DateTime data)
        {

            List<BLL.FechamentoCaixa> LFechamentoCaixa = new List<BLL.FechamentoCaixa>();
          
            string strConexao = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(strConexao);
            SqlDataReader rdr = null;
            SqlCommand cmd = conn.CreateCommand();

            string sql = "SELECT Data, Descricao, Funcionario, SUM(Dinheiro) AS Dinheiro, " +
                            "SUM(Cheques + Cheques_Pre) AS Cheque, SUM(Cartoes_Vista + Cartoes_Prazo) AS Cartao, " +
                            "SUM(Parcelamento) AS Parcelamento, SUM(Outros) AS Outros, SUM(Dinheiro + Cheques + " +
                            "Cheques_Pre + Cartoes_Vista + Cartoes_Prazo + Parcelamento + Outros) " +
                            "FROM Caixas_Dia " +
                            "WHERE (Caixa = @Caixa) AND " +
                            "(Data = @Data) AND (Tipo = @Tipo) " +
                            "GROUP BY Ordem, Data, Descricao, Funcionario " +
                            "ORDER BY Ordem";

            try
            {
                conn.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Data", data);
                cmd.Parameters.AddWithValue("@Caixa", caixa);
                cmd.Parameters.AddWithValue("@Tipo", "REC");
                rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                // Column 8 is the unnamed sum of all seven payment columns, and it fills
                // ValorBruto, ValorRecebido and Recebimento_Parcelas alike. Example: Dinheiro 100
                // and Cheques 20 with nothing else give 120 in all three. Descricao goes into
                // ClienteNome, Sequencia is set to 0, and the receipt date is the entry's own
                // Data.
                while (rdr.Read())
                {
                    BLL.FechamentoCaixa FechamentoCaixa = new BLL.FechamentoCaixa();
                    FechamentoCaixa.Data = DateTime.Parse(rdr[0].ToString());
                    FechamentoCaixa.Sequencia = 0;
                    FechamentoCaixa.ClienteNome = rdr[1].ToString();
                    FechamentoCaixa.Funcionario = Int16.Parse(rdr[2].ToString());
                    FechamentoCaixa.ValorBruto = Decimal.Parse(rdr[8].ToString());
                    FechamentoCaixa.ValorRecebido = Decimal.Parse(rdr[8].ToString());
                    FechamentoCaixa.DataRecebimento = DateTime.Parse(rdr[0].ToString());
                    FechamentoCaixa.Recebe_Dinheiro = Decimal.Parse(rdr[3].ToString());
                    FechamentoCaixa.Recebe_Cheque = Decimal.Parse(rdr[4].ToString());
                    FechamentoCaixa.Recebe_Parcelado = Decimal.Parse(rdr[6].ToString());
                    FechamentoCaixa.Recebe_Cartao = Decimal.Parse(rdr[5].ToString());
                    FechamentoCaixa.Recebe_Outros = Decimal.Parse(rdr[7].ToString());
                    FechamentoCaixa.Recebimento_Parcelas = Decimal.Parse(rdr[8].ToString());
                    LFechamentoCaixa.Add(FechamentoCaixa);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                throw;
            }
            finally
            {
                conn.Close();
            }
            return LFechamentoCaixa;
        }//List recebimentos
    }
}
