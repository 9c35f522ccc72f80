/*
 * Supplies data for a stock analysis report: the list of active products, the stock of one product
 * at each branch, and the quantity sold of one product in a period. Each static method opens its
 * own connection, closes it in finally and rethrows errors unchanged. listProdutos and listVenda
 * splice a caller-supplied SQL fragment into their query text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace DAL
{
    public class Rel_Analise_EstoqueDAL
    {
        /// <summary>
        /// Lists active products ordered by name. filtro is placed as is between the WHERE
        /// condition and ORDER BY, so it must be empty or a condition that begins with AND or OR.
        /// </summary>
        public static List<BLL.Rel_Analise_Estoque> listProdutos(string filtro)
        {
            List<BLL.Rel_Analise_Estoque> Lista = new List<BLL.Rel_Analise_Estoque>();
            SqlDataReader Reader = null;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string Select_Query = "SELECT Produtos.Codigo, Produtos.Nome, Custo1 FROM Produtos " +
                                   "WHERE (Inativo = @Inativo) "+filtro+
                                " ORDER BY Nome";
                    SqlCommand all = new SqlCommand(Select_Query, Base);
                    all.Parameters.AddWithValue("@Inativo", false);
                    Base.Open();
                    Reader = all.ExecuteReader(CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        BLL.Rel_Analise_Estoque o = new BLL.Rel_Analise_Estoque();
                        // The typed getters need the columns to be text and decimal, and a NULL
                        // name or Custo1 throws SqlNullValueException.
                        o.Produto__Codigo = Reader.GetString(0);
                        o.Produto__Nome = Reader.GetString(1);
                        o.Custo1 = Reader.GetDecimal(2);
                        Lista.Add(o);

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
        /// Returns one entry per branch row of Estoque_Atual for the product, or an empty list when
        /// the product has no stock rows.
        /// </summary>
        public static List<BLL.Item_Rel_Analise_Estoque> listEstoque(string codigo)
        {
            List<BLL.Item_Rel_Analise_Estoque> Lista = new List<BLL.Item_Rel_Analise_Estoque>();
            SqlDataReader Reader = null;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string Select_Query = "SELECT Filial, Estoque_Atual FROM Estoque_Atual " +
                                   "WHERE (Produto = @Produto)"; 
                    SqlCommand all = new SqlCommand(Select_Query, Base);
                    all.Parameters.AddWithValue("@Produto", codigo);
                    Base.Open();
                    Reader = all.ExecuteReader(CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        BLL.Item_Rel_Analise_Estoque o = new BLL.Item_Rel_Analise_Estoque();
                        // GetInt16 requires Filial to be a smallint column, and any other type
                        // throws InvalidCastException.
                        o.filial = Reader.GetInt16(0);
                        o.valor = Reader.GetDecimal(1);
                        Lista.Add(o);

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
        /// Totals Saida over the sales and returns of one product between the two dates, both ends
        /// included, and ISNULL turns an empty set into 0. filtro is appended after the last
        /// condition, so it must be empty or start with AND or OR.
        /// </summary>
        public static decimal listVenda(string codigo, DateTime datain, DateTime datafn, string filtro)
        {
            decimal Lista = 0;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string Select_Query = "SELECT ISNULL(SUM(Saida), 0) AS Expr1 FROM Mov_Produtos " +
                        "WHERE (Produto = @Produto) AND (Data BETWEEN @DataIN AND @DataFN) AND " +
                        "(Tipo_Movimento = @TipoVND OR Tipo_Movimento = @TipoDEV) " + filtro;
                    SqlCommand all = new SqlCommand(Select_Query, Base);
                    all.Parameters.AddWithValue("@Produto", codigo);
                    all.Parameters.AddWithValue("@DataIN", datain);
                    all.Parameters.AddWithValue("@DataFN", datafn);
                    all.Parameters.AddWithValue("@TipoVND", "VND");
                    all.Parameters.AddWithValue("@TipoDEV", "DEV");
                    Base.Open();
                    // Only Saida is summed, so a DEV row counts through its Saida column and never
                    // through its Entrada.
                    Lista = decimal.Parse(all.ExecuteScalar().ToString());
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
