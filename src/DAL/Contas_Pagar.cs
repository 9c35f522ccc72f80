/*
 * Copies accounts-payable records between the Contas_Pagar table and BLL.Contas_Pagar objects, on
 * whatever database the caller's connection string names. list reads one branch's rows changed
 * since a date. valid tests whether an Identificador exists, and update and insert write a whole
 * object, with update matching on Identificador. Nullable date columns use 1/1/1900 in both
 * directions: list turns DBNull into that date, and insert and update turn that exact date back
 * into NULL, so empty dates survive a read followed by a write. "1/1/1900" is the first of January
 * 1900 whether the current culture reads day first or month first.
 */
using System.Collections.Generic;
using BLL;

using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace DAL
{
    #region(Contas_Pagar)

    public class Contas_Pagar
    {
        /// <summary>
        /// Returns rows of the given filial whose Data_Alteracao is on or after data_alteracao.
        /// Rows with a NULL Data_Alteracao fail the &gt;= test and are left out. No matching rows
        /// gives an empty list.
        /// </summary>
        public static List<BLL.Contas_Pagar> list(DateTime data_alteracao, short filial, string conx)
        {
            List<BLL.Contas_Pagar> lista = new List<BLL.Contas_Pagar>();
            SqlDataReader reader = null;
            using (SqlConnection conx2 = new SqlConnection(conx))
            {
                try
                {
                    string strCmdText;
                    // Columns are read by ordinal below, so any change to this column order must
                    // shift the reader[n] indexes, 0 through 42.
                    strCmdText = "SELECT ID, Identificador, Filial, Filial_Nome, Fornecedor, Fornecedor_Nome, Sequencia, Nota, Data_Criacao, Hora_Criacao, Plano_Contas3, Data_Competencia, Cheque_Pre, Emissao, Vencimento, Vencimento_Original, Descricao, Valor, Desconto, Juros, Multa, Valor_Pago, Data_Pagamento, Conta_Prevista, Data_Alteracao, Origem_Tipo, Origem_Selecao, Origem_Tabela, Link_Tipo, Link_Selecao, Link_Tabela, Usuario, Renegociado, Efetivado, Dt_Efetivado, Usado_Pagar_Compra, Usado_Pagar_Conta, Conta_Cancelada, Motivo_Cancelamento, Usado_Credito_Fornec, Valor_Credito_Fornec, Num_Recibo, Centro_Custo_Div FROM Contas_Pagar WHERE (Data_Alteracao >= @Data) AND (Filial = @Filial)";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx2);
                    cmd.Parameters.AddWithValue("@Data", data_alteracao);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    
                    conx2.Open();
                    // CloseConnection ties the connection's closing to the reader's. The finally
                    // also closes conx2, and the using block then disposes it.
                    reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        BLL.Contas_Pagar n = new BLL.Contas_Pagar();
                        // Non-date values are converted by parsing their ToString text. A NULL in
                        // any of these columns becomes "", the Parse throws FormatException, and
                        // the catch rethrows it, so the partial list is discarded.
                        n.ID = int.Parse(reader[0].ToString());
                        n.Identificador = reader[1].ToString();
                        n.Filial = short.Parse(reader[2].ToString());
                        n.Filial_Nome = reader[3].ToString();
                        n.Fornecedor = long.Parse(reader[4].ToString());
                        n.Fornecedor_Nome = reader[5].ToString();
                        n.Sequencia = int.Parse(reader[6].ToString());
                        n.Nota = reader[7].ToString();
                        // Data_Criacao, Emissao and Vencimento have no DBNull guard, unlike the
                        // dates that get the 1/1/1900 fallback. A NULL in any of them throws.
                        n.Data_Criacao = DateTime.Parse(reader[8].ToString());
                        // Hora_Criacao stays as text and is not parsed into a time.
                        n.Hora_Criacao = reader[9].ToString();
                        n.Plano_Contas3 = short.Parse(reader[10].ToString());
                        // For example, a NULL Data_Competencia becomes 1/1/1900 here, and update
                        // or insert later sends it back as DBNull.
                        n.Data_Competencia = reader[11] == DBNull.Value ? DateTime.Parse("1/1/1900") : DateTime.Parse(reader[11].ToString());
                        // bool.Parse accepts the "True" and "False" text that a boolean value's
                        // ToString produces, in any letter case.
                        n.Cheque_Pre = bool.Parse(reader[12].ToString());
                        n.Emissao = DateTime.Parse(reader[13].ToString());
                        n.Vencimento = DateTime.Parse(reader[14].ToString());
                        n.Vencimento_Original = reader[15] == DBNull.Value ? DateTime.Parse("1/1/1900") : DateTime.Parse(reader[15].ToString());
                        n.Descricao = reader[16].ToString();
                        n.Valor = decimal.Parse(reader[17].ToString());
                        n.Desconto = decimal.Parse(reader[18].ToString());
                        n.Juros = decimal.Parse(reader[19].ToString());
                        n.Multa = decimal.Parse(reader[20].ToString());
                        n.Valor_Pago = decimal.Parse(reader[21].ToString());
                        n.Data_Pagamento = reader[22] == DBNull.Value ? DateTime.Parse("1/1/1900") : DateTime.Parse(reader[22].ToString());
                        n.Conta_Prevista = bool.Parse(reader[23].ToString());
                        n.Data_Alteracao = reader[24] == DBNull.Value ? DateTime.Parse("1/1/1900") : DateTime.Parse(reader[24].ToString());
                        n.Origem_Tipo = reader[25].ToString();
                        n.Origem_Selecao = reader[26].ToString();
                        n.Origem_Tabela = reader[27].ToString();
                        n.Link_Tipo = reader[28].ToString();
                        n.Link_Selecao = reader[29].ToString();
                        n.Link_Tabela = reader[30].ToString();
                        n.Usuario = short.Parse(reader[31].ToString());
                        n.Renegociado = bool.Parse(reader[32].ToString());
                        n.Efetivado = bool.Parse(reader[33].ToString());
                        n.Dt_Efetivado = reader[34] == DBNull.Value ? DateTime.Parse("1/1/1900") : DateTime.Parse(reader[34].ToString());
                        n.Usado_Pagar_Compra = bool.Parse(reader[35].ToString());
                        n.Usado_Pagar_Conta = bool.Parse(reader[36].ToString());
                        n.Conta_Cancelada = bool.Parse(reader[37].ToString());
                        n.Motivo_Cancelamento = reader[38].ToString();
                        n.Usado_Credito_Fornec = bool.Parse(reader[39].ToString());
                        n.Valor_Credito_Fornec = decimal.Parse(reader[40].ToString());
                        n.Num_Recibo = reader[41].ToString();
                        // Centro_Custo_Div is the last selected column (index 42). insert and
                        // update list it after Plano_Contas3, which does not matter there because
                        // parameters are bound by name.
                        n.Centro_Custo_Div = short.Parse(reader[42].ToString());
                        lista.Add(n);
                    }
                }
                catch
                {                    
                    throw;
                }
                finally
                {
                    conx2.Close();
                }
            }
            return lista;
        }
        /// <summary>
        /// Returns true when at least one row carries this Identificador, and false otherwise.
        /// Identificador, not ID, is the key that update also matches on.
        /// </summary>
        public static Boolean valid(String identificador, string conx)
        {
            Boolean strValid = false;
            using (SqlConnection conx2 = new SqlConnection(conx))
            {
                try
                {
                    string strCmdText;
                    strCmdText = @"SELECT COUNT(ID) AS Expr1 FROM Contas_Pagar WHERE (Identificador = @Identificador)";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx2);
                    cmd.Parameters.AddWithValue("@Identificador", identificador);

                    conx2.Open();
                    // The COUNT goes through short.Parse, so more than 32767 matches would throw
                    // instead of returning true.
                    short n = short.Parse(cmd.ExecuteScalar().ToString());

                    if (n > 0)
                        strValid = true;
                    else
                        strValid = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx2.Close();
                }
            }
            return strValid;
        }
        /// <summary>
        /// Overwrites every column except ID and Identificador on all rows whose Identificador
        /// equals o.Identificador. If none match, the statement changes nothing and raises no
        /// error. A null string property leaves its AddWithValue parameter without a value, which
        /// SQL Server rejects as not supplied.
        /// </summary>
        public static void update(BLL.Contas_Pagar o, string conx)
        {
            using (SqlConnection conx2 = new SqlConnection(conx))
            {
                try
                {
                    string strCmdText;
                    strCmdText = @"UPDATE Contas_Pagar SET Filial = @Filial, Filial_Nome = @Filial_Nome, Fornecedor = @Fornecedor, Fornecedor_Nome = @Fornecedor_Nome, Sequencia = @Sequencia, Nota = @Nota, Data_Criacao = @Data_Criacao, Hora_Criacao = @Hora_Criacao, Plano_Contas3 = @Plano_Contas3, Centro_Custo_Div = @Centro_Custo_Div, Data_Competencia = @Data_Competencia, Cheque_Pre = @Cheque_Pre, Emissao = @Emissao, Vencimento = @Vencimento, Vencimento_Original = @Vencimento_Original, Descricao = @Descricao, Valor = @Valor, Desconto = @Desconto, Juros = @Juros, Multa = @Multa, Valor_Pago = @Valor_Pago, Data_Pagamento = @Data_Pagamento, Conta_Prevista = @Conta_Prevista, Data_Alteracao = @Data_Alteracao, Origem_Tipo = @Origem_Tipo, Origem_Selecao = @Origem_Selecao, Origem_Tabela = @Origem_Tabela, Link_Tipo = @Link_Tipo, Link_Selecao = @Link_Selecao, Link_Tabela = @Link_Tabela, Usuario = @Usuario, Renegociado = @Renegociado, Efetivado = @Efetivado, Dt_Efetivado = @Dt_Efetivado, Usado_Pagar_Compra = @Usado_Pagar_Compra, Usado_Pagar_Conta = @Usado_Pagar_Conta, Conta_Cancelada = @Conta_Cancelada, Motivo_Cancelamento = @Motivo_Cancelamento, Usado_Credito_Fornec = @Usado_Credito_Fornec, Valor_Credito_Fornec = @Valor_Credito_Fornec, Num_Recibo = @Num_Recibo WHERE (Identificador = @Identificador)";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx2);
                    cmd.Parameters.AddWithValue("@Filial", o.Filial);
                    cmd.Parameters.AddWithValue("@Filial_Nome", o.Filial_Nome);
                    cmd.Parameters.AddWithValue("@Fornecedor", o.Fornecedor);
                    cmd.Parameters.AddWithValue("@Fornecedor_Nome", o.Fornecedor_Nome);
                    cmd.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                    cmd.Parameters.AddWithValue("@Nota", o.Nota);
                    cmd.Parameters.AddWithValue("@Data_Criacao", o.Data_Criacao);
                    cmd.Parameters.AddWithValue("@Hora_Criacao", o.Hora_Criacao);
                    cmd.Parameters.AddWithValue("@Plano_Contas3", o.Plano_Contas3);
                    cmd.Parameters.AddWithValue("@Centro_Custo_Div", o.Centro_Custo_Div);
                    // The comparison is exact, time included. 1/1/1900 00:00:00 is stored as NULL,
                    // while 1/1/1900 00:00:01 would be stored as a real date.
                    if (o.Data_Competencia == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Data_Competencia", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Data_Competencia", o.Data_Competencia);
                    cmd.Parameters.AddWithValue("@Cheque_Pre", o.Cheque_Pre);
                    cmd.Parameters.AddWithValue("@Emissao", o.Emissao);
                    cmd.Parameters.AddWithValue("@Vencimento", o.Vencimento);
                    if (o.Vencimento_Original == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Vencimento_Original", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Vencimento_Original", o.Vencimento_Original);
                    cmd.Parameters.AddWithValue("@Descricao", o.Descricao);
                    cmd.Parameters.AddWithValue("@Valor", o.Valor);
                    cmd.Parameters.AddWithValue("@Desconto", o.Desconto);
                    cmd.Parameters.AddWithValue("@Juros", o.Juros);
                    cmd.Parameters.AddWithValue("@Multa", o.Multa);
                    cmd.Parameters.AddWithValue("@Valor_Pago", o.Valor_Pago);
                    if (o.Data_Pagamento == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Data_Pagamento", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Data_Pagamento", o.Data_Pagamento);
                    cmd.Parameters.AddWithValue("@Conta_Prevista", o.Conta_Prevista);
                    // Data_Alteracao is written exactly as the object holds it, with no current
                    // time stamped here. The later list filter on that column sees whatever the
                    // caller set.
                    if (o.Data_Alteracao == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Data_Alteracao", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);
                    cmd.Parameters.AddWithValue("@Origem_Tipo", o.Origem_Tipo);
                    cmd.Parameters.AddWithValue("@Origem_Selecao", o.Origem_Selecao);
                    cmd.Parameters.AddWithValue("@Origem_Tabela", o.Origem_Tabela);
                    cmd.Parameters.AddWithValue("@Link_Tipo", o.Link_Tipo);
                    cmd.Parameters.AddWithValue("@Link_Selecao", o.Link_Selecao);
                    cmd.Parameters.AddWithValue("@Link_Tabela", o.Link_Tabela);
                    cmd.Parameters.AddWithValue("@Usuario", o.Usuario);
                    cmd.Parameters.AddWithValue("@Renegociado", o.Renegociado);
                    cmd.Parameters.AddWithValue("@Efetivado", o.Efetivado);
                    if (o.Dt_Efetivado == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Dt_Efetivado", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Dt_Efetivado", o.Dt_Efetivado);
                    cmd.Parameters.AddWithValue("@Usado_Pagar_Compra", o.Usado_Pagar_Compra);
                    cmd.Parameters.AddWithValue("@Usado_Pagar_Conta", o.Usado_Pagar_Conta);
                    cmd.Parameters.AddWithValue("@Conta_Cancelada", o.Conta_Cancelada);
                    cmd.Parameters.AddWithValue("@Motivo_Cancelamento", o.Motivo_Cancelamento);
                    cmd.Parameters.AddWithValue("@Usado_Credito_Fornec", o.Usado_Credito_Fornec);
                    cmd.Parameters.AddWithValue("@Valor_Credito_Fornec", o.Valor_Credito_Fornec);
                    cmd.Parameters.AddWithValue("@Num_Recibo", o.Num_Recibo);
                    // Identificador is used only in the WHERE clause, so this method never changes
                    // a row's key.
                    cmd.Parameters.AddWithValue("@Identificador", o.Identificador);
                    // The connection opens only after all parameters are bound, which keeps it
                    // open for just the one statement.
                    conx2.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx2.Close();
                }
            }
        }
        /// <summary>
        /// Adds one row from o, with every column except ID. No existence check is made here; valid
        /// is the separate test for an Identificador already stored.
        /// </summary>
        public static void insert(BLL.Contas_Pagar o, string conx)
        {
            using (SqlConnection conx2 = new SqlConnection(conx))
            {
                try
                {
                    string strCmdText;
                    // Each column in the list pairs with the VALUES entry in the same position.
                    // SqlClient binds parameters by name, so the order of the AddWithValue calls
                    // below does not need to follow it.
                    strCmdText = @"INSERT INTO Contas_Pagar (Identificador, Filial, Filial_Nome, Fornecedor, Fornecedor_Nome, Sequencia, Nota, Data_Criacao, Hora_Criacao, Plano_Contas3, Centro_Custo_Div, Data_Competencia, Cheque_Pre, Emissao, Vencimento, Vencimento_Original, Descricao, Valor, Desconto, Juros, Multa, Valor_Pago, Data_Pagamento, Conta_Prevista, Data_Alteracao, Origem_Tipo, Origem_Selecao, Origem_Tabela, Link_Tipo, Link_Selecao, Link_Tabela, Usuario, Renegociado, Efetivado, Dt_Efetivado, Usado_Pagar_Compra, Usado_Pagar_Conta, Conta_Cancelada, Motivo_Cancelamento, Usado_Credito_Fornec, Valor_Credito_Fornec, Num_Recibo)  VALUES (@Identificador, @Filial, @Filial_Nome, @Fornecedor, @Fornecedor_Nome, @Sequencia, @Nota, @Data_Criacao, @Hora_Criacao, @Plano_Contas3, @Centro_Custo_Div, @Data_Competencia, @Cheque_Pre, @Emissao, @Vencimento, @Vencimento_Original, @Descricao, @Valor, @Desconto, @Juros, @Multa, @Valor_Pago, @Data_Pagamento, @Conta_Prevista, @Data_Alteracao, @Origem_Tipo, @Origem_Selecao, @Origem_Tabela, @Link_Tipo, @Link_Selecao, @Link_Tabela, @Usuario, @Renegociado, @Efetivado, @Dt_Efetivado, @Usado_Pagar_Compra, @Usado_Pagar_Conta, @Conta_Cancelada, @Motivo_Cancelamento, @Usado_Credito_Fornec, @Valor_Credito_Fornec, @Num_Recibo)";

                    SqlCommand cmd = new SqlCommand(strCmdText, conx2);
                    cmd.Parameters.AddWithValue("@Identificador", o.Identificador);
                    cmd.Parameters.AddWithValue("@Filial", o.Filial);
                    cmd.Parameters.AddWithValue("@Filial_Nome", o.Filial_Nome);
                    cmd.Parameters.AddWithValue("@Fornecedor", o.Fornecedor);
                    cmd.Parameters.AddWithValue("@Fornecedor_Nome", o.Fornecedor_Nome);
                    cmd.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                    cmd.Parameters.AddWithValue("@Nota", o.Nota);
                    cmd.Parameters.AddWithValue("@Data_Criacao", o.Data_Criacao);
                    cmd.Parameters.AddWithValue("@Hora_Criacao", o.Hora_Criacao);
                    cmd.Parameters.AddWithValue("@Plano_Contas3", o.Plano_Contas3);
                    cmd.Parameters.AddWithValue("@Centro_Custo_Div", o.Centro_Custo_Div);
                    // Same 1/1/1900-to-NULL rule as update, applied to Data_Competencia,
                    // Vencimento_Original, Data_Pagamento, Data_Alteracao and Dt_Efetivado, so a
                    // record read by list is inserted with its original NULL dates.
                    if (o.Data_Competencia == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Data_Competencia", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Data_Competencia", o.Data_Competencia);
                    cmd.Parameters.AddWithValue("@Cheque_Pre", o.Cheque_Pre);
                    cmd.Parameters.AddWithValue("@Emissao", o.Emissao);
                    cmd.Parameters.AddWithValue("@Vencimento", o.Vencimento);
                    if (o.Vencimento_Original == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Vencimento_Original", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Vencimento_Original", o.Vencimento_Original);
                    cmd.Parameters.AddWithValue("@Descricao", o.Descricao);
                    cmd.Parameters.AddWithValue("@Valor", o.Valor);
                    cmd.Parameters.AddWithValue("@Desconto", o.Desconto);
                    cmd.Parameters.AddWithValue("@Juros", o.Juros);
                    cmd.Parameters.AddWithValue("@Multa", o.Multa);
                    cmd.Parameters.AddWithValue("@Valor_Pago", o.Valor_Pago);
                    if (o.Data_Pagamento == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Data_Pagamento", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Data_Pagamento", o.Data_Pagamento);
                    cmd.Parameters.AddWithValue("@Conta_Prevista", o.Conta_Prevista);
                    if (o.Data_Alteracao == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Data_Alteracao", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);
                    cmd.Parameters.AddWithValue("@Origem_Tipo", o.Origem_Tipo);
                    cmd.Parameters.AddWithValue("@Origem_Selecao", o.Origem_Selecao);
                    cmd.Parameters.AddWithValue("@Origem_Tabela", o.Origem_Tabela);
                    cmd.Parameters.AddWithValue("@Link_Tipo", o.Link_Tipo);
                    cmd.Parameters.AddWithValue("@Link_Selecao", o.Link_Selecao);
                    cmd.Parameters.AddWithValue("@Link_Tabela", o.Link_Tabela);
                    cmd.Parameters.AddWithValue("@Usuario", o.Usuario);
                    cmd.Parameters.AddWithValue("@Renegociado", o.Renegociado);
                    cmd.Parameters.AddWithValue("@Efetivado", o.Efetivado);
                    if (o.Dt_Efetivado == DateTime.Parse("1/1/1900"))
                        cmd.Parameters.AddWithValue("@Dt_Efetivado", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@Dt_Efetivado", o.Dt_Efetivado);
                    cmd.Parameters.AddWithValue("@Usado_Pagar_Compra", o.Usado_Pagar_Compra);
                    cmd.Parameters.AddWithValue("@Usado_Pagar_Conta", o.Usado_Pagar_Conta);
                    cmd.Parameters.AddWithValue("@Conta_Cancelada", o.Conta_Cancelada);
                    cmd.Parameters.AddWithValue("@Motivo_Cancelamento", o.Motivo_Cancelamento);
                    cmd.Parameters.AddWithValue("@Usado_Credito_Fornec", o.Usado_Credito_Fornec);
                    cmd.Parameters.AddWithValue("@Valor_Credito_Fornec", o.Valor_Credito_Fornec);
                    cmd.Parameters.AddWithValue("@Num_Recibo", o.Num_Recibo);
                    // The connection opens only after every parameter is bound. Any SqlException,
                    // such as a constraint violation, reaches the rethrow and then the finally
                    // close.
                    conx2.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx2.Close();
                }
            }
        }
    }

    #endregion
}
