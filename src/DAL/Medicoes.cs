/*
 * Reads and writes statements in plugin_Medicoes and their items in plugin_Medicoes_Itens, and
 * builds unsaved candidate items from Emprestimo_Saida rows joined with Produtos. Every method is
 * static, opens its own SqlConnection from Dados.StringDeConexao, runs one parameterized command,
 * closes the connection in finally and rethrows any exception unchanged, so no state carries over
 * between calls. setMedicao returns the new statement ID, and setMedicaoItem, listMedicoesItens,
 * getTotalValor and the item deletes all find items through that value in MedicaoID. Values read
 * back are converted through ToString and Parse, so a NULL in a parsed numeric, date or boolean
 * column throws.
 */
using System;
using System.Collections.Generic;

using System.Data.SqlClient;

using BLL;

namespace DAL
{
    /// <summary>
    /// Holds no fields, so its methods can be called in any order without setup; each call depends
    /// only on its arguments and the database.
    /// </summary>
    public class Medicoes
    {
        #region setMedicao

        /// <summary>
        /// Insert
        /// </summary>
        public static int setMedicao(BLL.Medicoes m)
        {
            // Only a successful ExecuteScalar replaces this 0; any failure leaves through the
            // rethrow, so 0 is never returned for a failed insert.
            int ret = 0;

            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);
            
            try
            {
                SqlCommand cmd = conn.CreateCommand();

                // The trailing SELECT @@Identity runs in the same batch, so ExecuteScalar returns
                // the identity value generated by this insert rather than a row count.
                string sql = "INSERT INTO plugin_Medicoes (Cliente, DataIN, DataFN, DataCadastro, DataEmissao, NumNF, FormaPagamento, "
                           + "Vencimento, OutrasDespNome, OutrasDesp, Desconto, Obra, Observacoes) "
                           + "VALUES (@Cliente, @DataIN, @DataFN, @DataCadastro, @DataEmissao, @NumNF, @FormaPagamento, "
                           + "@Vencimento, @OutrasDespNome, @OutrasDesp, @Desconto, @Obra, @Observacoes) SELECT @@Identity";

                conn.Open();

                cmd.CommandText = sql;

                // AddWithValue infers each SQL type from the .NET type of the matching
                // BLL.Medicoes property, so those property types decide how each column value is
                // sent.
                cmd.Parameters.AddWithValue("@Cliente", m.Cliente);
                cmd.Parameters.AddWithValue("@DataIN", m.DataIN);
                cmd.Parameters.AddWithValue("@DataFN", m.DataFN);
                cmd.Parameters.AddWithValue("@DataCadastro", m.DataCadastro);
                cmd.Parameters.AddWithValue("@DataEmissao", m.DataEmissao);
                cmd.Parameters.AddWithValue("@NumNF", m.NumNF);
                cmd.Parameters.AddWithValue("@FormaPagamento", m.FormaPagamento);
                cmd.Parameters.AddWithValue("@Vencimento", m.Vencimento);
                cmd.Parameters.AddWithValue("@OutrasDespNome", m.OutrasDespNome);
                cmd.Parameters.AddWithValue("@OutrasDesp", m.OutrasDesp);
                cmd.Parameters.AddWithValue("@Desconto", m.Desconto);
                cmd.Parameters.AddWithValue("@Obra", m.Obra);
                cmd.Parameters.AddWithValue("@Observacoes", m.Observacoes);

                // The scalar comes back as a numeric object; ToString followed by Int32.Parse
                // turns it into the int ID, so a scalar of 57 returns 57.
                ret = Int32.Parse(cmd.ExecuteScalar().ToString());

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the connection is released before the
                // rethrown exception leaves the method.
                conn.Close();
            }
            return ret;
        }

        #endregion

        #region upMedicao
        /// <summary>
        /// Overwrites the billing fields of an existing statement; Cliente, DataIN, DataFN and
        /// DataCadastro are absent from the SET list and keep the values written by setMedicao. An
        /// ID with no row updates nothing and raises no error.
        /// </summary>
        public static void upMedicao(BLL.Medicoes m)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = conn.CreateCommand();

