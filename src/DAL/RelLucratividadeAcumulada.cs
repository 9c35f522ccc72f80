/*
 * Builds the accumulated profitability report for one branch and date range from sales (VND) and
 * returns (DEV) in Mov_Produtos. The tipo argument picks the grouping: by the product's first
 * supplier or by the product's Pesquisa_1 group. Each result row becomes one entry with quantity,
 * sales, cost and the difference between sales and cost.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using BLL;

namespace DAL
{
    public class RelLucratividadeAcumulada
    {
        /// <summary>
        /// A tipo of "F" groups by supplier through Produtos.Fornecedor1, and any other value
        /// groups by Pesquisa_1. A null tipo throws NullReferenceException.
        /// </summary>
        public static List<BLL.RelLucratividadeAcumulada> listLucratividadeAcumulada(Int16 filial, DateTime datain, DateTime datafn, String tipo)
        {
            List<BLL.RelLucratividadeAcumulada> Lista = new List<BLL.RelLucratividadeAcumulada>();
            SqlDataReader Reader = null;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string Select_Query;
                    if (tipo.Equals("F"))
                    {
                        // Date, movement type and branch are in GROUP BY and the filters sit in
                        // HAVING, so each group yields one row per date and movement type.
                        // Quantity and value are outflow minus inflow, so a return lowers the
                        // totals.
                        Select_Query = "SELECT Cli_For.Codigo, Cli_For.Nome, Mov_Produtos.Tipo_Movimento, SUM(Mov_Produtos.Saida - Mov_Produtos.Entrada) AS QtTotal,   SUM(Mov_Produtos.Valor_Saida - Mov_Produtos.Valor_Entrada) AS ValorTotal, SUM(Mov_Produtos.Custo * Mov_Produtos.Saida - Mov_Produtos.Custo * Mov_Produtos.Entrada) AS TotalCusto " +
                         "FROM         Mov_Produtos INNER JOIN " +
                                                                "Produtos ON Mov_Produtos.Produto = Produtos.Codigo INNER JOIN " +
                                                                 "Cli_For ON Produtos.Fornecedor1 = Cli_For.Codigo " +
                                                        "GROUP BY Cli_For.Nome, Mov_Produtos.Data, Cli_For.Codigo, Mov_Produtos.Tipo_Movimento ,  Mov_Produtos.Filial " +
                         "HAVING (Mov_Produtos.Data BETWEEN @DataIN AND @DataFN) AND (Mov_Produtos.Tipo_Movimento = 'VND' OR Mov_Produtos.Tipo_Movimento = 'DEV') AND (Mov_Produtos.Filial = @Filial)    ORDER BY Cli_For.Codigo";
                    }
                    else
                    {
                        // Unlike the supplier query, this one has no ORDER BY, so rows come back
                        // in server order.
                        Select_Query = "SELECT     Pesquisa_1.Codigo, Pesquisa_1.Nome, Mov_Produtos.Tipo_Movimento, SUM(Mov_Produtos.Saida - Mov_Produtos.Entrada) AS QtTotal, " +
                                                "SUM(Mov_Produtos.Valor_Saida - Mov_Produtos.Valor_Entrada) AS ValorTotal, SUM(Mov_Produtos.Custo * Mov_Produtos.Saida - Mov_Produtos.Custo * Mov_Produtos.Entrada) AS TotalCusto " +
                          "FROM         Mov_Produtos INNER JOIN " +
                                            "Produtos ON Mov_Produtos.Produto = Produtos.Codigo INNER JOIN " +
                                                   "Pesquisa_1 ON Produtos.Pesquisa_1 = Pesquisa_1.Codigo " +
                         "GROUP BY Mov_Produtos.Data, Mov_Produtos.Tipo_Movimento, Mov_Produtos.Filial, Pesquisa_1.Codigo, Pesquisa_1.Nome " +
                "HAVING      (Mov_Produtos.Data BETWEEN @DataIN AND @DataFN) AND (Mov_Produtos.Tipo_Movimento = 'VND' OR Mov_Produtos.Tipo_Movimento = 'DEV') AND (Mov_Produtos.Filial = @Filial)";
                    }
                    SqlCommand all = new SqlCommand(Select_Query, Base);
                    Base.Open();
                    all.Parameters.AddWithValue("@Filial", filial);
                    all.Parameters.AddWithValue("@DataIN", datain);
                    all.Parameters.AddWithValue("@DataFN", datafn);
                    Reader = all.ExecuteReader(CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        BLL.RelLucratividadeAcumulada RL = new BLL.RelLucratividadeAcumulada();
                        RL.CodigoGrupo = long.Parse(Reader[0].ToString());
                        RL.NomeGrupo = Reader[1].ToString();
                        RL.Tipo_Mov = Reader[2].ToString();
                        // The summed quantity is rounded to a whole number through its text form:
                        // 7.25 gives 7 and -3.00 gives -3. A value beyond the int range throws
                        // OverflowException.
                        decimal q = decimal.Parse(Reader[3].ToString());
                        if (q != 0)
                            RL.Qtde = int.Parse(q.ToString("0"));
                        else
                            RL.Qtde = 0;
                        RL.Vendas = decimal.Parse(Reader[4].ToString());
                        RL.Custo = decimal.Parse(Reader[5].ToString());
                        // Profit is sales minus cost, so 150 in sales with 90 in cost gives 60.
                        RL.RentMes = RL.Vendas - RL.Custo; ;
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
