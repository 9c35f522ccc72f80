/*
 * Inserts, updates and loads product rows in Produtos through NFe_Produto. set and up write the
 * object's fields. The two get overloads read a product back through the shared positional fill,
 * and the second one appends a size name and a colour name to the product's names.
 */
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    public class NFe_ProdutoDAL
    {
        /// <summary>
        /// Inserts a product with eight columns. Codigo_Ordenacao repeats Codigo and Tipo is fixed
        /// to "N", so neither value is taken from separate fields of o.
        /// </summary>
        public static void set(NFe_Produto o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"INSERT INTO Produtos (Codigo, Codigo_Ordenacao, 
                        Tipo, Fracionado, Nome, Unidade_Venda, Classe_Imposto, NFe_NCM) 
                        VALUES (@Codigo, @Codigo_Ordenacao, 
                        @Tipo, @Fracionado, @Nome, @Unidade_Venda, @Classe_Imposto, @NFe_NCM)", cn);
                    cm.Parameters.AddWithValue("@Codigo", o.Codigo);
                    cm.Parameters.AddWithValue("@Codigo_Ordenacao", o.Codigo);
                    cm.Parameters.AddWithValue("@Tipo", "N");
                    // Fracionado is written only on insert; up leaves the stored value as it is.
                    cm.Parameters.AddWithValue("@Fracionado", o.Fracionado);
                    cm.Parameters.AddWithValue("@Nome", o.Nome);
                    cm.Parameters.AddWithValue("@Unidade_Venda", o.Unidade_Venda);
                    cm.Parameters.AddWithValue("@Classe_Imposto", o.Classe_Imposto);
                    cm.Parameters.AddWithValue("@NFe_NCM", o.NCM);
                    cn.Open();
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
        /// Updates name, sale unit, tax class and NCM for an existing Codigo. If the code is not
        /// found, no row changes and nothing reports it, since the ExecuteNonQuery count is
        /// ignored.
        /// </summary>
        public static void up(NFe_Produto o)
        {
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"UPDATE Produtos SET Nome = @Nome, 
                        Unidade_Venda = @Unidade_Venda, 
                        Classe_Imposto = @Classe_Imposto, NFe_NCM = @NFe_NCM
                        WHERE (Codigo = @Codigo)", cn);
                    cm.Parameters.AddWithValue("@Codigo", o.Codigo);
                    cm.Parameters.AddWithValue("@Nome", o.Nome);
                    cm.Parameters.AddWithValue("@Unidade_Venda", o.Unidade_Venda);
                    cm.Parameters.AddWithValue("@Classe_Imposto", o.Classe_Imposto);
                    cm.Parameters.AddWithValue("@NFe_NCM", o.NCM);
                    cn.Open();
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
        /// Shared by both get overloads, whose SELECT lists keep the same eight columns in the same
        /// order. Classe_Imposto and Fracionado are parsed, so a NULL in either makes Parse throw.
        /// </summary>
        private static NFe_Produto fill(SqlDataReader dr)
        {
            NFe_Produto c = new NFe_Produto();
            c.Codigo = dr[0].ToString();
            c.Nome = dr[1].ToString();
            c.Unidade_Venda = dr[2].ToString();
            c.Classe_Imposto = short.Parse(dr[3].ToString());
            c.NCM = dr[4].ToString();
            c.Fracionado = bool.Parse(dr[5].ToString());
            c.Nome_Nota = dr[6].ToString();
            c.EAN = dr[7].ToString();
            return c;
        }

        /// <summary>
        /// Returns a blank NFe_Produto when the code is not found; otherwise only the first row
        /// read is kept.
        /// </summary>
        public static NFe_Produto get(string codigo)
        {
            NFe_Produto temp = new NFe_Produto();
            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cm = new SqlCommand(@"SELECT Codigo, Nome, Unidade_Venda, Classe_Imposto,
                        NFe_NCM, Fracionado, Nome_Nota, EAN 
                        FROM Produtos WHERE (Codigo = @Codigo)", cn);
                    cm.Parameters.AddWithValue("@Codigo", codigo);
                    cn.Open();
                    dr = cm.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while(dr.Read())
                    {
                        temp = NFe_ProdutoDAL.fill(dr);
                        break;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                    cn.Close();
                }
            }
            return temp;
        }

        /// <summary>
        /// Loads a product as sold in a given size and colour. The CROSS JOIN with three equality
        /// filters combines the matching product, size and colour rows. For example, product "100"
        /// with size 2 and colour 5 gives a Nome made of the product name, a space, size 2's name,
        /// a space and colour 5's name. If any code has no row, the join is empty and a blank
        /// NFe_Produto is returned.
        /// </summary>
        public static NFe_Produto get(string codigo, short tamanho, short cor)
        {
            NFe_Produto temp = new NFe_Produto();
            SqlDataReader dr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // Both concatenated columns share the alias Expr3, which does not matter
                    // because fill reads by index, not by name.
                    SqlCommand cm = new SqlCommand(@"SELECT Produtos.Codigo, Produtos.Nome + ' ' + Tamanhos.Nome + ' ' + 
                        Cores.Nome AS Expr3, Produtos.Unidade_Venda, Produtos.Classe_Imposto, 
                        Produtos.NFe_NCM, Produtos.Fracionado, Produtos.Nome_Nota + ' ' + Tamanhos.Nome + ' ' + 
                        Cores.Nome AS Expr3, Produtos.EAN
                        FROM Produtos CROSS JOIN Tamanhos CROSS JOIN Cores
                        WHERE (Produtos.Codigo = @Codigo) AND (Tamanhos.Codigo = @Tam) AND (Cores.Codigo = @Cor)", cn);
                    cm.Parameters.AddWithValue("@Codigo", codigo);
                    cm.Parameters.AddWithValue("@Tam", tamanho);
                    cm.Parameters.AddWithValue("@Cor", cor);
                    cn.Open();
                    dr = cm.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while(dr.Read())
                    {
                        temp = NFe_ProdutoDAL.fill(dr);
                        break;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (dr != null)
                        dr.Close();
                    cn.Close();
                }
            }
            return temp;
        }
    }
}