            string sql = "UPDATE plugin_Medicoes SET DataEmissao = @DataEmissao, NumNF = @NumNF, FormaPagamento = @FormaPagamento, "
                        + "Vencimento = @Vencimento, OutrasDespNome = @OutrasDespNome, OutrasDesp = @OutrasDesp, "
                        + "Desconto = @Desconto, Obra = @Obra, Observacoes = @Observacoes"
                        + " WHERE (ID = @ID)";

            try
            {
                conn.Open();

                cmd.CommandText = sql;

                cmd.Parameters.AddWithValue("@DataEmissao", m.DataEmissao);
                cmd.Parameters.AddWithValue("@NumNF", m.NumNF);
                cmd.Parameters.AddWithValue("@FormaPagamento", m.FormaPagamento);
                cmd.Parameters.AddWithValue("@Vencimento", m.Vencimento);
                cmd.Parameters.AddWithValue("@OutrasDespNome", m.OutrasDespNome);
                cmd.Parameters.AddWithValue("@OutrasDesp", m.OutrasDesp);
                cmd.Parameters.AddWithValue("@Desconto", m.Desconto);
                cmd.Parameters.AddWithValue("@Obra", m.Obra);
                cmd.Parameters.AddWithValue("@Observacoes", m.Observacoes);
                // @ID is the only filter, so m.ID must hold the value setMedicao returned for this
                // statement.
                cmd.Parameters.AddWithValue("@ID", m.ID);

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
        #endregion

        #region setMedicaoItem
        /// <summary>
        /// Inserts one item; m.MedicaoID must be the ID of an existing statement for
        /// listMedicoesItens, getTotalValor and the item deletes to find it, since all of them
        /// filter on MedicaoID.
        /// </summary>
        public static void setMedicaoItem(BLL.MedicoesItens m)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);

