/*
 * Supplies the per-product report of closed service orders of one fixed Tipo within a date range.
 * listProdGrupo returns the distinct products of one product group that had such orders.
 * listOneProduto looks up a single product's code and name. listOS lists one product's matching
 * orders with date, number, reported problem and total value. Each call opens its own connection
 * from Dados.StringDeConexao and returns a new list, so the methods share no state.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System;

namespace DAL
{
    /// <summary>
    /// Data access for the report of closed service orders of type "Manut Dalritix", grouped by
    /// product.
    /// </summary>
    public class Rel_Prod_Assistencias
    {
        /// <summary>
        /// DISTINCT leaves one row per product even when it has many orders, and the rows are
        /// sorted by product code. The Fechada, date and Tipo filters are the same ones listOS
        /// applies, so each code returned here has at least one order that listOS lists for the
        /// same dates.
        /// </summary>
        public static List<BLL.Rel_Prod_Assistencia> listProdGrupo(DateTime datain, DateTime datafn, Int16 grupo)
        {
            var lst = new List<BLL.Rel_Prod_Assistencia>();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string myselect = "SELECT DISTINCT Ordem_Servico.Codigo_Produto, Produtos.Nome " +
                                      "FROM Ordem_Servico INNER JOIN Produtos ON Ordem_Servico.Codigo_Produto = " +
                                      "Produtos.Codigo WHERE (Ordem_Servico.Fechada = @Fechada) AND (Ordem_Servico.Data " +
                                      "BETWEEN @DataIN AND @DataFN) AND (Ordem_Servico.Tipo = @Tipo) AND " +
                                      "(Produtos.Grupo = @Grupo) ORDER BY Ordem_Servico.Codigo_Produto";
                    SqlCommand cmd = new SqlCommand(myselect, cn);
                    cmd.Parameters.AddWithValue("@Fechada", true);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Tipo", "Manut Dalritix");
                    cmd.Parameters.AddWithValue("@Grupo", grupo);
                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        BLL.Rel_Prod_Assistencia obj = new BLL.Rel_Prod_Assistencia();
                        obj.CodProduto = dr[0].ToString();
                        obj.NomeProduto = dr[1].ToString();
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
        /// Matches Codigo exactly and returns an empty list when no product has that code. Only
        /// CodProduto and NomeProduto are filled on the returned objects.
        /// </summary>
        public static List<BLL.Rel_Prod_Assistencia> listOneProduto(string codprod)
        {
            var lst = new List<BLL.Rel_Prod_Assistencia>();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string myselect = "SELECT Codigo, Nome FROM Produtos WHERE (Codigo = @Codigo) ORDER BY Nome";
                    SqlCommand cmd = new SqlCommand(myselect, cn);
                    cmd.Parameters.AddWithValue("@Codigo", codprod);
                    cn.Open();
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        BLL.Rel_Prod_Assistencia obj = new BLL.Rel_Prod_Assistencia();
                        obj.CodProduto = dr[0].ToString();
                        obj.NomeProduto = dr[1].ToString();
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
        /// Lists the closed "Manut Dalritix" orders of one product in the date range.
        /// </summary>
        public static List<BLL.Rel_Prod_Assistencia> listOS(DateTime datain, DateTime datafn, string codprod )
        {
            var lst = new List<BLL.Rel_Prod_Assistencia>();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {

                    // The three problem columns are joined with single spaces into
                    // ProblemaRelatado. Under SQL Server's default concatenation setting, a NULL
                    // in any of them makes the whole expression NULL, and that NULL reaches the
                    // object as an empty string.
                    string myselect = "SELECT Data, Sequencia, Problema1 + ' ' + Problema2 + ' ' + Problema3 AS ProblemaRelatado, " +
                                      "Valor_Total FROM Ordem_Servico WHERE (Fechada = @Fechada) AND (Data BETWEEN @DataIN AND @DataFN) " +
                                      "AND (Tipo = @Tipo) AND (Codigo_Produto = @Codigo_Produto)";
                    SqlCommand cmd = new SqlCommand(myselect, cn);
                    cmd.Parameters.AddWithValue("@Fechada", true);
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Tipo", "Manut Dalritix");
                    cmd.Parameters.AddWithValue("@Codigo_Produto", codprod);
                    cn.Open();
                    // No finally block follows, so the connection is released when the using block
                    // disposes it as the method exits.
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        BLL.Rel_Prod_Assistencia obj = new BLL.Rel_Prod_Assistencia();
                        // Sequencia fills NumOS and Valor_Total fills Valor. A NULL in a parsed
                        // column becomes an empty string, Parse throws, and the exception
                        // propagates to the caller.
                        obj.Data = DateTime.Parse(dr[0].ToString());
                        obj.NumOS = int.Parse(dr[1].ToString());
                        obj.ProblemaRelatado = dr[2].ToString();
                        obj.Valor = decimal.Parse(dr[3].ToString());
                        lst.Add(obj);
                    }
                }
                catch
                {
                    throw;
                }
            }
            return lst;
        }

    }
}
