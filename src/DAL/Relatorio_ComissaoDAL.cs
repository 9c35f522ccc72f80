/*
 * Reads commission report data from Mov_Produtos. listSaidas gives the sales and returns of one
 * seller at one branch in a date range, with one total per document. listProdutos gives the item
 * rows behind one document, found by branch and Sequencia, so the Filial and Sequencia of a
 * listSaidas entry identify the rows it returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace DAL
{
    public class Relatorio_ComissaoDAL
    {
        /// <summary>
        /// Each row is a document with its date, sequence, client and branch. The filters sit in
        /// HAVING on grouped columns, so they are applied after grouping.
        /// </summary>
        public static List<BLL.Relatorio_Comissao> listSaidas(DateTime datain, DateTime datafn, int filial, int vendedor)
        {
            List<BLL.Relatorio_Comissao> Lista = new List<BLL.Relatorio_Comissao>();
            SqlDataReader Reader = null;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // VND rows add Valor_Saida and every other row subtracts Valor_Entrada, so a
                    // sale of 100 gives 100 and a return of 30 gives -30. Because Tipo_Movimento
                    // is grouped, a sale and a return with the same sequence come back as separate
                    // rows.
                    string Select_Query = "SELECT Mov_Produtos.Data, Mov_Produtos.Sequencia, SUM(CASE WHEN Tipo_Movimento = @Tipo THEN Mov_Produtos.Valor_Saida ELSE (- 1 * (Mov_Produtos.Valor_Entrada)) END) AS Expr1, Mov_Produtos.Cli_For, " +
                        "Cli_For.Nome, Mov_Produtos.Filial " +
                        "FROM Mov_Produtos INNER JOIN " +
                        "Cli_For ON Mov_Produtos.Cli_For = Cli_For.Codigo " +
                        "GROUP BY Mov_Produtos.Data, Mov_Produtos.Sequencia, Mov_Produtos.Cli_For, Mov_Produtos.Vendedor1, Mov_Produtos.Filial, Mov_Produtos.Tipo_Movimento, Cli_For.Nome " +
                        "HAVING (Mov_Produtos.Data BETWEEN @DataIN AND @DataFN) AND (Mov_Produtos.Filial = @Filial) AND (Mov_Produtos.Vendedor1 = @Vendedor1) AND (Mov_Produtos.Tipo_Movimento IN (@Tipo, @Tipo2))";
                    SqlCommand all = new SqlCommand(Select_Query, Base);
                    Base.Open();
                    all.Parameters.AddWithValue("@DataIN", datain);
                    all.Parameters.AddWithValue("@DataFN", datafn);
                    all.Parameters.AddWithValue("@Filial", filial);
                    all.Parameters.AddWithValue("@Tipo", "VND");
                    all.Parameters.AddWithValue("@Tipo2", "DEV");
                    all.Parameters.AddWithValue("@Vendedor1", vendedor);

                    Reader = all.ExecuteReader(CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        BLL.Relatorio_Comissao RL = new BLL.Relatorio_Comissao();
                        RL.Data = DateTime.Parse(Reader[0].ToString());
                        RL.Sequencia = int.Parse(Reader[1].ToString());
                        RL.Valor = decimal.Parse(Reader[2].ToString());
                        // Cliente is filled through its members, so Relatorio_Comissao must
                        // already hold that object.
                        RL.Cliente.Codigo = long.Parse(Reader[3].ToString());
                        RL.Cliente.Nome = Reader[4].ToString();
                        RL.Filial = int.Parse(Reader[5].ToString());
                        Lista.Add(RL);
                    }
                }
                catch { throw; }
                finally
                {
                    Base.Close();
                }
            }
            return Lista;
        }

        /// <summary>
        /// Returns every movement row of one document, of any type, with both outflow and inflow
        /// quantities and values plus the row's Tipo. An unknown document gives an empty list.
        /// </summary>
        public static List<BLL.Relatorio_Comissao_Produto> listProdutos(int filial, int sequencia)
        {
            List<BLL.Relatorio_Comissao_Produto> Lista = new List<BLL.Relatorio_Comissao_Produto>();
            SqlDataReader Reader = null;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string Select_Query = "SELECT Produto, Saida, Valor_Saida, Tipo_Movimento, Entrada, Valor_Entrada " +
                        "FROM Mov_Produtos " +
                        "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                    SqlCommand all = new SqlCommand(Select_Query, Base);
                    Base.Open();
                    all.Parameters.AddWithValue("@Filial", filial);
                    all.Parameters.AddWithValue("@Sequencia", sequencia);

                    Reader = all.ExecuteReader(CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        BLL.Relatorio_Comissao_Produto RL = new BLL.Relatorio_Comissao_Produto();
                        // Produto is filled through its Codigo member, so the entry must already
                        // hold a Produto object, and only the code is read here.
                        RL.Produto.Codigo = Reader[0].ToString();
                        // Quantities and values are parsed from text, so a NULL column, which
                        // reads as an empty string, throws FormatException.
                        RL.Qtde_Saida = Decimal.Parse(Reader[1].ToString());
                        RL.Valor_Total_Saida = Decimal.Parse(Reader[2].ToString());
                        RL.Tipo = Reader[3].ToString();
                        RL.Qtde_Entrada = Decimal.Parse(Reader[4].ToString());
                        RL.Valor_Total_Entrada = Decimal.Parse(Reader[5].ToString());

                        Lista.Add(RL);
                    }
                }
                catch { throw; }
                finally
                {
                    Base.Close();
                }
            }
            return Lista;
        }

    }
}