            try
            {                
                SqlCommand cmd = conn.CreateCommand();

                // Unlike setMedicao, no identity is read back, so the new item's ID is not
                // available from this call.
                string sql = "INSERT INTO plugin_Medicoes_Itens (MedicaoID, Item, Produto, Qtde, "
                           + "Unidade, Equipamento, Contrato, DataIN, DataFN, ValorUnit, ValorTotal, "
                           + "Pedido, TotalLocado) VALUES (@MedicaoID, @Item, @Produto, "
                           + "@Qtde, @Unidade, @Equipamento, @Contrato, @DataIN, @DataFN, @ValorUnit, "
                           + "@ValorTotal, @Pedido, @TotalLocado)";

                conn.Open();

                cmd.CommandText = sql;


                cmd.Parameters.AddWithValue("@MedicaoID", m.MedicaoID);
                cmd.Parameters.AddWithValue("@Item", m.Item);
                cmd.Parameters.AddWithValue("@Produto", m.Produto);
                cmd.Parameters.AddWithValue("@Qtde", m.Qtde);
                cmd.Parameters.AddWithValue("@Unidade", m.Unidade);
                cmd.Parameters.AddWithValue("@Equipamento", m.Equipamento);
                cmd.Parameters.AddWithValue("@Contrato", m.Contrato);
                cmd.Parameters.AddWithValue("@DataIN", m.DataIN);
                cmd.Parameters.AddWithValue("@DataFN", m.DataFN);
                cmd.Parameters.AddWithValue("@ValorUnit", m.ValorUnit);
                cmd.Parameters.AddWithValue("@ValorTotal", m.ValorTotal);
                cmd.Parameters.AddWithValue("@Pedido", m.Pedido);
                // TotalLocado is stored as given; delMedicaoItemQtMaior later removes items of the
                // statement whose value is greater than 1.
                cmd.Parameters.AddWithValue("@TotalLocado", m.TotalLocado);
               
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
        #endregion

        #region upMedicaoItem

        /// <summary>
        /// Changes price, total, order, quantity and unit of a single item found by its own ID.
        /// ValorTotal is written exactly as passed and not recomputed from valorunit and qtde, so
        /// the caller keeps the two consistent.
        /// </summary>
        public static void upMedicaoItem(int medicao, int id, decimal valorunit, decimal valortotal, string pedido, int qtde, string unidade)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = conn.CreateCommand();

            string sql = "UPDATE plugin_Medicoes_Itens SET ValorUnit = @ValorUnit, ValorTotal = @ValorTotal, Pedido = @Pedido, "
                        + "Qtde = @Qtde, Unidade = @Unidade"
                        + " WHERE (ID = @ID)";

            try
            {
                conn.Open();

                cmd.CommandText = sql;

                cmd.Parameters.AddWithValue("@ValorUnit", valorunit);
                cmd.Parameters.AddWithValue("@ValorTotal", valortotal);
                cmd.Parameters.AddWithValue("@Pedido", pedido);
                cmd.Parameters.AddWithValue("@Qtde", qtde);
                cmd.Parameters.AddWithValue("@Unidade", unidade);

                cmd.Parameters.AddWithValue("@ID", id);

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
        #endregion

        #region upMedicaoItem
        /// <summary>
        /// Relabels items inside one statement: every row of that MedicaoID whose Item equals
        /// itemantigo gets itemnovo, so itemantigo 4 and itemnovo 3 turn item 4 into item 3. If
        /// another row already holds itemnovo, both rows then share that number.
        /// </summary>
        public static void upMedicaoItem(int medicao, int itemnovo, int itemantigo)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = conn.CreateCommand();

            // Filtering on MedicaoID as well as Item leaves rows of other statements with the same
            // Item number untouched.
            string sql = "UPDATE plugin_Medicoes_Itens SET Item = @ItemNovo"
                        + " WHERE (Item = @Item) AND (MedicaoID = @MedicaoID)";

            try
            {
                conn.Open();

                cmd.CommandText = sql;

                cmd.Parameters.AddWithValue("@ItemNovo", itemnovo);
                cmd.Parameters.AddWithValue("@Item", itemantigo);
                cmd.Parameters.AddWithValue("@MedicaoID", medicao);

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
        #endregion

        #region get
        /// <summary>
        /// Get
        /// </summary>
        public static BLL.Medicoes get(int id)
        {
            // Starts as a default model; if no row has the ID, the loop never runs and this
            // default instance is returned, never null, so absence cannot be detected by a null
            // check.
            BLL.Medicoes m = new BLL.Medicoes();
            SqlDataReader dr = null;
            using (SqlConnection oConn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string select = "SELECT ID, Cliente, DataIN, DataFN, DataCadastro, DataEmissao, NumNF, FormaPagamento, "
                                  + "Vencimento, OutrasDespNome, OutrasDesp, Desconto, Obra, Observacoes "
                                  + "FROM plugin_Medicoes WHERE (ID = @ID)";

                    SqlCommand oCmd = new SqlCommand(select, oConn);
                    oCmd.Parameters.AddWithValue("@ID", id);
                    oConn.Open();
                    dr = oCmd.ExecuteReader();

                    // ID is the key, so at most one row is read; the body maps columns by ordinal
                    // in the order of the SELECT list.
                    while (dr.Read())
                    {
                        // A NULL column turns into an empty string through ToString, which makes
                        // Int32, long, DateTime or decimal Parse throw FormatException; the string
                        // fields such as FormaPagamento simply receive an empty string.
                        m.ID                 = Int32.Parse(dr[0].ToString());
                        m.Cliente            = long.Parse(dr[1].ToString());
                        // ToString and DateTime.Parse both use the current culture, so the date
                        // round-trips as long as the culture is the same for both calls.
                        m.DataIN             = DateTime.Parse(dr[2].ToString());
                        m.DataFN             = DateTime.Parse(dr[3].ToString());
                        m.DataCadastro       = DateTime.Parse(dr[4].ToString());
                        m.DataEmissao        = DateTime.Parse(dr[5].ToString());
                        m.NumNF              = Int32.Parse(dr[6].ToString());
                        m.FormaPagamento     = dr[7].ToString();
                        m.Vencimento         = DateTime.Parse(dr[8].ToString());
                        m.OutrasDespNome     = dr[9].ToString();
                        m.OutrasDesp         = decimal.Parse(dr[10].ToString());
                        m.Desconto           = decimal.Parse(dr[11].ToString());
                        m.Obra               = dr[12].ToString();
                        m.Observacoes        = dr[13].ToString();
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

            return m;
        }
        #endregion

        #region getTotalValor
        /// <summary>
        /// Sums the items of one statement; a statement with no items totals zero.
        /// </summary>
        public static decimal getTotalValor(int medicaoid)
        {
            decimal ret = 0;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // ISNULL turns the NULL that SUM yields for a statement without items into 0,
                    // which keeps decimal.Parse from failing; items of 100.00 and 250.50 return
                    // 350.50.
                    string sql = "SELECT ISNULL(SUM(ValorTotal), 0) FROM plugin_Medicoes_Itens WHERE (MedicaoID = @MedicaoID)";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@MedicaoID", medicaoid);
                    conn.Open();
                    ret = decimal.Parse(cmd.ExecuteScalar().ToString());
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

            return ret;
        }
        #endregion

        #region listMedicoes
        /// <summary>
        /// Lists one client's statements whose DataIN falls in the range, oldest first; only ID,
        /// DataIN and DataFN are filled and every other property keeps its default.
        /// </summary>
        public static List<BLL.Medicoes> listMedicoes(long cliente, DateTime datain, DateTime datafn)
        {
            List<BLL.Medicoes> lst = new List<BLL.Medicoes>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // BETWEEN includes both ends; since these are datetime values, a datafn with
                    // time 00:00 excludes statements whose DataIN is later that same day.
                    string sql = "SELECT ID, DataIN, DataFN FROM plugin_Medicoes WHERE (Cliente = @Cliente) AND (DataIN BETWEEN @DataIN AND @DataFN) ORDER BY DataIN";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Cliente", cliente);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);

                    conn.Open();
                    dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        BLL.Medicoes m = new BLL.Medicoes();
                        m.ID     = Int32.Parse(dr[0].ToString());
                        m.DataIN = DateTime.Parse(dr[1].ToString());
                        m.DataFN = DateTime.Parse(dr[2].ToString());
                        lst.Add(m);
                    }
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
            return lst;
        }


        /// <summary>
        /// Lists statements of every client whose DataCadastro falls in the range, ordered by
        /// DataCadastro; unlike the other overload it ignores DataIN for filtering and fills only
        /// ID, Cliente, DataIN, DataFN and DataCadastro.
        /// </summary>
        public static List<BLL.Medicoes> listMedicoes(DateTime datain, DateTime datafn)
        {
            List<BLL.Medicoes> lst = new List<BLL.Medicoes>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT ID, Cliente, DataIN, DataFN, DataCadastro FROM plugin_Medicoes WHERE (DataCadastro BETWEEN @DataIN AND @DataFN) ORDER BY DataCadastro";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);

                    conn.Open();
                    dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        BLL.Medicoes m = new BLL.Medicoes();
                        m.ID = Int32.Parse(dr[0].ToString());
                        m.Cliente = long.Parse(dr[1].ToString());
                        m.DataIN = DateTime.Parse(dr[2].ToString());
                        m.DataFN = DateTime.Parse(dr[3].ToString());
                        m.DataCadastro = DateTime.Parse(dr[4].ToString());
                        lst.Add(m);
                    }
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
            return lst;
        }
        #endregion

        #region listMedicoesDevolvidas
        /// <summary>
        /// Builds unsaved items from one client's Emprestimo_Saida rows that have a
        /// Data_Ultimo_Acerto and whose Data_Proximo_Acerto lies in the range, joined to Produtos
        /// for the product name. Item, Qtde, ValorTotal and MedicaoID stay at their defaults.
        /// </summary>
        public static List<BLL.MedicoesItens> listMedicoesDevolvidas(long cliente, DateTime datain, DateTime datafn)
        {
            List<BLL.MedicoesItens> lst = new List<BLL.MedicoesItens>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT Emprestimo_Saida.Sequencia, Emprestimo_Saida.Produto, Emprestimo_Saida.Preco_Unitario, Emprestimo_Saida.Data_Proximo_Acerto, "
                               + "Emprestimo_Saida.Data_Inicial, Produtos.Nome, Emprestimo_Saida.Devolucao "
                               + "FROM Emprestimo_Saida INNER JOIN Produtos ON Emprestimo_Saida.Produto = Produtos.Codigo "
                               + "WHERE (Emprestimo_Saida.Data_Proximo_Acerto BETWEEN @DataIN AND @DataFN) AND (Emprestimo_Saida.Cliente = @Cliente) AND (Emprestimo_Saida.Data_Ultimo_Acerto IS NOT NULL) "
                               + "ORDER BY Produtos.Nome, Emprestimo_Saida.Sequencia";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Cliente", cliente);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);

                    conn.Open();
                    dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        // Column 6 is Devolucao; a NULL there makes decimal.Parse throw.
                        decimal totalLocado = decimal.Parse(dr[6].ToString());

                        BLL.MedicoesItens m = new BLL.MedicoesItens();
                        m.Contrato                  = dr[0].ToString();
                        m.Produto                   = dr[1].ToString();
                        // A Devolucao of 0 or less counts as 1, so a zero does not zero the price.
                        // Preco_Unitario 50 with Devolucao 3 gives TotalLocado 3 and ValorUnit
                        // 150; with Devolucao 0 it gives TotalLocado 1 and ValorUnit 50.
                        m.TotalLocado               = totalLocado > 0 ? totalLocado : 1;
                        m.ValorUnit                 = (decimal.Parse(dr[2].ToString()) * m.TotalLocado);
                        // The item period runs from Data_Inicial (DataIN) to Data_Proximo_Acerto
                        // (DataFN), and Equipamento receives Produtos.Nome while Produto keeps the
                        // product code.
                        m.DataFN                    = DateTime.Parse(dr[3].ToString());
                        m.DataIN                    = DateTime.Parse(dr[4].ToString());
                        m.Equipamento               = dr[5].ToString();
                        lst.Add(m);
                    }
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
            return lst;
        }
        #endregion

        #region listMedicoesAbertas
        /// <summary>
        /// Builds unsaved items from one client's Emprestimo_Saida rows that have no
        /// Data_Ultimo_Acerto and started on or before datafn; the query has no ORDER BY, so the
        /// row order is whatever the server returns.
        /// </summary>
        public static List<BLL.MedicoesItens> listMedicoesAbertas(long cliente, DateTime datain, DateTime datafn)
        {
            List<BLL.MedicoesItens> lst = new List<BLL.MedicoesItens>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {                    
                    string sql = "SELECT Emprestimo_Saida.Sequencia, Emprestimo_Saida.Produto, Emprestimo_Saida.Preco_Unitario, Emprestimo_Saida.Data_Proximo_Acerto, "
                               + "Emprestimo_Saida.Data_Inicial, Produtos.Nome, Emprestimo_Saida.Saldo, Emprestimo_Saida.Concluido "
                               + "FROM  Emprestimo_Saida INNER JOIN Produtos ON Emprestimo_Saida.Produto = Produtos.Codigo "
                               + "WHERE (Emprestimo_Saida.Cliente = @Cliente) AND  "
                               + "(Emprestimo_Saida.Data_Ultimo_Acerto IS NULL) AND (Emprestimo_Saida.Data_Inicial <= @Data_Inicial)";
                       
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Cliente", cliente);
                    cmd.Parameters.AddWithValue("Data_Inicial", datafn);

                    conn.Open();
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Column 6 here is Saldo, not Devolucao; the same rule maps 0 or less to
                        // 1, so Saldo 2 with Preco_Unitario 40 gives ValorUnit 80.
                        decimal totalLocado = decimal.Parse(dr[6].ToString());
                        BLL.MedicoesItens m = new BLL.MedicoesItens();
                        m.Contrato                  = dr[0].ToString();
                        m.Produto                   = dr[1].ToString();
                        m.TotalLocado               = totalLocado > 0 ? totalLocado : 1;
                        m.ValorUnit                 = (decimal.Parse(dr[2].ToString()) * m.TotalLocado);
                        // DataFN is the requested end of the period rather than a column value,
                        // while the row's own Data_Proximo_Acerto is kept in a separate property.
                        m.DataFN                    = datafn;
                        m.DataIN                    = DateTime.Parse(dr[4].ToString());
                        m.Equipamento               = dr[5].ToString();
                        // A bit column prints as True or False, which Boolean.Parse accepts; a
                        // NULL gives an empty string and throws.
                        m.Concluido                 = Boolean.Parse(dr[7].ToString());
                        m.Data_Proximo_Acerto       = DateTime.Parse(dr[3].ToString());
                        lst.Add(m);
                    }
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
            return lst;
        }
        #endregion

        #region listMedicoesItens
        /// <summary>
        /// Reads every stored item of one statement, ordered by Equipamento; an unknown or empty
        /// statement yields an empty list.
        /// </summary>
        public static List<BLL.MedicoesItens> listMedicoesItens(int medicaoid)
        {
            List<BLL.MedicoesItens> lst = new List<BLL.MedicoesItens>();
            SqlDataReader dr = null;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // ISNULL makes items stored without TotalLocado read as 0 instead of failing
                    // in decimal.Parse.
                    string sql = "SELECT ID, MedicaoID, Item, Produto, Qtde, Unidade, Equipamento, Contrato, DataIN, DataFN, ValorUnit, ValorTotal, Pedido, ISNULL(TotalLocado, 0) "
                               + "FROM plugin_Medicoes_Itens "
                               + "WHERE (MedicaoID = @MedicaoID) "
                               + "ORDER BY Equipamento";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@MedicaoID", medicaoid);

                    conn.Open();
                    dr = cmd.ExecuteReader();

                    // Numbers rows 1, 2, 3 in read order, so Ordem follows the Equipamento sort
                    // and can differ from the stored Item: items stored as 2 and 1 that sort in
                    // that order get Ordem 1 and 2.
                    int count = 0;

                    while (dr.Read())
                    {
                        count++;

                        BLL.MedicoesItens m = new BLL.MedicoesItens();
                        m.ID                = Int32.Parse(dr[0].ToString());
                        m.MedicaoID         = Int32.Parse(dr[1].ToString());
                        m.Item              = Int32.Parse(dr[2].ToString());
                        m.Ordem             = count;
                        m.Produto           = dr[3].ToString();
                        m.Qtde              = decimal.Parse(dr[4].ToString());
                        m.Unidade           = dr[5].ToString();
                        m.Equipamento       = dr[6].ToString();
                        m.Contrato          = dr[7].ToString();
      
                        m.DataIN            = DateTime.Parse(dr[8].ToString());
                        m.DataFN            = DateTime.Parse(dr[9].ToString());
                        m.ValorUnit         = decimal.Parse(dr[10].ToString());
                        m.ValorTotal        = decimal.Parse(dr[11].ToString());
                        m.Pedido            = dr[12].ToString();
                        m.TotalLocado       = decimal.Parse(dr[13].ToString());
                        lst.Add(m);
                    }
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
            return lst;
        }
        #endregion

        #region getData_Ultimo_Acerto
        /// <summary>
        /// Returns the latest non-null Data_Ultimo_Acerto for a sequence and product: DESC order
        /// puts it first and ExecuteScalar reads only the first column of the first row. With no
        /// matching row ExecuteScalar returns null and ToString throws NullReferenceException, so
        /// such a row must exist.
        /// </summary>
        public static DateTime getData_Ultimo_Acerto(int sequencia, string produto)
        {
            DateTime ret;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT Data_Ultimo_Acerto FROM Emprestimo_Saida WHERE (Sequencia = @Sequencia) "
                               + "AND (Produto = @Produto) AND (Data_Ultimo_Acerto IS NOT NULL) ORDER BY Data_Ultimo_Acerto DESC";

                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    cmd.Parameters.AddWithValue("@Produto", produto);

                    conn.Open();
                    ret = DateTime.Parse(cmd.ExecuteScalar().ToString());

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
            return ret;
        }
        #endregion

        #region delMedicaoItemQtMaior
        /// <summary>
        /// Removes a statement's items whose TotalLocado is greater than 1 and keeps those at 1 or
        /// less; rows with NULL TotalLocado stay too, because NULL &gt; 1 is not true in SQL. Items
        /// with TotalLocado 1, 3 and NULL leave 1 and NULL.
        /// </summary>
        public static void delMedicaoItemQtMaior(int medicaoid)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);

            try
            {
                SqlCommand cmd = conn.CreateCommand();

                string sql = "DELETE FROM plugin_Medicoes_Itens WHERE (MedicaoID = @MedicaoID) AND (TotalLocado > @TotalLocado)";

                conn.Open();

                cmd.CommandText = sql;


                cmd.Parameters.AddWithValue("@MedicaoID", medicaoid);
                cmd.Parameters.AddWithValue("@TotalLocado", 1);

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
        #endregion

        #region delMedicaoItem
        /// <summary>
        /// Deletes one item by its own ID; the other items keep their Item numbers, which the
        /// three-argument upMedicaoItem can relabel.
        /// </summary>
        public static void delMedicaoItem(int id)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);

            try
            {                
                SqlCommand cmd = conn.CreateCommand();
                string sql = "DELETE FROM plugin_Medicoes_Itens WHERE (ID = @ID)";

                conn.Open();

                cmd.CommandText = sql;

                cmd.Parameters.AddWithValue("@ID", id);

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
        #endregion

        #region delMedicao
        /// <summary>
        /// Deletes only the header row; its items in plugin_Medicoes_Itens stay, and
        /// delMedicaoItens removes them by MedicaoID.
        /// </summary>
        public static void delMedicao(int medicaoid)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);

            try
            {
                SqlCommand cmd = conn.CreateCommand();
                string sql = "DELETE FROM plugin_Medicoes WHERE (ID = @ID)";

                conn.Open();

                cmd.CommandText = sql;

                cmd.Parameters.AddWithValue("@ID", medicaoid);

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
        #endregion

        #region delMedicaoItens
        /// <summary>
        /// Removes every item of one statement; an ID without items deletes nothing and raises no
        /// error.
        /// </summary>
        public static void delMedicaoItens(int medicaoid)
        {
            string connectionString = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connectionString);

            try
            {
                SqlCommand cmd = conn.CreateCommand();
                string sql = "DELETE FROM plugin_Medicoes_Itens WHERE (MedicaoID = @MedicaoID)";

                conn.Open();

                cmd.CommandText = sql;

                cmd.Parameters.AddWithValue("@MedicaoID", medicaoid);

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
        #endregion

        #region getLastMedicaoItem
        /// <summary>
        /// Returns how many items the statement holds, 3 for three items and 0 for none; COUNT
        /// already gives 0 without rows, so the ISNULL changes nothing.
        /// </summary>
        public static int getLastMedicaoItem(int medicao)
        {
            short num = 0;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT ISNULL(COUNT(MedicaoID), 0) AS Expr1 FROM plugin_Medicoes_Itens WHERE (MedicaoID = @MedicaoID)";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@MedicaoID", medicao);

                    conn.Open();

                    // The count is parsed into a short, so more than 32767 items makes short.Parse
                    // throw OverflowException; the value widens to int on return.
                    num = short.Parse(cmd.ExecuteScalar().ToString());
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

            return num;
        }
        #endregion

        #region validMedicaoItemQtSaldo
        /// <summary>
        /// Returns Saldo of the Emprestimo_Saida row with the highest Ordem for this sequence and
        /// product, which TOP (1) with ORDER BY Ordem DESC selects.
        /// </summary>
        public static decimal validMedicaoItemQtSaldo(int sequencia, string produto, DateTime datafn)
        {
            decimal qt;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {                    
                    string sql = "SELECT TOP (1) Saldo FROM Emprestimo_Saida WHERE (Produto = @Produto) AND (Sequencia = @Sequencia) " 
                                + "ORDER BY Ordem DESC";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    cmd.Parameters.AddWithValue("@Produto", produto);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);

                    conn.Open();

                    // No matching row gives a null scalar and a NullReferenceException; a NULL
                    // Saldo gives an empty string and a FormatException.
                    qt = decimal.Parse(cmd.ExecuteScalar().ToString());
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

            return qt;
        }
        #endregion

        #region validMedicaoItem
        /// <summary>
        /// Reports whether the statement already holds an item with this contrato and produto pair:
        /// true for a count of 1 or more, false for 0.
        /// </summary>
        public static bool validMedicaoItem(int medicao, string contrato, string produto)
        {
            bool ret = false;

            using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string sql = "SELECT ISNULL(COUNT(MedicaoID), 0) AS Expr1 FROM plugin_Medicoes_Itens WHERE (MedicaoID = @MedicaoID) AND "
                                + "(Contrato = @Contrato) AND (Produto = @Produto)";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@MedicaoID", medicao);
                    cmd.Parameters.AddWithValue("@Contrato", contrato);
                    cmd.Parameters.AddWithValue("@Produto", produto);

                    conn.Open();

                    short num = short.Parse(cmd.ExecuteScalar().ToString());
                    if (num > 0)
                        ret = true;
                    else
                        ret = false;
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

            return ret;
        }
        #endregion
    }
}
