/*
 * Reads and writes sale (Saidas) and purchase-entry (Entradas) rows with their electronic invoice
 * data, and stamps the issued invoice number onto the related product-movement and receivables
 * rows. Every write method takes the caller's SqlTransaction and runs its command on that
 * transaction's connection, so the caller commits or rolls back several writes as one unit. Read
 * methods open their own short-lived connection from Dados.StringDeConexao and map each row by
 * column position through the private fill methods. A SELECT's column order and the indexes in its
 * fill method must therefore be changed together. Parameter arrays are built fresh for every
 * command by the private getParameters helpers.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using BLL;

namespace DAL
{
    /// <summary>
    /// Static-only helper with no fields, so each call depends only on its arguments and the
    /// database.
    /// </summary>
    public class NFe_SaidaDAL
    {
        #region Gerar Saida da Nota para Saida Advance

        private static SqlParameter[] getParametersADV(NFe_Saida o)
        {
            SqlParameter[] param = new SqlParameter[]{
                new SqlParameter("@Filial", o.Filial.Codigo),
                new SqlParameter("@Data", o.Data),
                new SqlParameter("@Sequencia", o.Sequencia),
                new SqlParameter("@Cod_Operacao", o.Operacao.Codigo),
                new SqlParameter("@Cliente", o.Fornecedor.Codigo),
                new SqlParameter("@Produtos", o.Total_Produtos),
                new SqlParameter("@Desconto_Produtos", o.Total_Desconto),
                new SqlParameter("@Frete_Tipo", o.Frete_Tipo),
                new SqlParameter("@Total", o.Total_Final),
                new SqlParameter("@Recebe_Dinheiro", o.Recebe_Dinheiro),
                new SqlParameter("@Recebe_Cheques", o.Recebe_Cheques),
                new SqlParameter("@Recebe_Parcelamento", o.Recebe_Parcelamento),
                new SqlParameter("@Recebe_Cartao_Credito", o.Recebe_Cartao_Credito),
                new SqlParameter("@Total_Carga_Tributaria", o.Valor_Aprox_Trib),
                new SqlParameter("@Nota_Obs8", o.Obs8),
                new SqlParameter("@Num_Volumes", o.Transportadora__Numeracao),
                new SqlParameter("@Transp_Placa", o.Transportadora__Placa),
                new SqlParameter("@Transp_Placa_UF", o.Transportadora__Placa_UF), 
                new SqlParameter("@Transp_Marca", o.Transportadora__Marca), 
                new SqlParameter("@Transp_Qtde", o.Transportadora__Qtde),
                new SqlParameter("@Transp_Especie", o.Transportadora__Especie), 
                new SqlParameter("@Transp_Peso_Liq", o.Transportadora__Peso_Liquido), 
                new SqlParameter("@Transp_Peso_Bruto", o.Transportadora__Peso_Bruto),
                new SqlParameter("@Frete_Soma", o.Frete_Soma),
                new SqlParameter("@Transportadora", o.Transportadora.Codigo),
                new SqlParameter("@Nota_Obs1", o.Obs1),
                new SqlParameter("@Nota_Obs2", o.Obs2),
                new SqlParameter("@Nota_Obs3", o.Obs3),
                new SqlParameter("@Nota_Obs4", o.Obs4),
                new SqlParameter("@Nota_Obs5", o.Obs5),
                new SqlParameter("@Nota_Obs6", o.Obs6),
                new SqlParameter("@Nota_Obs7", o.Obs7)};
            return param;
        }

        /// <summary>
        /// Inserts one Saidas row from o inside the caller's transaction. Nothing is committed
        /// here, so the row persists only if the caller commits tran. The catch rethrows with
        /// throw;, which keeps the original exception and stack trace and leaves rollback to the
        /// caller.
        /// </summary>
        public static void setSaidaADV(NFe_Saida o, SqlTransaction tran)
        {
            try
            {
                // The column list and the VALUES list pair up by position. Adding a column means
                // adding it at the same position in both lists and adding a matching parameter in
                // getParametersADV.
                string sqlinsert = @"INSERT INTO Saidas (Filial, Data, Sequencia, Cod_Operacao,
                    Cliente, Produtos, Desconto_Produtos, Frete_Tipo, Total, Recebe_Dinheiro, 
                    Recebe_Cheques, Recebe_Parcelamento, Recebe_Cartao_Credito, 
                    Total_Carga_Tributaria, Nota_Obs8, Num_Volumes,
                    Transp_Placa, Transp_Placa_UF, Transp_Marca, Transp_Qtde, Transp_Especie,
                    Transp_Peso_Liq, Transp_Peso_Bruto, Frete_Soma, Transportadora,
                    Nota_Obs1, Nota_Obs2, Nota_Obs3, Nota_Obs4, Nota_Obs5, Nota_Obs6, Nota_Obs7) VALUES (
                    @Filial, @Data, @Sequencia, @Cod_Operacao,
                    @Cliente, @Produtos, @Desconto_Produtos, @Frete_Tipo, @Total, @Recebe_Dinheiro, 
                    @Recebe_Cheques, @Recebe_Parcelamento, @Recebe_Cartao_Credito,
                    @Total_Carga_Tributaria, @Nota_Obs8, @Num_Volumes,
                    @Transp_Placa, @Transp_Placa_UF, @Transp_Marca, @Transp_Qtde, @Transp_Especie,
                    @Transp_Peso_Liq, @Transp_Peso_Bruto, @Frete_Soma, @Transportadora,
                    @Nota_Obs1, @Nota_Obs2, @Nota_Obs3, @Nota_Obs4, @Nota_Obs5, @Nota_Obs6, @Nota_Obs7)";

                // Passing tran as both the connection source and the command's transaction is
                // required, because SqlClient rejects a command on a connection with a pending
                // local transaction unless that transaction is assigned to it.
                SqlCommand cmdinsert = new SqlCommand(sqlinsert, tran.Connection, tran);
                cmdinsert.Parameters.AddRange(getParametersADV(o));
                cmdinsert.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }
 
        public static void upSaidaADV(NFe_Saida o, SqlTransaction tran)
        {
            try
            {
                // Filial and Sequencia are not in the SET list, so this method cannot change the
                // key of an existing sale.
                string sqlinsert = @"UPDATE Saidas SET Data = @Data, Cod_Operacao = @Cod_Operacao,
                    Cliente = @Cliente, Produtos = @Produtos, 
                    Desconto_Produtos = @Desconto_Produtos, Frete_Tipo = @Frete_Tipo, Total = @Total, 
                    Recebe_Dinheiro = @Recebe_Dinheiro, Recebe_Cheques = @Recebe_Cheques, 
                    Recebe_Parcelamento = @Recebe_Parcelamento, 
                    Recebe_Cartao_Credito = @Recebe_Cartao_Credito, 
                    Total_Carga_Tributaria = @Total_Carga_Tributaria,
                    Nota_Obs8 = @Nota_Obs8, Num_Volumes = @Num_Volumes,
                    Transp_Placa = @Transp_Placa, Transp_Placa_UF = @Transp_Placa_UF, 
                    Transp_Marca = @Transp_Marca, Transp_Qtde = @Transp_Qtde, 
                    Transp_Especie = @Transp_Especie,
                    Transp_Peso_Liq = @Transp_Peso_Liq, Transp_Peso_Bruto = @Transp_Peso_Bruto, 
                    Frete_Soma = @Frete_Soma, Transportadora = @Transportadora,
                    Nota_Obs1 = @Nota_Obs1, Nota_Obs2 = @Nota_Obs2, Nota_Obs3 = @Nota_Obs3, 
                    Nota_Obs4 = @Nota_Obs4, Nota_Obs5 = @Nota_Obs5, Nota_Obs6 = @Nota_Obs6, 
                    Nota_Obs7 = @Nota_Obs7 WHERE 
                    (Filial = @Filial) AND (Sequencia = @Sequencia)";

                SqlCommand cmdinsert = new SqlCommand(sqlinsert, tran.Connection, tran);
                cmdinsert.Parameters.AddRange(getParametersADV(o));
                cmdinsert.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        } 

        #endregion

        private static SqlParameter[] getParameters(NFe_Saida o)
        {
            SqlParameter[] param = new SqlParameter[]{
                new SqlParameter("@Filial", o.Filial.Codigo),
                new SqlParameter("@Sequencia", o.Sequencia),
                new SqlParameter("@Nota_Impressa", o.NFe_Num),
                new SqlParameter("@NFe", o.NFe),
                new SqlParameter("@NFCe", o.NFCe),
                new SqlParameter("@NFCe_Numero", o.NFCe_Numero),
                new SqlParameter("@NFCe_Data_Nota", o.NFCe_Data_Nota)};
            return param;
        }

        /// <summary>
        /// Four-parameter subset of getParameters, used by upEntrada, which writes only the printed
        /// number and the NFe key to Entradas.
        /// </summary>
        private static SqlParameter[] getParametersEntrada(NFe_Saida o)
        {
            SqlParameter[] param = new SqlParameter[]{
                new SqlParameter("@Filial", o.Filial.Codigo),
                new SqlParameter("@Sequencia", o.Sequencia),
                new SqlParameter("@Nota_Impressa", o.NFe_Num),
                new SqlParameter("@NFe", o.NFe)};
            return param;
        }

        /// <summary>
        /// Writes the invoice number, the NFe key, and the NFCe key, number and date back to the
        /// sale identified by branch and sequence, within the caller's transaction. All five
        /// columns are overwritten, so o must carry the current NFCe values even when only the NFe
        /// fields are meant to change, or they are replaced.
        /// </summary>
        public static void upSaida(NFe_Saida o, SqlTransaction tran)
        {
            try
            {
                string sqlinsert = @"UPDATE Saidas SET Nota_Impressa = @Nota_Impressa, 
                    NFe = @NFe, NFCe = @NFCe, NFCe_Numero = @NFCe_Numero, 
                    NFCe_Data_Nota = @NFCe_Data_Nota
                    WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                SqlCommand cmdinsert = new SqlCommand(sqlinsert, tran.Connection, tran);
                cmdinsert.Parameters.AddRange(getParameters(o));
                cmdinsert.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Replaces an NFCe key with a new one on every Saidas row that holds the old key, across
        /// all branches since there is no Filial filter. Zero matches update nothing, and the
        /// caller's transaction decides whether the change is kept.
        /// </summary>
        public static void upChaveAcessoNFCe(string chaveAntiga, string chaveNova, SqlTransaction tran)
        {
            try
            {
                string sqlinsert = @"UPDATE Saidas SET NFCe = @NFCeNova
                    WHERE (NFCe = @NFCeAntiga)";
                SqlCommand cmdinsert = new SqlCommand(sqlinsert, tran.Connection, tran);
                cmdinsert.Parameters.AddWithValue("@NFCeNova", chaveNova);
                cmdinsert.Parameters.AddWithValue("@NFCeAntiga", chaveAntiga);
                cmdinsert.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Entradas counterpart of upSaida: stores the printed number and the NFe key on the entry
        /// row that matches branch and sequence.
        /// </summary>
        public static void upEntrada(NFe_Saida o, SqlTransaction tran)
        {
            try
            {
                string sqlinsert = @"UPDATE Entradas SET Nota_Impressa = @Nota_Impressa, 
                    NFe = @NFe 
                    WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                SqlCommand cmdinsert = new SqlCommand(sqlinsert, tran.Connection, tran);
                cmdinsert.Parameters.AddRange(getParametersEntrada(o));
                cmdinsert.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stamps the number from o.getNum_NFe onto every product-movement row of this branch and
        /// sequence, so all item lines of one sale get the same Nota. Running it in the same
        /// transaction as upSaida keeps the sale and its movements consistent if that transaction
        /// is rolled back.
        /// </summary>
        public static void upMov_Produtos(NFe_Saida o, SqlTransaction tran)
        {
            try
            {
                string sqlinsert = @"UPDATE Mov_Produtos SET Nota = @Nota
                    WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                SqlCommand cmdinsert = new SqlCommand(sqlinsert, tran.Connection, tran);
                cmdinsert.Parameters.AddWithValue("@Nota", o.getNum_NFe);
                cmdinsert.Parameters.AddWithValue("@Filial", o.Filial.Codigo);
                cmdinsert.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                cmdinsert.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies the invoice number to every receivables installment of the sale, replacing the
        /// part of Fatura before its last slash and keeping each installment's suffix.
        /// </summary>
        public static void upContas_Receber(NFe_Saida o, SqlTransaction tran)
        {
            try
            {
                // Fatura is rebuilt as the new number, a slash, and whatever followed the last
                // slash of the old value. REVERSE flips the text, CHARINDEX finds the first slash
                // in the reversed text, and SUBSTRING from 0 keeps the characters before it.
                // Example: with Fatura '123/2' and @Nota 4567, the reversed text is '2/321',
                // CHARINDEX gives 2, SUBSTRING(...,0,2) yields '2', and Fatura becomes '4567/2'. A
                // Fatura with no slash gives CHARINDEX 0 and an empty suffix, so the result is
                // '4567/'.
                string sqlinsert = @"UPDATE Contas_Receber SET Nota = @Nota,
                    Fatura =  CAST(@Nota AS Varchar(20)) + '/' + 
                    CAST(REVERSE(SUBSTRING(REVERSE(Fatura), 0, CHARINDEX('/', REVERSE(Fatura)))) 
                    AS Varchar(20))
                    WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";

                SqlCommand cmdinsert = new SqlCommand(sqlinsert, tran.Connection, tran);
                cmdinsert.Parameters.AddWithValue("@Nota", o.getNum_NFe);
                cmdinsert.Parameters.AddWithValue("@Filial", o.Filial.Codigo);
                cmdinsert.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                cmdinsert.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps one row of getSaidaNFe's SELECT to an NFe_Saida purely by column ordinal, so the
        /// SELECT list order there is the contract for every index here. Every column read through
        /// a Parse call must be non-null: DBNull converts to an empty string, which Parse rejects
        /// with FormatException. Index 37 (Transp_Pago_Por) is selected but never read.
        /// </summary>
        private static NFe_Saida fillSaida(SqlDataReader dr)
        {
            NFe_Saida o = new NFe_Saida();
            // The branch object loaded from the code supplies the Cod_CRT fallback used below when
            // the row has no CRT of its own.
            o.Filial = NFe_Filial.get(short.Parse(dr[0].ToString()));
            o.Sequencia = int.Parse(dr[1].ToString());
            // Operacao is not replaced; only its Codigo is set, so the object must already exist
            // on a new NFe_Saida.
            o.Operacao.Codigo = int.Parse(dr[2].ToString());
            o.Data = DateTime.Parse(dr[3].ToString());
            o.Fornecedor = BLL.Fornecedor.getFornecedor(dr[4].ToString());
            o.Total_Produtos = decimal.Parse(dr[5].ToString());
            o.Total_Desconto = decimal.Parse(dr[6].ToString());
            o.Total_Final = decimal.Parse(dr[7].ToString());
            o.Base_ICMS = decimal.Parse(dr[8].ToString());
            o.Valor_ICMS = decimal.Parse(dr[9].ToString());
            o.Base_ICMS_ST = decimal.Parse(dr[10].ToString());
            o.Valor_ICMS_ST = decimal.Parse(dr[11].ToString());
            o.Valor_PIS = decimal.Parse(dr[12].ToString());
            o.Valor_COFINS = decimal.Parse(dr[13].ToString());
            o.Valor_Aprox_Trib = decimal.Parse(dr[14].ToString());
            // A stored single space becomes "0". This value is provisional, because the Frete_Soma
            // check further down overwrites it unless it is "9".
            o.Frete_Tipo = dr[15].ToString().Equals(" ") ? "0" : dr[15].ToString();
            // A null invoice number becomes 0 instead of reaching int.Parse.
            o.NFe_Num = (dr[16] == null || dr[16] == DBNull.Value) ? 0 : int.Parse(dr[16].ToString());
            o.NFe = dr[17].ToString();
            // An empty CRT (DBNull also gives empty text) falls back to the branch's code, and so
            // does a numeric 0. For example, '0' uses Filial.Cod_CRT while '3' is kept as '3'.
            // Non-empty text that is not a number throws in int.Parse.
            if (string.IsNullOrEmpty(dr[18].ToString()))
                o.Cod_CRT = o.Filial.Cod_CRT;
            else
            {
                if (int.Parse(dr[18].ToString()) == 0)
                    o.Cod_CRT = o.Filial.Cod_CRT;
                else
                    o.Cod_CRT = dr[18].ToString();
            }
            o.Valor_Frete = decimal.Parse(dr[19].ToString());
            o.Obs1 = dr[20].ToString();
            o.Obs2 = dr[21].ToString();
            o.Obs3 = dr[22].ToString();
            o.Obs4 = dr[23].ToString();
            o.Obs5 = dr[24].ToString();
            o.Obs6 = dr[25].ToString();
            o.Obs7 = dr[26].ToString();
            o.Obs8 = dr[27].ToString();
            o.Transportadora__ANTT = dr[28].ToString();
            o.Transportadora__Numeracao = dr[29].ToString();
            o.Transportadora__Placa = dr[30].ToString();
            o.Transportadora__Placa_UF = dr[31].ToString();
            o.Transportadora__Marca = dr[32].ToString();
            o.Transportadora__Qtde = dr[33].ToString();
            o.Transportadora__Especie = dr[34].ToString();
            o.Transportadora__Peso_Liquido = dr[35].ToString();
            o.Transportadora__Peso_Bruto = dr[36].ToString();
            // Index 38 is the carrier code. Only the exact text "0" skips the lookup, and in that
            // case Transportadora keeps whatever value the new object already holds.
            String codtransp = dr[38].ToString();
            if (!codtransp.ToString().Equals("0"))
                o.Transportadora = BLL.Fornecedor.getFornecedor(codtransp.ToString());
            o.NFCe = dr[39].ToString();
            // NFCe_Numero must be non-null here; only index 16 has a null-to-0 guard.
            o.NFCe_Numero = int.Parse(dr[40].ToString());
            o.Recebe_Dinheiro = decimal.Parse(dr[41].ToString());
            o.Recebe_Credito_Cliente = decimal.Parse(dr[42].ToString());
            o.Recebe_Cheques = decimal.Parse(dr[43].ToString());
            o.Recebe_Cheques_Pre = decimal.Parse(dr[44].ToString());
            o.Recebe_Parcelamento = decimal.Parse(dr[45].ToString());
            o.Recebe_Cartao_Debito = decimal.Parse(dr[46].ToString());
            o.Recebe_Cartao_Credito = decimal.Parse(dr[47].ToString());
            o.Recebe_Troco = decimal.Parse(dr[48].ToString());
            Object nfcedt = dr[49];
            // NFCe_Data_Nota is assigned only when the column is not null; otherwise it keeps the
            // value the new object started with.
            if(dr[49] != DBNull.Value)
                o.NFCe_Data_Nota = DateTime.Parse(nfcedt.ToString());
            // bool.Parse accepts the "True"/"False" text that a bit value converts to, in any
            // case. A null here throws.
            o.Frete_Soma = bool.Parse(dr[50].ToString());

            // Final freight type: a "9" read from the row is kept as is, and anything else becomes
            // "1" when Frete_Soma is true or "0" when it is false. For example, a stored "2" with
            // Frete_Soma false ends as "0", and a stored blank with Frete_Soma true goes " " to
            // "0" to "1".
            if (!o.Frete_Tipo.Equals("9"))
            {
                if (o.Frete_Soma)
                    o.Frete_Tipo = "1";
                else
                    o.Frete_Tipo = "0";
            }

            o.Cupom_Fiscal = int.Parse(dr[51].ToString());
            o.Total_IPI = decimal.Parse(dr[52].ToString());
            o.Despesa_Acessoriais = decimal.Parse(dr[53].ToString());

            // Trocas (index 54) may be null. A positive value is added to the
            // Recebe_Credito_Cliente read at index 42, so the returned credit includes it. For
            // example, credit 50 and Trocas 20 give 70, while zero or negative Trocas leave 50
            // unchanged.
            Object obj = dr[54];
            if (obj != null && obj != DBNull.Value)
            {
                decimal trocas = decimal.Parse(obj.ToString());
                if (trocas > 0)
                    o.Recebe_Credito_Cliente += trocas; 
            }

            return o;
        }

        /// <summary>
        /// Maps a row of getEntradaNFe's SELECT using the same ordinals as fillSaida for indexes 0
        /// to 38, even though several Entradas columns differ. Index 4 is Fornecedor, index 14
        /// (Perc_Retencao_Servicos_IR) lands in Valor_Aprox_Trib, index 18 (NSU) goes through the
        /// CRT fallback, and index 19 (Frete_Valor) goes into Valor_Frete. Indexes 15 and 37 are
        /// selected but not read. Reordering getEntradaNFe's SELECT requires matching changes here.
        /// </summary>
        private static NFe_Saida fillEntrada(SqlDataReader dr)
        {
            NFe_Saida o = new NFe_Saida();
            o.Filial = NFe_Filial.get(short.Parse(dr[0].ToString()));
            o.Sequencia = int.Parse(dr[1].ToString());
            o.Operacao.Codigo = int.Parse(dr[2].ToString());
            o.Data = DateTime.Parse(dr[3].ToString());
            o.Fornecedor = BLL.Fornecedor.getFornecedor(dr[4].ToString());
            o.Total_Produtos = decimal.Parse(dr[5].ToString());
            o.Total_Desconto = decimal.Parse(dr[6].ToString());
            o.Total_Final = decimal.Parse(dr[7].ToString());
            o.Base_ICMS = decimal.Parse(dr[8].ToString());
            o.Valor_ICMS = decimal.Parse(dr[9].ToString());
            o.Base_ICMS_ST = decimal.Parse(dr[10].ToString());
            o.Valor_ICMS_ST = decimal.Parse(dr[11].ToString());
            o.Valor_PIS = decimal.Parse(dr[12].ToString());
            o.Valor_COFINS = decimal.Parse(dr[13].ToString());
            o.Valor_Aprox_Trib = decimal.Parse(dr[14].ToString());
            // Entries always get freight type "9". The Transp_Pago_Por value at index 15 is
            // ignored, and no Frete_Soma override applies.
            o.Frete_Tipo = "9";
            o.NFe_Num = (dr[16] == null || dr[16] == DBNull.Value) ? 0 : int.Parse(dr[16].ToString());
            o.NFe = dr[17].ToString();
            // Same fallback as fillSaida, applied to the NSU column: empty or 0 uses the branch's
            // Cod_CRT, and any other number is kept as text.
            if (string.IsNullOrEmpty(dr[18].ToString()))
                o.Cod_CRT = o.Filial.Cod_CRT;
            else
            {
                if (int.Parse(dr[18].ToString()) == 0)
                    o.Cod_CRT = o.Filial.Cod_CRT;
                else
                    o.Cod_CRT = dr[18].ToString();
            }
            o.Valor_Frete = decimal.Parse(dr[19].ToString());
            o.Obs1 = dr[20].ToString();
            o.Obs2 = dr[21].ToString();
            o.Obs3 = dr[22].ToString();
            o.Obs4 = dr[23].ToString();
            o.Obs5 = dr[24].ToString();
            o.Obs6 = dr[25].ToString();
            o.Obs7 = dr[26].ToString();
            o.Obs8 = dr[27].ToString();
            o.Transportadora__ANTT = dr[28].ToString();
            o.Transportadora__Numeracao = dr[29].ToString();
            o.Transportadora__Placa = dr[30].ToString();
            o.Transportadora__Placa_UF = dr[31].ToString();
            o.Transportadora__Marca = dr[32].ToString();
            o.Transportadora__Qtde = dr[33].ToString();
            o.Transportadora__Especie = dr[34].ToString();
            o.Transportadora__Peso_Liquido = dr[35].ToString();
            o.Transportadora__Peso_Bruto = dr[36].ToString();
            String codtransp = dr[38].ToString();
            if (!codtransp.ToString().Equals("0"))
                o.Transportadora = BLL.Fornecedor.getFornecedor(codtransp.ToString());
            // Indexes 39 and 40 differ from fillSaida: NFe_Digitada is stored as the referenced
            // NFe key and Despesas_Ace_Valor as accessory expenses.
            o.ChaveNFe_Referenciada = dr[39].ToString();
            o.Despesa_Acessoriais = decimal.Parse(dr[40].ToString());
            return o;
        }

        /// <summary>
        /// Loads one sale by branch and sequence on its own connection, outside any transaction.
        /// When no row matches, the fresh NFe_Saida created below is returned instead of null, so a
        /// caller detects not-found from its fields. If several rows matched, each one overwrites
        /// the previous result and the last in Data, Sequencia order is returned.
        /// </summary>
        public static NFe_Saida getSaidaNFe(short filial, int seq)
        {
            NFe_Saida o = new NFe_Saida();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT Filial, Sequencia, Cod_Operacao, Data, Cliente,
                        Produtos, Desconto_Produtos, Total, Base_ICMS, Valor_ICMS, 
                        Base_ICMS_Subs, Valor_ICMS_Subs, Valor_PIS, Valor_Cofins,
                        Total_Carga_Tributaria, Frete_Tipo, Nota_Impressa, NFe, Cod_CRT,
                        Frete, Nota_Obs1, Nota_Obs2, Nota_Obs3, 
                        Nota_Obs4, Nota_Obs5, Nota_Obs6, Nota_Obs7, Nota_Obs8, ANTT, Num_Volumes,
                        Transp_Placa, Transp_Placa_UF, Transp_Marca, Transp_Qtde, Transp_Especie,
                        Transp_Peso_Liq, Transp_Peso_Bruto, Transp_Pago_Por, Transportadora, 
                        NFCe, NFCe_Numero, Recebe_Dinheiro, Recebe_Credito_Cliente, 
                        Recebe_Cheques, Recebe_Cheques_Pre, Recebe_Parcelamento, 
                        Recebe_Cartao_Debito, Recebe_Cartao_Credito, Recebe_Troco, NFCe_Data_Nota,
                        Frete_Soma, Cupom_Fiscal, Valor_IPI, Despesa_Acessoria , Trocas
                        FROM Saidas
                        WHERE (Sequencia = @Sequencia) AND (Filial = @Filial) 
                        ORDER BY Data, Sequencia";
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", seq);

                    cn.Open();
                    // CloseConnection ties the connection to the reader. The finally block and the
                    // using statement also close it, so the connection is released on both success
                    // and error.
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        o = fillSaida(dr);
                    }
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
            return o;
        }

        /// <summary>
        /// Same lookup as getSaidaNFe, run against Entradas and filled through fillEntrada. It
        /// returns an empty NFe_Saida when nothing matches, and the last row read when several do.
        /// </summary>
        public static NFe_Saida getEntradaNFe(short filial, int seq)
        {
            NFe_Saida o = new NFe_Saida();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT Filial, Sequencia, Cod_Operacao, Data, Fornecedor,
                        Produtos, Desconto, Total, Base_ICMS, Valor_ICMS, 
                        Base_ICMS_Subs, Valor_ICMS_Subs, Valor_PIS, Valor_Cofins,
                        Perc_Retencao_Servicos_IR, Transp_Pago_Por, Nota_Impressa, NFe, NSU,
                        Frete_Valor, Nota_Obs1, Nota_Obs2, Nota_Obs3, 
                        Nota_Obs4, Nota_Obs5, Nota_Obs6, Nota_Obs7, Nota_Obs8, Antt, Num_Volumes,
                        Transp_Placa, Transp_Placa_UF, Transp_Marca, Transp_Qtde, Transp_Especie,
                        Transp_Peso_Liq, Transp_Peso_Bruto, Transp_Pago_Por, Transportadora,
                        NFe_Digitada, Despesas_Ace_Valor   
                        FROM Entradas
                        WHERE (Sequencia = @Sequencia) AND (Filial = @Filial) 
                        ORDER BY Data, Sequencia";
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", seq);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        o = fillEntrada(dr);
                    }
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
            return o;
        }


        /// <summary>
        /// Builds a list entry from the five-column row shape shared by listSaidaNFe,
        /// listSaidaComNFe, listEntradaNFe and listEntradaComNFe: date, sequence, party code, total
        /// and NFe key. The party code goes into Fornecedor whether it came from Cliente or
        /// Fornecedor, and all other fields keep their initial values.
        /// </summary>
        private static NFe_Saida fillListNFe(SqlDataReader dr)
        {
            NFe_Saida o = new NFe_Saida();
            o.Data = DateTime.Parse(dr[0].ToString());
            o.Sequencia = int.Parse(dr[1].ToString());
            o.Fornecedor = BLL.Fornecedor.getFornecedor(dr[2].ToString());
            o.Total_Final = decimal.Parse(dr[3].ToString());
            o.NFe = dr[4].ToString();
            return o;
        }

        /// <summary>
        /// Same as fillListNFe, but the fifth column is the NFCe key; used by listSaidaNFCe and
        /// listSaidaComNFCe.
        /// </summary>
        private static NFe_Saida fillListNFCe(SqlDataReader dr)
        {
            NFe_Saida o = new NFe_Saida();
            o.Data = DateTime.Parse(dr[0].ToString());
            o.Sequencia = int.Parse(dr[1].ToString());
            o.Fornecedor = BLL.Fornecedor.getFornecedor(dr[2].ToString());
            o.Total_Final = decimal.Parse(dr[3].ToString());
            o.NFCe = dr[4].ToString();
            return o;
        }

        /// <summary>
        /// Lists sales of one branch dated from datain to datafn inclusive (SQL BETWEEN), newest
        /// first. It excludes rows whose stock or financial side is undone and rows with
        /// Tipo_Operacao 'ORC'.
        /// </summary>
        public static List<NFe_Saida> listSaidaNFe(
            DateTime datain, DateTime datafn, short filial, string filtro)
        {
            List<NFe_Saida> lista = new List<NFe_Saida>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT Data, Sequencia, Cliente, Total, NFe
                        FROM Saidas
                        WHERE (Data BETWEEN @DataIN AND @DataFN) AND (Filial = @Filial) 
                        AND (Desfeita_Estoque = @Desfeita) AND (Desfeita_Financ = @Desfeita) AND 
                        (Tipo_Operacao <> @Tipo) 
                        [filtro]
                        ORDER BY Data DESC, Sequencia DESC";
                    // filtro is spliced into the SQL text verbatim where [filtro] stands, after
                    // the fixed conditions and before ORDER BY, so it must be empty or begin with
                    // a connective such as AND. A null filtro removes the token, since
                    // string.Replace treats a null replacement as empty. Unlike the dates and
                    // branch, filtro is not sent as a parameter.
                    sql = sql.Replace("[filtro]", filtro);
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    // The single @Desfeita value false serves both flags, so a row is listed only
                    // when neither Desfeita_Estoque nor Desfeita_Financ is set.
                    cmd.Parameters.AddWithValue("@Desfeita", false);
                    cmd.Parameters.AddWithValue("@Tipo", "ORC");
                    cmd.Parameters.AddWithValue("@Filial", filial);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        lista.Add(fillListNFe(dr));
                    }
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
            return lista;
        }


        /// <summary>
        /// NFCe twin of listSaidaNFe, with identical filters, ordering and filtro splicing,
        /// returning the NFCe key instead of the NFe key.
        /// </summary>
        public static List<NFe_Saida> listSaidaNFCe(
            DateTime datain, DateTime datafn, short filial, string filtro)
        {
            List<NFe_Saida> lista = new List<NFe_Saida>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT Data, Sequencia, Cliente, Total, NFCe
                        FROM Saidas
                        WHERE (Data BETWEEN @DataIN AND @DataFN) AND (Filial = @Filial) 
                        AND (Desfeita_Estoque = @Desfeita) AND (Desfeita_Financ = @Desfeita) AND
                        (Tipo_Operacao <> @Tipo) 
                        [filtro]
                        ORDER BY Data DESC, Sequencia DESC";
                    sql = sql.Replace("[filtro]", filtro);
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Desfeita", false);
                    cmd.Parameters.AddWithValue("@Tipo", "ORC");
                    cmd.Parameters.AddWithValue("@Filial", filial);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        lista.Add(fillListNFCe(dr));
                    }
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
            return lista;
        }

        /// <summary>
        /// Lists sales whose NFe key also appears in NFe_Saidas, filtered and ordered by that
        /// table's Data_Recebimento rather than the sale date; fillListNFe stores Data_Recebimento
        /// into Data. The inner join drops sales with no matching NFe_Saidas row, and a sale that
        /// matches several rows appears once per row. The undone and 'ORC' filters of listSaidaNFe
        /// are not applied here.
        /// </summary>
        public static List<NFe_Saida> listSaidaComNFe(
            DateTime datain, DateTime datafn, short filial, string filtro)
        {
            List<NFe_Saida> lista = new List<NFe_Saida>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT NFe_Saidas.Data_Recebimento, Saidas.Sequencia, Saidas.Cliente, 
                        Saidas.Total, Saidas.NFe FROM Saidas INNER JOIN
                        NFe_Saidas ON Saidas.NFe = NFe_Saidas.NFe
                        WHERE (Saidas.Filial = @Filial) AND (Saidas.NFe <> @NFE) AND 
                        (NFe_Saidas.Data_Recebimento BETWEEN @DataIN AND @DataFN)
                        [filtro]
                        ORDER BY NFe_Saidas.Data_Recebimento DESC, Saidas.Sequencia DESC";
                    sql = sql.Replace("[filtro]", filtro);
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    // The empty string compared with <> keeps sales with a blank NFe key out of
                    // the result. Both Saidas and NFe_Saidas are in scope for filtro, so its
                    // columns should be qualified with a table name.
                    cmd.Parameters.AddWithValue("@NFe", string.Empty);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        lista.Add(fillListNFe(dr));
                    }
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
            return lista;
        }

        /// <summary>
        /// NFCe version of listSaidaComNFe: it joins NFCe_Saidas on the NFCe key and dates each
        /// entry by that table's Data_Recebimento.
        /// </summary>
        public static List<NFe_Saida> listSaidaComNFCe(
            DateTime datain, DateTime datafn, short filial, string filtro)
        {
            List<NFe_Saida> lista = new List<NFe_Saida>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT NFCe_Saidas.Data_Recebimento, Saidas.Sequencia, 
                        Saidas.Cliente, Saidas.Total, Saidas.NFCe FROM Saidas INNER JOIN
                        NFCe_Saidas ON Saidas.NFCe = NFCe_Saidas.NFCe
                        WHERE (Saidas.Filial = @Filial) AND (Saidas.NFCe <> @NFE) AND 
                        (NFCe_Saidas.Data_Recebimento BETWEEN @DataIN AND @DataFN)
                        [filtro]
                        ORDER BY NFCe_Saidas.Data_Recebimento DESC, Saidas.Sequencia DESC";
                    sql = sql.Replace("[filtro]", filtro);
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@NFe", string.Empty);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        lista.Add(fillListNFCe(dr));
                    }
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
            return lista;
        }

        /// <summary>
        /// Returns the distinct Data_Recebimento values of the branch's NFCe-linked sales in the
        /// range, oldest first. Each value is wrapped in an otherwise empty NFe_Saida with only
        /// Data set. DISTINCT compares full stored values, so two times on the same day give two
        /// entries if the column holds a time part.
        /// </summary>
        public static List<NFe_Saida> listDatasComNFCe(DateTime datain, DateTime datafn, short filial)
        {
            List<NFe_Saida> lista = new List<NFe_Saida>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT DISTINCT NFCe_Saidas.Data_Recebimento
                        FROM Saidas INNER JOIN
                        NFCe_Saidas ON Saidas.NFCe = NFCe_Saidas.NFCe
                        WHERE (Saidas.Filial = @Filial) AND (Saidas.NFCe <> @NFE) AND (NFCe_Saidas.Data_Recebimento BETWEEN @DataIN AND @DataFN)
                        ORDER BY NFCe_Saidas.Data_Recebimento";
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@NFe", string.Empty);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        NFe_Saida o = new NFe_Saida();
                        o.Data = DateTime.Parse(dr[0].ToString());
                        lista.Add(o);
                    }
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
            return lista;
        }

        /// <summary>
        /// Lists entries of the branch in the date range, newest first, excluding undone ones.
        /// There is no operation-type filter as in listSaidaNFe. The supplier code is read into
        /// Fornecedor through fillListNFe, and filtro is spliced in as text the same way.
        /// </summary>
        public static List<NFe_Saida> listEntradaNFe(
            DateTime datain, DateTime datafn, short filial, string filtro)
        {
            List<NFe_Saida> lista = new List<NFe_Saida>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT Data, Sequencia, Fornecedor, Total, NFe
                        FROM Entradas
                        WHERE (Data BETWEEN @DataIN AND @DataFN) AND (Filial = @Filial) 
                        AND (Desfeita_Estoque = @Desfeita) AND (Desfeita_Financ = @Desfeita) 
                        [filtro]
                        ORDER BY Data DESC, Sequencia DESC";
                    sql = sql.Replace("[filtro]", filtro);
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Desfeita", false);
                    cmd.Parameters.AddWithValue("@Filial", filial);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        lista.Add(fillListNFe(dr));
                    }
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
            return lista;
        }

        /// <summary>
        /// Lists entries whose NFe key has a row in NFe_Entradas, filtered, dated and ordered by
        /// that table's Data_Recebimento. The empty-string parameter keeps blank keys out, and the
        /// inner join repeats an entry once per matching NFe_Entradas row.
        /// </summary>
        public static List<NFe_Saida> listEntradaComNFe(
            DateTime datain, DateTime datafn, short filial, string filtro)
        {
            List<NFe_Saida> lista = new List<NFe_Saida>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = @"SELECT NFe_Entradas.Data_Recebimento, Entradas.Sequencia, 
                        Entradas.Fornecedor, Entradas.Total, Entradas.NFe
                        FROM Entradas INNER JOIN NFe_Entradas ON Entradas.NFe = NFe_Entradas.NFe
                        WHERE (Entradas.Filial = @Filial) AND (Entradas.NFe <> @NFe) AND 
                        (NFe_Entradas.Data_Recebimento BETWEEN @DataIN AND @DataFN)
                        [filtro]
                        ORDER BY NFe_Entradas.Data_Recebimento DESC, Entradas.Sequencia DESC";
                    sql = sql.Replace("[filtro]", filtro);
                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@NFe", string.Empty);

                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        lista.Add(fillListNFe(dr));
                    }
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
            return lista;
        }

    }
}
