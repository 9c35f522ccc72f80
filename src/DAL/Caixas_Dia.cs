/*
 * Reads and writes rows of the Caixas_Dia table with ADO.NET, mapping each row to a BLL.Caixas_Dia
 * object that carries 38 columns of amounts, running totals, descriptions and link fields. Each
 * method opens its own SqlConnection from the conx string it is given, so the caller chooses the
 * database. Rows are matched on the five columns Ordem, Ordem_Det, Filial, Caixa and Data: valid
 * counts rows with that key and update rewrites the other columns of rows with it, so a caller can
 * call valid first to choose between update and insert.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using BLL;

namespace DAL
{
    /// <summary>
    /// Stateless data-access class: every member is static and shares nothing between calls, so
    /// methods can be called in any order and each one opens and closes its own connection.
    /// </summary>
    public class Caixas_Dia
    {
        /// <summary>
        /// Returns every row of one Filial whose Data is on or after data_alteracao, one
        /// BLL.Caixas_Dia per row, in whatever order the server returns them because the query has
        /// no ORDER BY.
        /// </summary>
        public static List<BLL.Caixas_Dia> list(DateTime data_alteracao, short filial, string conx)
        {
            List<BLL.Caixas_Dia> lista = new List<BLL.Caixas_Dia>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(conx))
            {
                try
                {
                    // The column order in this SELECT fixes the ordinals read below (ID is 0,
                    // Forma_Pagamento is 37), so adding, removing or moving a column here means
                    // renumbering every Get call in the loop.
                    SqlCommand cm = new SqlCommand(
                        @"SELECT ID, Ordem, Ordem_Det, Filial, Caixa, Data, Hora, Turno,
                        Tipo, Funcionario, Ref_Interna, Descricao, Detalhe, Saldo_Anterior, Conta_Cliente,
                        Dinheiro, Vales, Cheques, Cheques_Pre, Cartoes_vista, Cartoes_Prazo, Parcelamento,
                        Outros, Descricao_Outros, Total_Conta_Cliente, Total_Dinheiro, Total_Vales, 
                        Total_Cheques, Total_Cheques_Pre, Total_Cartoes_Vista, Total_Cartoes_Prazo,
                        Total_Parcelamento, Total_Outros, Saldo_Final, Link_Tipo, Link_Selecao,
                        Link_Tabela, Forma_Pagamento 
                        FROM Caixas_Dia WHERE (Data >= @Data) AND (Filial = @Filial)",
                        cn);
                    // Data uses >= so the filter is a lower bound only; for example data_alteracao
                    // of the first of a month returns that day and every later date for the given
                    // Filial.
                    cm.Parameters.AddWithValue("@Data", data_alteracao);
                    cm.Parameters.AddWithValue("@Filial", filial);

                    cn.Open();
                    // CloseConnection ties the connection to the reader, and the finally block
                    // below also closes the connection once reading ends or fails.
                    dr = cm.ExecuteReader(CommandBehavior.CloseConnection);

                    // An empty result leaves the loop at once and the method returns an empty
                    // list, never null.
                    while (dr.Read())
                    {
                        BLL.Caixas_Dia obj = new BLL.Caixas_Dia();
                        // Typed getters need the exact SQL type at each ordinal: GetInt32 for int,
                        // GetInt16 for smallint, GetDecimal for decimal or money; a mismatch
                        // throws InvalidCastException, and any NULL value in these columns makes
                        // the getter throw instead of giving a default.
                        obj.ID = dr.GetInt32(0);
                        obj.Ordem = dr.GetInt32(1);
                        obj.Ordem_Det = dr.GetInt16(2);
                        obj.Filial = dr.GetInt16(3);
                        obj.Caixa = dr.GetInt16(4);
                        obj.Data = dr.GetDateTime(5);
                        // Hora is read as text, not as a time value, and is stored apart from the
                        // Data date column.
                        obj.Hora = dr.GetString(6);
                        obj.Turno = dr.GetInt16(7);
                        obj.Tipo = dr.GetString(8);
                        obj.Funcionario = dr.GetInt16(9);
                        obj.Ref_Interna = dr.GetString(10);
                        obj.Descricao = dr.GetString(11);
                        obj.Detalhe = dr.GetString(12);
                        // Ordinals 13 to 33 are all decimal: one opening balance, the per-payment
                        // amounts of this entry, their Total_ counterparts and the closing balance
                        // Saldo_Final.
                        obj.Saldo_Anterior = dr.GetDecimal(13);
                        obj.Conta_Cliente = dr.GetDecimal(14);
                        obj.Dinheiro = dr.GetDecimal(15);
                        obj.Vales = dr.GetDecimal(16);
                        obj.Cheques = dr.GetDecimal(17);
                        obj.Cheques_Pre = dr.GetDecimal(18);
                        obj.Cartoes_Vista = dr.GetDecimal(19);
                        obj.Cartoes_Prazo = dr.GetDecimal(20);
                        obj.Parcelamento = dr.GetDecimal(21);
                        obj.Outros = dr.GetDecimal(22);
                        // Descricao_Outros sits between the amounts and the totals in the SELECT,
                        // so it breaks the run of decimals at ordinal 23.
                        obj.Descricao_Outros = dr.GetString(23);
                        obj.Total_Conta_Cliente = dr.GetDecimal(24);
                        obj.Total_Dinheiro = dr.GetDecimal(25);
                        obj.Total_Vales = dr.GetDecimal(26);
                        obj.Total_Cheques = dr.GetDecimal(27);
                        obj.Total_Cheques_Pre = dr.GetDecimal(28);
                        obj.Total_Cartoes_Vista = dr.GetDecimal(29);
                        obj.Total_Cartoes_Prazo = dr.GetDecimal(30);
                        obj.Total_Parcelamento = dr.GetDecimal(31);
                        obj.Total_Outros = dr.GetDecimal(32);
                        obj.Saldo_Final = dr.GetDecimal(33);
                        // The four string columns 34 to 37 close the row; like the other strings
                        // they must be non-NULL or GetString throws.
                        obj.Link_Tipo = dr.GetString(34);
                        obj.Link_Selecao = dr.GetString(35);
                        obj.Link_Tabela = dr.GetString(36);
                        obj.Forma_Pagamento = dr.GetString(37);

                        lista.Add(obj);
                    }
                }
                catch
                {
                    // Rethrows the original exception unchanged, so the caller sees any SQL or
                    // cast error; the list built so far is discarded.
                    throw;
                }
                finally
                {
                    cn.Close();
                }
            }

            return lista;
        }

        /// <summary>
        /// Reports whether at least one row has this exact five-column key, the same key that
        /// update uses in its WHERE clause.
        /// </summary>
        public static bool valid(int ordem, short ordem_det, short filial, short caixa, DateTime data, string conx)
        {
            bool rtn = false;
            using (SqlConnection cn = new SqlConnection(conx))
            {
                try
                {
                    // Data is compared with =, unlike list, so the passed DateTime must match the
                    // stored value exactly, including any time portion it carries.
                    SqlCommand cm = new SqlCommand(
                        @"SELECT COUNT(ID) AS Expr1 FROM Caixas_Dia 
                        WHERE (Ordem = @Ordem) AND (Ordem_Det = @Ordem_Det) AND (Filial = @Filial)
                        AND (Caixa = @Caixa) AND (Data = @Data)", cn);
                    cm.Parameters.AddWithValue("@Ordem", ordem);
                    cm.Parameters.AddWithValue("@Ordem_Det", ordem_det);
                    cm.Parameters.AddWithValue("@Filial", filial);
                    cm.Parameters.AddWithValue("@Caixa", caixa);
                    cm.Parameters.AddWithValue("@Data", data);
                    cn.Open();

                    // COUNT returns an int that is turned into text and parsed as short; a count
                    // of 0 gives false, any count from 1 up to 32767 gives true, and a larger
                    // count makes short.Parse throw OverflowException, which the catch passes on.
                    short valor = short.Parse(cm.ExecuteScalar().ToString());

                    if (valor > 0)
                        rtn = true;
                    else
                        rtn = false;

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
            return rtn;
        }

        /// <summary>
        /// Overwrites every non-key column of the rows matching the object's Ordem, Ordem_Det,
        /// Filial, Caixa and Data; the key columns and ID are never changed by this statement.
        /// </summary>
        public static void update(BLL.Caixas_Dia o, string conx)
        {
            using (SqlConnection cn = new SqlConnection(conx))
            {
                try
                {
                    // The SET list names the same payment and total columns that insert writes,
                    // minus the five key columns, which only appear in the WHERE clause.
                    string stm = @"UPDATE Caixas_Dia SET Hora = @Hora, Turno = @Turno, Tipo = @Tipo, 
                        Funcionario = @Funcionario, Ref_Interna = @Ref_Interna, Descricao = @Descricao, 
                        Detalhe = @Detalhe, Saldo_Anterior = @Saldo_Anterior, Conta_Cliente = @Conta_Cliente,
                        Dinheiro = @Dinheiro, Vales = @Vales, Cheques = @Cheques, Cheques_Pre = @Cheques_Pre, 
                        Cartoes_Vista = @Cartoes_Vista, Cartoes_Prazo = @Cartoes_Prazo, 
                        Parcelamento = @Parcelamento, Outros = @Outros, Descricao_Outros = @Descricao_Outros, 
                        Total_Conta_Cliente = @Total_Conta_Cliente, Total_Dinheiro = @Total_Dinheiro, 
                        Total_Vales = @Total_Vales, Total_Cheques = @Total_Cheques, 
                        Total_Cheques_Pre = @Total_Cheques_Pre, Total_Cartoes_Vista = @Total_Cartoes_Vista, 
                        Total_Cartoes_Prazo = @Total_Cartoes_Prazo, Total_Parcelamento = @Total_Parcelamento, 
                        Total_Outros = @Total_Outros, Saldo_Final = @Saldo_Final, Link_Tipo = @Link_Tipo, 
                        Link_Selecao = @Link_Selecao, Link_Tabela = @Link_Tabela, 
                        Forma_Pagamento = @Forma_Pagamento WHERE (Ordem = @Ordem) AND 
                        (Ordem_Det = @Ordem_Det) AND (Filial = @Filial) AND (Caixa = @Caixa) AND 
                        (Data = @Data)";

                    SqlCommand cm = new SqlCommand(stm, cn);
                    cm.Parameters.AddWithValue("@Hora", o.Hora);
                    cm.Parameters.AddWithValue("@Turno", o.Turno);
                    cm.Parameters.AddWithValue("@Tipo", o.Tipo);
                    cm.Parameters.AddWithValue("@Funcionario", o.Funcionario);
                    cm.Parameters.AddWithValue("@Ref_Interna", o.Ref_Interna);
                    cm.Parameters.AddWithValue("@Descricao", o.Descricao);
                    cm.Parameters.AddWithValue("@Detalhe", o.Detalhe);
                    cm.Parameters.AddWithValue("@Saldo_Anterior", o.Saldo_Anterior);
                    cm.Parameters.AddWithValue("@Conta_Cliente", o.Conta_Cliente);
                    cm.Parameters.AddWithValue("@Dinheiro", o.Dinheiro);
                    cm.Parameters.AddWithValue("@Vales", o.Vales);
                    cm.Parameters.AddWithValue("@Cheques", o.Cheques);
                    cm.Parameters.AddWithValue("@Cheques_Pre", o.Cheques_Pre);
                    cm.Parameters.AddWithValue("@Cartoes_Vista", o.Cartoes_Vista);
                    cm.Parameters.AddWithValue("@Cartoes_Prazo", o.Cartoes_Prazo);
                    cm.Parameters.AddWithValue("@Parcelamento", o.Parcelamento);
                    cm.Parameters.AddWithValue("@Outros", o.Outros);
                    cm.Parameters.AddWithValue("@Descricao_Outros", o.Descricao_Outros);
                    cm.Parameters.AddWithValue("@Total_Conta_Cliente", o.Total_Conta_Cliente);
                    cm.Parameters.AddWithValue("@Total_Dinheiro", o.Total_Dinheiro);
                    cm.Parameters.AddWithValue("@Total_Vales", o.Total_Vales);
                    cm.Parameters.AddWithValue("@Total_Cheques", o.Total_Cheques);
                    cm.Parameters.AddWithValue("@Total_Cheques_Pre", o.Total_Cheques_Pre);
                    cm.Parameters.AddWithValue("@Total_Cartoes_Vista", o.Total_Cartoes_Vista);
                    cm.Parameters.AddWithValue("@Total_Cartoes_Prazo", o.Total_Cartoes_Prazo);
                    cm.Parameters.AddWithValue("@Total_Parcelamento", o.Total_Parcelamento);
                    cm.Parameters.AddWithValue("@Total_Outros", o.Total_Outros);
                    cm.Parameters.AddWithValue("@Saldo_Final", o.Saldo_Final);
                    cm.Parameters.AddWithValue("@Link_Tipo", o.Link_Tipo);
                    cm.Parameters.AddWithValue("@Link_Selecao", o.Link_Selecao);
                    cm.Parameters.AddWithValue("@Link_Tabela", o.Link_Tabela);
                    cm.Parameters.AddWithValue("@Forma_Pagamento", o.Forma_Pagamento);
                    // The key parameters come last but SqlCommand binds by name, so their position
                    // in the collection does not matter.
                    cm.Parameters.AddWithValue("@Ordem", o.Ordem);
                    cm.Parameters.AddWithValue("@Ordem_Det", o.Ordem_Det);
                    cm.Parameters.AddWithValue("@Filial", o.Filial);
                    cm.Parameters.AddWithValue("@Caixa", o.Caixa);
                    cm.Parameters.AddWithValue("@Data", o.Data);

                    cn.Open();
                    // The affected-row count is discarded: if no row has the key, nothing is
                    // updated and no error is raised, and if several share it, all of them get the
                    // same values.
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
        /// Adds one row built from every field of the object except ID, which is left out of both
        /// the column list and the parameters.
        /// </summary>
        public static void insert(BLL.Caixas_Dia o, string conx)
        {
            using (SqlConnection cn = new SqlConnection(conx))
            {
                try
                {
                    // The column list and the VALUES list must stay in the same order, since SQL
                    // pairs them by position while the parameters are bound by name.
                    string stm = @"INSERT INTO Caixas_Dia (Ordem, Ordem_Det, Filial, Caixa, Data, Hora, Turno,
                        Tipo, Funcionario, Ref_Interna, Descricao, Detalhe, Saldo_Anterior, Conta_Cliente,
                        Dinheiro, Vales, Cheques, Cheques_Pre, Cartoes_vista, Cartoes_Prazo, Parcelamento,
                        Outros, Descricao_Outros, Total_Conta_Cliente, Total_Dinheiro, Total_Vales, 
                        Total_Cheques, Total_Cheques_Pre, Total_Cartoes_Vista, Total_Cartoes_Prazo,
                        Total_Parcelamento, Total_Outros, Saldo_Final, Link_Tipo, Link_Selecao,
                        Link_Tabela, Forma_Pagamento) VALUES (@Ordem, @Ordem_Det, @Filial, @Caixa, @Data, 
                        @Hora, @Turno, @Tipo, @Funcionario, @Ref_Interna, @Descricao, @Detalhe, 
                        @Saldo_Anterior, @Conta_Cliente, @Dinheiro, @Vales, @Cheques, @Cheques_Pre, 
                        @Cartoes_vista, @Cartoes_Prazo, @Parcelamento,
                        @Outros, @Descricao_Outros, @Total_Conta_Cliente, @Total_Dinheiro, @Total_Vales, 
                        @Total_Cheques, @Total_Cheques_Pre, @Total_Cartoes_Vista, @Total_Cartoes_Prazo,
                        @Total_Parcelamento, @Total_Outros, @Saldo_Final, @Link_Tipo, @Link_Selecao,
                        @Link_Tabela, @Forma_Pagamento)";

                    SqlCommand cm = new SqlCommand(stm, cn);
                    // Nothing here checks for an existing row with the same key; any duplicate
                    // rejection depends on constraints in the database, and its error reaches the
                    // caller through the rethrow.
                    cm.Parameters.AddWithValue("@Ordem", o.Ordem);
                    cm.Parameters.AddWithValue("@Ordem_Det", o.Ordem_Det);
                    cm.Parameters.AddWithValue("@Filial", o.Filial);
                    cm.Parameters.AddWithValue("@Caixa", o.Caixa);
                    cm.Parameters.AddWithValue("@Data", o.Data);
                    cm.Parameters.AddWithValue("@Hora", o.Hora);
                    cm.Parameters.AddWithValue("@Turno", o.Turno);
                    cm.Parameters.AddWithValue("@Tipo", o.Tipo);
                    cm.Parameters.AddWithValue("@Funcionario", o.Funcionario);
                    cm.Parameters.AddWithValue("@Ref_Interna", o.Ref_Interna);
                    cm.Parameters.AddWithValue("@Descricao", o.Descricao);
                    cm.Parameters.AddWithValue("@Detalhe", o.Detalhe);
                    cm.Parameters.AddWithValue("@Saldo_Anterior", o.Saldo_Anterior);
                    cm.Parameters.AddWithValue("@Conta_Cliente", o.Conta_Cliente);
                    cm.Parameters.AddWithValue("@Dinheiro", o.Dinheiro);
                    cm.Parameters.AddWithValue("@Vales", o.Vales);
                    cm.Parameters.AddWithValue("@Cheques", o.Cheques);
                    cm.Parameters.AddWithValue("@Cheques_Pre", o.Cheques_Pre);
                    cm.Parameters.AddWithValue("@Cartoes_Vista", o.Cartoes_Vista);
                    cm.Parameters.AddWithValue("@Cartoes_Prazo", o.Cartoes_Prazo);
                    cm.Parameters.AddWithValue("@Parcelamento", o.Parcelamento);
                    cm.Parameters.AddWithValue("@Outros", o.Outros);
                    cm.Parameters.AddWithValue("@Descricao_Outros", o.Descricao_Outros);
                    cm.Parameters.AddWithValue("@Total_Conta_Cliente", o.Total_Conta_Cliente);
                    cm.Parameters.AddWithValue("@Total_Dinheiro", o.Total_Dinheiro);
                    cm.Parameters.AddWithValue("@Total_Vales", o.Total_Vales);
                    cm.Parameters.AddWithValue("@Total_Cheques", o.Total_Cheques);
                    cm.Parameters.AddWithValue("@Total_Cheques_Pre", o.Total_Cheques_Pre);
                    cm.Parameters.AddWithValue("@Total_Cartoes_Vista", o.Total_Cartoes_Vista);
                    cm.Parameters.AddWithValue("@Total_Cartoes_Prazo", o.Total_Cartoes_Prazo);
                    cm.Parameters.AddWithValue("@Total_Parcelamento", o.Total_Parcelamento);
                    cm.Parameters.AddWithValue("@Total_Outros", o.Total_Outros);
                    cm.Parameters.AddWithValue("@Saldo_Final", o.Saldo_Final);
                    cm.Parameters.AddWithValue("@Link_Tipo", o.Link_Tipo);
                    cm.Parameters.AddWithValue("@Link_Selecao", o.Link_Selecao);
                    cm.Parameters.AddWithValue("@Link_Tabela", o.Link_Tabela);
                    cm.Parameters.AddWithValue("@Forma_Pagamento", o.Forma_Pagamento);

                    cn.Open();
                    // The insert runs outside any transaction, so pairing it with valid from the
                    // caller leaves a gap in which another writer can add the same key.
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
