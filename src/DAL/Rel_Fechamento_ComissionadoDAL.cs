/*
 * Builds the rows of a commission closing report from SQL Server over a date range: sales linked
 * to one commissioned party, DEV movements whose entry points back to a sale by that party, and
 * exchange entries, which are selected with no party filter at all. Each static method opens its
 * own connection from Dados.StringDeConexao and runs one parameterised query. Each method maps
 * every reader row by position onto a new BLL.Rel_Fechamento_Comissionado. The methods share no
 * state and can be called in any order, and a caller combining them gets sales, returns and
 * exchanges as separate lists.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System;

namespace DAL
{
    public class Rel_Fechamento_ComissionadoDAL
    {
        /// <summary>
        /// Returns every Mov_Produtos row dated within datain and datafn, both ends inclusive as
        /// BETWEEN is, whose Comissionado column equals comissionado, joined to the product and
        /// customer names. The list is empty when nothing matches, and an exception from the query
        /// or from parsing propagates to the caller.
        /// </summary>
        public static List<BLL.Rel_Fechamento_Comissionado> listVendas(DateTime datain, DateTime datafn, long comissionado)
        {
            var lst = new List<BLL.Rel_Fechamento_Comissionado>();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The column order fixes the reader indexes used below: Saida fills Qtde,
                    // Valor_Saida fills Valor and Comissionado_Perc sits at index 7, so reordering
                    // the SELECT means changing the mapping too.
                    const string myselect = @"SELECT Mov_Produtos.Filial, Mov_Produtos.Data, Mov_Produtos.Produto, 
                        Produtos.Nome, Mov_Produtos.Sequencia, Mov_Produtos.Saida, 
                        Mov_Produtos.Valor_Saida, Mov_Produtos.Comissionado_Perc, 
                        Mov_Produtos.Cli_For, Cli_For.Nome AS Expr1
                        FROM Mov_Produtos INNER JOIN Produtos ON Mov_Produtos.Produto = 
                        Produtos.Codigo INNER JOIN
                        Cli_For ON Mov_Produtos.Cli_For = Cli_For.Codigo
                        WHERE (Mov_Produtos.Data BETWEEN @DataIN AND @DataFN) AND 
                        (Mov_Produtos.Comissionado = @Comissionado)";
                    SqlCommand cmd = new SqlCommand(myselect, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Comissionado", comissionado);
                    cn.Open();
                    // CloseConnection ties the connection to the reader, and the finally block and
                    // the using statement also close it, so the connection is released whether the
                    // loop finishes or throws.
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        BLL.Rel_Fechamento_Comissionado obj = new BLL.Rel_Fechamento_Comissionado();
                        // Every value goes through ToString and then Parse with the current
                        // culture, so a NULL column becomes an empty string and its Parse throws
                        // FormatException, which aborts the whole list.
                        obj.Filial = short.Parse(dr[0].ToString());
                        obj.Data = DateTime.Parse(dr[1].ToString());
                        obj.Produto__Codigo = dr[2].ToString();
                        obj.Produto__Nome = dr[3].ToString();
                        obj.Sequencia = int.Parse(dr[4].ToString());
                        obj.Qtde = decimal.Parse(dr[5].ToString());
                        obj.Valor = decimal.Parse(dr[6].ToString());
                        obj.Comissao_Perc = decimal.Parse(dr[7].ToString());
                        obj.Cliente__Codigo = long.Parse(dr[8].ToString());
                        obj.Cliente__Nome = dr[9].ToString();
                        lst.Add(obj);
                    }
                }

                catch
                {
                    // A bare throw rethrows with the original stack trace, and the partly built
                    // list is discarded.
                    throw;
                }

                finally
                {
                    cn.Close();
                }

            }
            return lst;


        }

        /// <summary>
        /// Returns DEV movements in the date range whose Entradas row, matched on Filial and
        /// Sequencia, has a Pedido equal to the Sequencia of a Saidas row of the same Filial whose
        /// Comissionado equals comissionado. The ISNUMERIC condition keeps only entries whose
        /// Pedido is numeric text.
        /// </summary>
        public static List<BLL.Rel_Fechamento_Comissionado> listDevolucoes(DateTime datain, DateTime datafn, long comissionado)
        {
            var lst = new List<BLL.Rel_Fechamento_Comissionado>();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // This SELECT has no Comissionado_Perc column, so the customer code and name
                    // sit at indexes 7 and 8, and Comissao_Perc keeps its default on the returned
                    // objects. Entrada fills Qtde and Valor_Entrada fills Valor.
                    const string myselect = @"SELECT Mov_Produtos.Filial, Mov_Produtos.Data, Mov_Produtos.Produto, 
                        Produtos.Nome, Mov_Produtos.Sequencia, Mov_Produtos.Entrada, 
                        Mov_Produtos.Valor_Entrada, Mov_Produtos.Cli_For, 
                        Cli_For.Nome AS Expr1 FROM Saidas INNER JOIN Entradas ON Saidas.Filial = 
                        Entradas.Filial AND Saidas.Sequencia = Entradas.Pedido INNER JOIN
                        Mov_Produtos INNER JOIN Produtos ON Mov_Produtos.Produto = Produtos.Codigo 
                        INNER JOIN Cli_For ON Mov_Produtos.Cli_For = Cli_For.Codigo ON 
                        Entradas.Filial = Mov_Produtos.Filial AND Entradas.Sequencia = 
                        Mov_Produtos.Sequencia WHERE (Mov_Produtos.Data BETWEEN @DataIN AND @DataFN) 
                        AND (Mov_Produtos.Tipo_Movimento = @Tipo) AND 
                        (Saidas.Comissionado = @Comissionado) AND (isnumeric(Entradas.Pedido) = 1)";
                    SqlCommand cmd = new SqlCommand(myselect, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Tipo", "DEV");
                    cmd.Parameters.AddWithValue("@Comissionado", comissionado);
                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        BLL.Rel_Fechamento_Comissionado obj = new BLL.Rel_Fechamento_Comissionado();
                        obj.Filial = short.Parse(dr[0].ToString());
                        obj.Data = DateTime.Parse(dr[1].ToString());
                        obj.Produto__Codigo = dr[2].ToString();
                        obj.Produto__Nome = dr[3].ToString();
                        obj.Sequencia = int.Parse(dr[4].ToString());
                        obj.Qtde = decimal.Parse(dr[5].ToString());
                        obj.Valor = decimal.Parse(dr[6].ToString());
                        obj.Cliente__Codigo = long.Parse(dr[7].ToString());
                        obj.Cliente__Nome = dr[8].ToString();
                        lst.Add(obj);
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
            return lst;

        }


        /// <summary>
        /// Returns DEV movements in the date range whose Entradas row has Troca_Da_Saida different
        /// from 0 and a Pedido equal to the bound value, with no commissioned-party filter.
        /// Entradas.Observacoes is read into Observacao from index 9.
        /// </summary>
        public static List<BLL.Rel_Fechamento_Comissionado> listTrocas(DateTime datain, DateTime datafn)
        {
            var lst = new List<BLL.Rel_Fechamento_Comissionado>();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    const string myselect = @"SELECT Mov_Produtos.Filial, Mov_Produtos.Data, Mov_Produtos.Produto, 
                        Produtos.Nome, Mov_Produtos.Sequencia, Mov_Produtos.Entrada, 
                        Mov_Produtos.Valor_Entrada, Mov_Produtos.Cli_For, Cli_For.Nome AS Expr1,
                        Entradas.Observacoes FROM Entradas INNER JOIN Mov_Produtos INNER JOIN
                        Produtos ON Mov_Produtos.Produto = Produtos.Codigo INNER JOIN
                        Cli_For ON Mov_Produtos.Cli_For = Cli_For.Codigo ON Entradas.Filial = 
                        Mov_Produtos.Filial AND Entradas.Sequencia = Mov_Produtos.Sequencia
                        WHERE (Mov_Produtos.Data BETWEEN @DataIN AND @DataFN) AND 
                        (Mov_Produtos.Tipo_Movimento = @Tipo) AND (Entradas.Troca_Da_Saida <> @Troca)
                         AND (Entradas.Pedido = @Pedido)";
                    SqlCommand cmd = new SqlCommand(myselect, cn);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Tipo", "DEV");
                    cmd.Parameters.AddWithValue("@Troca", 0);
                    cmd.Parameters.AddWithValue("@Pedido", string.Empty);
                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        BLL.Rel_Fechamento_Comissionado obj = new BLL.Rel_Fechamento_Comissionado();
                        obj.Filial = short.Parse(dr[0].ToString());
                        obj.Data = DateTime.Parse(dr[1].ToString());
                        obj.Produto__Codigo = dr[2].ToString();
                        obj.Produto__Nome = dr[3].ToString();
                        obj.Sequencia = int.Parse(dr[4].ToString());
                        obj.Qtde = decimal.Parse(dr[5].ToString());
                        obj.Valor = decimal.Parse(dr[6].ToString());
                        obj.Cliente__Codigo = long.Parse(dr[7].ToString());
                        obj.Cliente__Nome = dr[8].ToString();
                        obj.Observacao = dr[9].ToString();
                        lst.Add(obj);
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
            return lst;
        }
    }
}
