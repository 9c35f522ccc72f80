/*
 * Reads and writes the line items of goods receipts in the Entradas_Produtos table, and queries
 * the recent purchase and sale history of a product. Each method opens its own SqlConnection from
 * Dados.StringDeConexao, runs one parameterized command and closes the connection in finally, so
 * no state is shared between calls. Reading methods map rows into BLL.EntradaProdutos objects.
 * Most methods catch exceptions, show the message in a message box and return a default value,
 * while listProdutosEntrada and getTotalMov pass errors on to the caller. Methods that filter by
 * branch bind Filial to 1, except listProdutosEntrada and getTotalMov, which use their filial
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    /// <summary>
    /// Holds no fields; the insert is an instance method and the other methods are static.
    /// </summary>
    public class EntradaProdutos
    {
        /// <summary>
        /// Inserts one line of a receipt with cost pricing and a box size of 1. The caller supplies
        /// linha and ptotal; ptotal is stored exactly as given and is not recomputed from qtde and
        /// punit. On error the message is shown and the method returns normally, with no row
        /// inserted.
        /// </summary>
        public void setEntrada(long sequencia, Int16 linha, string produto, Int16 qtde, decimal punit, decimal ptotal)
        {
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            string comando = "INSERT INTO Entradas_Produtos (Filial, Sequencia, Linha, Codigo, Tipo_Prod, Tabela_Preco, Digitos_Preco, " +
                            "Qtde_Caixas, Qtde_Por_Caixa, Preco_Caixa, Qtde, Preco_Unit, Preco_Total, Preco_com_Desc, Preco_com_IPI, " +
                            "Preco_Final, Codigo_Sem_Grade, Preco_Tabela, Custo_Unitario, Custo_Total) " +
                            "VALUES (@Filial, @Sequencia, @Linha, @Codigo, @Tipo_Prod, @Tabela_Preco, @Digitos_Preco, @Qtde_Caixas, @Qtde_Por_Caixa, " +
                            "@Preco_Caixa, @Qtde, @Preco_Unit, @Preco_Total, @Preco_com_Desc, @Preco_com_IPI, @Preco_Final, " +
                            "@Codigo_Sem_Grade, @Preco_Tabela, @Custo_Unitario, @Custo_Total)";
            try
            {
                con.Open();
                com.CommandText = comando;
                // Branch is fixed at 1, matching the Filial value that the update, delete and line
                // queries below also bind.
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                com.Parameters.AddWithValue("@Linha", linha);
                com.Parameters.AddWithValue("@Codigo", produto);
                com.Parameters.AddWithValue("@Tipo_Prod", "N");
                com.Parameters.AddWithValue("@Tabela_Preco", "CUSTO");
                com.Parameters.AddWithValue("@Digitos_Preco", 2);
                // The quantity goes into both Qtde_Caixas and Qtde, because Qtde_Por_Caixa is 1
                // and one box equals one unit.
                com.Parameters.AddWithValue("@Qtde_Caixas", qtde);
                com.Parameters.AddWithValue("@Qtde_Por_Caixa", 1);
                // Preco_Caixa equals the unit price for the same reason, a box of 1.
                com.Parameters.AddWithValue("@Preco_Caixa", punit);
                com.Parameters.AddWithValue("@Qtde", qtde);
                com.Parameters.AddWithValue("@Preco_Unit", punit);
                com.Parameters.AddWithValue("@Preco_Total", ptotal);
                // The discounted, tax-inclusive and final prices all receive ptotal, so no
                // discount or IPI amount is applied here. For example, a ptotal of 7.50 gives 7.50
                // in all four price columns and in Custo_Total.
                com.Parameters.AddWithValue("@Preco_com_Desc", ptotal);
                com.Parameters.AddWithValue("@Preco_com_IPI", ptotal);
                com.Parameters.AddWithValue("@Preco_Final", ptotal);
                com.Parameters.AddWithValue("@Codigo_Sem_Grade", produto);
                com.Parameters.AddWithValue("@Preco_Tabela", punit);
                com.Parameters.AddWithValue("@Custo_Unitario", punit);
                com.Parameters.AddWithValue("@Custo_Total", ptotal);

                com.ExecuteNonQuery();
            }
            catch (Exception erro)
            {
                // The exception text is shown in a message box; the caller gets no signal that the
                // insert failed.
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Changes the quantity and every total column of the lines that match the receipt and
        /// product code; Preco_Unit, Preco_Caixa and Custo_Unitario are left as they were. The
        /// header totals in Entradas are stored separately and are refreshed by
        /// Entradas.upEntradaTotal.
        /// </summary>
        public static void upEntradaProdutos(long sequencia, string produto, Int16 qtde, decimal punit, decimal ptotal)
        {
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            // The WHERE clause matches on product code rather than Linha, so if the same code
            // appears on several lines of one receipt, every one of those lines receives the new
            // values.
            string comando = "UPDATE Entradas_Produtos " +
                            "SET Qtde_Caixas = @Qtde_Caixas, Qtde = @Qtde, Preco_Total = @Preco_Total, " + 
                            " Preco_com_Desc = @Preco_com_Desc, Preco_com_IPI = @Preco_com_IPI, " +
                            "Preco_Final = @Preco_Final, Custo_Total = @Custo_Total " +
                            "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND (Codigo = @Codigo)";

            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Qtde_Caixas", qtde);
                com.Parameters.AddWithValue("@Qtde", qtde);
                com.Parameters.AddWithValue("@Preco_Total", ptotal);
                com.Parameters.AddWithValue("@Preco_com_Desc", ptotal);
                com.Parameters.AddWithValue("@Preco_com_IPI", ptotal);
                com.Parameters.AddWithValue("@Preco_Final", ptotal);
                com.Parameters.AddWithValue("@Custo_Total", ptotal);
                // Filial is bound to 1 in the same way as the insert, so only branch 1 rows can
                // match.
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                com.Parameters.AddWithValue("@Codigo", produto);
                com.ExecuteNonQuery();
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Removes every line of the receipt that has this product code. The Linha numbers of the
        /// remaining lines are not renumbered, which can leave gaps; getUltimaLinha still returns
        /// the highest number in use.
        /// </summary>
        public static void delEntradaProdutos(long sequencia, string produto)
        {
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            string comando = "DELETE FROM Entradas_Produtos " +
                            "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND (Codigo = @Codigo)";

            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                com.Parameters.AddWithValue("@Codigo", produto);
                com.ExecuteNonQuery();
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Returns the highest Linha of the receipt, 0 for an empty receipt, so that plus one is a
        /// new line even after a delete. The filial argument is ignored. On error a message box is
        /// shown and 0 is returned.
        /// </summary>
        public static Int16 getUltimaLinha(Int16 filial, long sequencia)
        {
            Int16 linha = 0;
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            string comando = "SELECT ISNULL(MAX(Linha), 0) as MaxID " +
                        "FROM Entradas_Produtos " +
                        "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)"; 
                        
            try
            {
                con.Open();
                com.CommandText = comando;
                // Filial is bound to 1 instead of the filial argument.
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                // The aggregate always returns a row, so the scalar is never null here.
                linha = Int16.Parse(com.ExecuteScalar().ToString());
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return linha;
        }

        /// <summary>
        /// Sums Preco_Final over the receipt's lines; 0 when it has none.
        /// </summary>
        public static decimal getTotalProdutos(Int16 filial, long sequencia)
        {
            decimal total = 0;
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            // SUM over no rows yields NULL, and ISNULL turns that into 0. For example, lines with
            // Preco_Final 10.00 and 5.50 give 15.50. The alias MaxID is only a column name.
            string comando = "SELECT ISNULL(SUM(Preco_Final), 0) as MaxID " +
                        "FROM Entradas_Produtos " +
                        "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";

            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                // The scalar is converted to text and parsed back into a decimal; on any error the
                // message is shown and 0 is returned.
                total = decimal.Parse(com.ExecuteScalar().ToString());
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return total;
        }

        /// <summary>
        /// Returns quantity and unit price for one product of a receipt, or a new empty object if
        /// no row matches or an error occurs. The filial argument is not used; Filial is bound to
        /// 1.
        /// </summary>
        public static BLL.EntradaProdutos getEntradaProduto(Int16 filial, long sequencia, string produto)
        {
            BLL.EntradaProdutos entrada = new BLL.EntradaProdutos();
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlDataReader dr = null;
            SqlCommand com = con.CreateCommand();
            string comando = "SELECT Codigo, Qtde, Preco_Unit FROM Entradas_Produtos " +
                            "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND (Codigo = @Codigo)";
            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                com.Parameters.AddWithValue("@Codigo", produto);
                dr = com.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                // Only the first matching row is read; the break ignores any further lines that
                // have the same code.
                while (dr.Read())
                {
                    entrada.Produto = dr[0].ToString();
                    // Qtde is written as an Int16 by setEntrada but is read here as a decimal
                    // through its text form.
                    entrada.Qtde = decimal.Parse(dr[1].ToString());
                    entrada.PUnit = decimal.Parse(dr[2].ToString());
                    break;
                }
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }


            return entrada;
        }

        /// <summary>
        /// Lists the lines of a receipt in Linha order, joined to Produtos on Codigo_Sem_Grade to
        /// add the name, NCM, notes and tax class. Lines whose base code has no match in Produtos
        /// are dropped by the inner join. Errors are rethrown to the caller.
        /// </summary>
        public static List<BLL.EntradaProdutos> listProdutosEntrada(int sequencia, Int16 filial)
        {
            List<BLL.EntradaProdutos> listEntrada = new List<BLL.EntradaProdutos>();
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlDataReader dr = null;
            SqlCommand com = con.CreateCommand();
            string comando = "SELECT Entradas_Produtos.Codigo_Sem_Grade, Produtos.Nome, " +
                "Produtos.NFe_NCM, Produtos.Obs, Produtos.Classe_Imposto, Entradas_Produtos.Codigo, " +
                "Entradas_Produtos.Cor FROM Entradas_Produtos " +
                "INNER JOIN Produtos ON Entradas_Produtos.Codigo_Sem_Grade = Produtos.Codigo " +
                "WHERE (Entradas_Produtos.Filial = @Filial) AND (Entradas_Produtos.Sequencia = @Sequencia) " +
                "ORDER BY Linha";
            try
            {
                con.Open();
                com.CommandText = comando;
                // Unlike the methods above, this query uses the filial argument.
                com.Parameters.AddWithValue("@Filial", filial);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                dr = com.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (dr.Read())
                {
                    BLL.EntradaProdutos produtos = new BLL.EntradaProdutos();
                    produtos.Produto = dr[0].ToString();
                    produtos.Nome = dr[1].ToString();
                    produtos.NCM = dr[2].ToString();
                    produtos.ProdutoObs = dr[3].ToString();
                    // A NULL Classe_Imposto or Cor becomes an empty string through ToString, and
                    // Int16.Parse of an empty string throws a FormatException, which reaches the
                    // caller.
                    produtos.ProdutoClasseImposto = Int16.Parse(dr[4].ToString());
                    produtos.Codigo_Grade = dr[5].ToString();
                    produtos.Cor = Int16.Parse(dr[6].ToString());
                    listEntrada.Add(produtos);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                con.Close();
            }
            return listEntrada;
        }

        /// <summary>
        /// Returns the most recent receipt lines of a product for one operation type, newest first,
        /// with supplier code, name and state. On error the message is shown and the rows read so
        /// far are returned.
        /// </summary>
        public static List<BLL.EntradaProdutos> listUltimaCompra(string produto, string tipooperacao, string qtcompras)
        {
            List<BLL.EntradaProdutos> listUltimasCompra = new List<BLL.EntradaProdutos>();

            string strCon = Dados.StringDeConexao;
            
            SqlConnection con = new SqlConnection(strCon);
            
            SqlDataReader dr = null;

            SqlCommand com = con.CreateCommand();

            int quantidade;
            // If qtcompras is not a valid integer, TryParse leaves quantidade at 0, TOP (0)
            // returns no rows and the list comes back empty. For example, "5" returns at most five
            // lines.
            int.TryParse(qtcompras, out quantidade);

            // Both inner joins keep only those lines whose receipt header and supplier exist, so a
            // line inserted without a matching Entradas row never shows up here.
            string comando = "SELECT TOP (@Quantidade) Entradas_Produtos.Codigo, Entradas_Produtos.Qtde, Entradas_Produtos.Preco_Unit, Entradas.Data, " +
                        "Entradas.Fornecedor, Cli_For.Nome, Entradas_Produtos.Sequencia, Cli_For.Estado " +
                        "FROM Entradas_Produtos INNER JOIN " +
                        "Entradas ON Entradas_Produtos.Filial = Entradas.Filial AND Entradas_Produtos.Sequencia = Entradas.Sequencia INNER JOIN " +
                        "Cli_For ON Entradas.Fornecedor = Cli_For.Codigo " +
                        "WHERE (Entradas_Produtos.Codigo = @Codigo) AND (Entradas.Tipo_Operacao = @Tipo_Operacao) " +
                        "ORDER BY Entradas.Data DESC";
            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Quantidade", quantidade);
                com.Parameters.AddWithValue("@Codigo", produto);
                com.Parameters.AddWithValue("@Tipo_Operacao", tipooperacao);
                dr = com.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (dr.Read())
                {
                    BLL.EntradaProdutos produtos = new BLL.EntradaProdutos();
                    produtos.Produto = dr[0].ToString();
                    produtos.Qtde = decimal.Parse(dr[1].ToString());
                    produtos.PUnit = decimal.Parse(dr[2].ToString());
                    produtos.Data = DateTime.Parse(dr[3].ToString());
                    produtos.FornCod = long.Parse(dr[4].ToString());
                    produtos.FornNome = dr[5].ToString();
                    produtos.Sequencia = int.Parse(dr[6].ToString());
                    produtos.FornEstado = dr[7].ToString();
                    listUltimasCompra.Add(produtos);
                }
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
            return listUltimasCompra;
        }

        /// <summary>
        /// Returns the same shape for sales lines, newest first, reusing BLL.EntradaProdutos.
        /// FornCod and FornNome hold the customer here, and FornEstado is left unset. Errors are
        /// handled the same way as in listUltimaCompra.
        /// </summary>
        public static List<BLL.EntradaProdutos> listUltimaSaida(string produto, string tipooperacao, string qtsaidas)
        {
            List<BLL.EntradaProdutos> listUltimasSaida = new List<BLL.EntradaProdutos>();

            string strCon = Dados.StringDeConexao;

            SqlConnection con = new SqlConnection(strCon);

            SqlDataReader dr = null;

            SqlCommand com = con.CreateCommand();

            int quantidade;
            // An unparsable qtsaidas gives 0, so no rows are returned.
            int.TryParse(qtsaidas, out quantidade);

            string comando = "SELECT TOP (@Quantidade) Saidas_Produtos.Codigo, Saidas_Produtos.Qtde, Saidas_Produtos.Preco_Unit, Saidas.Data, " +
                        "Saidas.Cliente, Cli_For.Nome, Saidas_Produtos.Sequencia " +
                        "FROM Saidas_Produtos INNER JOIN " +
                        "Saidas ON Saidas_Produtos.Filial = Saidas.Filial AND Saidas_Produtos.Sequencia = Saidas.Sequencia INNER JOIN " +
                        "Cli_For ON Saidas.Cliente = Cli_For.Codigo " +
                        "WHERE (Saidas_Produtos.Codigo = @Codigo) AND (Saidas.Tipo_Operacao = @Tipo_Operacao) " +
                        "ORDER BY Saidas.Data DESC";
            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Quantidade", quantidade);
                com.Parameters.AddWithValue("@Codigo", produto);
                com.Parameters.AddWithValue("@Tipo_Operacao", tipooperacao);
                dr = com.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (dr.Read())
                {
                    BLL.EntradaProdutos produtos = new BLL.EntradaProdutos();
                    produtos.Produto = dr[0].ToString();
                    produtos.Qtde = decimal.Parse(dr[1].ToString());
                    produtos.PUnit = decimal.Parse(dr[2].ToString());
                    produtos.Data = DateTime.Parse(dr[3].ToString());
                    produtos.FornCod = long.Parse(dr[4].ToString());
                    produtos.FornNome = dr[5].ToString();
                    produtos.Sequencia = int.Parse(dr[6].ToString());
                    listUltimasSaida.Add(produtos);
                }
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
            return listUltimasSaida;
        }

        /// <summary>
        /// Sums Entrada plus Saida from Mov_Produtos for one product, branch and movement type
        /// within a date range. BETWEEN includes both end dates. Errors are rethrown, and the using
        /// block disposes the connection.
        /// </summary>
        public static decimal getTotalMov(string produto, DateTime datain, DateTime datafn, Int16 filial, string tipo)
        {
            decimal total;
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // A row is skipped by SUM when either column is NULL, because the addition
                    // then yields NULL.
                    string comando = "SELECT SUM(Entrada + Saida) AS Total FROM Mov_Produtos " +
                        "WHERE (Filial = @Filial) AND (Data BETWEEN @DataIN AND @DataFN) " +
                        "AND (Produto = @Produto) AND (Tipo_Movimento = @Tipo)";
                    SqlCommand com = new SqlCommand(comando, con);
                    com.Parameters.AddWithValue("@Filial", filial);
                    com.Parameters.AddWithValue("@DataIN", datain);
                    com.Parameters.AddWithValue("@DataFN", datafn);
                    com.Parameters.AddWithValue("@Produto", produto);
                    com.Parameters.AddWithValue("@Tipo", tipo);
                    con.Open();
                    string resultado = com.ExecuteScalar().ToString();
                    // With no matching rows SUM returns NULL, ExecuteScalar gives DBNull, and its
                    // ToString is empty, so the total becomes 0. Otherwise the text is parsed; for
                    // example, "12.00" gives 12.00.
                    total = resultado.Length > 0 ? decimal.Parse(resultado) : 0;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
            return total;
        }
    }
}
