/*
 * Reads and writes rows of Codigos_da_Grade, where each grade code belongs to an original product
 * code and carries a size, a color and two supplier codes. It also reads per-branch stock rows
 * joined to size and color names. Every method is static and opens its own SqlConnection, from
 * Dados.StringDeConexao except in list, which takes the connection string from its caller. Each
 * method closes its connection in finally and rethrows any error unchanged, so callers see the
 * original SqlException or parse exception.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using BLL;
using System.Collections.Generic;

namespace DAL
{
    public class ProdutosGrade
    {
        /// <summary>
        /// Adds one grade row with all six columns taken from o. A duplicate key or constraint
        /// violation surfaces as the SqlException from ExecuteNonQuery, after the connection has
        /// been closed.
        /// </summary>
        public static void insert(BLL.ProdutosGrade o)
        {

            SqlConnection Base = new SqlConnection(Dados.StringDeConexao);
            SqlCommand Command = Base.CreateCommand();
            string Insert_Query;
            Insert_Query = "INSERT INTO Codigos_da_Grade (Codigo, Codigo_Original, Tamanho, Cor, Codigo_Fornecedor1, Codigo_Fornecedor2) " +
                                               "VALUES (@Codigo, @Codigo_Original, @Tamanho, @Cor, @Codigo_Fornecedor1, @Codigo_Fornecedor2)";
            try
            {
                Base.Open();
                Command.CommandText = Insert_Query;
                Command.Parameters.AddWithValue("@Codigo", o.Codigo);
                Command.Parameters.AddWithValue("@Codigo_Original", o.Codigo_Original);
                Command.Parameters.AddWithValue("@Tamanho", o.Tamanho);
                Command.Parameters.AddWithValue("@Cor", o.Cor);
                Command.Parameters.AddWithValue("@Codigo_Fornecedor1", o.Codigo_Fornecedor1);
                Command.Parameters.AddWithValue("@Codigo_Fornecedor2", o.Codigo_Fornecedor2);
                Command.ExecuteNonQuery();
            }
            catch { throw; }
            finally
            {
                Base.Close();
            }
        }

        /// <summary>
        /// Changes only the two supplier codes of the row whose Codigo matches o.Codigo, leaving
        /// size, color and original code as stored. A code with no row updates nothing and raises
        /// no error.
        /// </summary>
        public static void update(BLL.ProdutosGrade o)
        {

            SqlConnection Base = new SqlConnection(Dados.StringDeConexao);
            SqlCommand Command = Base.CreateCommand();
            string Insert_Query = "UPDATE Codigos_da_Grade SET Codigo_Fornecedor1 = @Codigo_Fornecedor1, Codigo_Fornecedor2 = @Codigo_Fornecedor2 WHERE (Codigo = @Codigo)";
            try
            {
                Base.Open();
                Command.CommandText = Insert_Query;
                Command.Parameters.AddWithValue("@Codigo_Fornecedor1", o.Codigo_Fornecedor1);
                Command.Parameters.AddWithValue("@Codigo_Fornecedor2", o.Codigo_Fornecedor2);
                Command.Parameters.AddWithValue("@Codigo", o.Codigo);
                Command.ExecuteNonQuery();
            }
            catch { throw; }
            finally
            {
                Base.Close();
            }
        }

        /// <summary>
        /// Returns true when at least one grade row has this code, so a count of 1 gives true and a
        /// count of 0 gives false.
        /// </summary>
        public static bool valid(string codigo_grade)
        {
            bool o = false;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {

                try
                {
                    SqlCommand Select_Query = new SqlCommand("SELECT COUNT(Codigo) AS Expr1 FROM Codigos_da_Grade WHERE (Codigo = @Codigo)", Base);
                    Select_Query.Parameters.AddWithValue("@Codigo", codigo_grade);
                    Base.Open();
                    // COUNT comes back as an int and is parsed into a short, so a count above
                    // 32767 throws OverflowException instead of returning.
                    short q = short.Parse(Select_Query.ExecuteScalar().ToString());
                    if (q > 0)
                        o = true;
                    else
                        o = false;
                }

                catch { throw; }
                finally
                {
                    Base.Close();
                }
            }
            return o;

        }

        /// <summary>
        /// Lists every grade row of one original product code, in the order the server returns
        /// them. It uses the connection string passed in conx rather than the shared one, and an
        /// unknown code yields an empty list.
        /// </summary>
        public static List<BLL.ProdutosGrade> list(string codigo_sem_grade, String conx)
        {
            List<BLL.ProdutosGrade> Lista = new List<BLL.ProdutosGrade>();
            SqlDataReader Reader = null;
            using (SqlConnection Base = new SqlConnection(conx))
            {

                try
                {
                    SqlCommand Select_Query = new SqlCommand
                    ("SELECT Codigo, Codigo_Original, Tamanho, Cor, Codigo_Fornecedor1, Codigo_Fornecedor2 FROM Codigos_da_Grade " +
                      "WHERE Codigo_Original = @Codigo_Original", Base);
                    Select_Query.Parameters.AddWithValue("@Codigo_Original", codigo_sem_grade);
                    Base.Open();
                    // With CloseConnection the connection is tied to the reader's lifetime, and
                    // the finally block closes Base itself once reading ends or fails.
                    Reader = Select_Query.ExecuteReader(CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        BLL.ProdutosGrade o = new BLL.ProdutosGrade();
                        o.Codigo = Reader[0].ToString();
                        o.Codigo_Original = Reader[1].ToString();
                        // Size and color are parsed through their text form, so a NULL column,
                        // which reads as an empty string, throws FormatException.
                        o.Tamanho = short.Parse(Reader[2].ToString());
                        o.Cor = short.Parse(Reader[3].ToString());
                        o.Codigo_Fornecedor1 = Reader[4].ToString();
                        o.Codigo_Fornecedor2 = Reader[5].ToString();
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
        /// Builds one entry per stock row of a product at one branch, with size and color names,
        /// ordered by size name and then color name. The inner joins drop rows whose size or color
        /// code has no match in Tamanhos or Cores.
        /// </summary>
        public static List<BLL.ProdutosGrade> listGradeEstoque(string codigo, int filial)
        {


            List<BLL.ProdutosGrade> Lista = new List<BLL.ProdutosGrade>();
            SqlDataReader Reader = null;
            using (SqlConnection Base = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string Select_Query = "SELECT     Estoque_Atual.Produto, Estoque_Atual.Tamanho, Estoque_Atual.Cor, Tamanhos.Nome AS tamnome, Cores.Nome AS cornome, Estoque_Atual.Estoque_Atual " +
                                                     "FROM         Estoque_Atual INNER JOIN " +
                                                               "Tamanhos ON Estoque_Atual.Tamanho = Tamanhos.Codigo INNER JOIN " +
                                                               "Cores ON Estoque_Atual.Cor = Cores.Codigo " +
                                         "WHERE     (Estoque_Atual.Produto = @Produto) AND (Estoque_Atual.Filial = @Filial) " +
                                      "ORDER BY tamnome, cornome";
                    SqlCommand all = new SqlCommand(Select_Query, Base);
                    Base.Open();
                    all.Parameters.AddWithValue("@Produto", codigo);
                    all.Parameters.AddWithValue("@Filial", filial);
                    Reader = all.ExecuteReader(CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        BLL.ProdutosGrade o = new BLL.ProdutosGrade();


                        o.Tamanho = int.Parse(Reader[1].ToString());
                        o.Cor = int.Parse(Reader[2].ToString());
                        // The grade code is rebuilt as the product code followed by size and
                        // color, each padded to three digits. For example, product A10 with size 5
                        // and color 12 gives A10005012, and a value of 1000 or more takes four
                        // digits for its part.
                        o.Codigo = Reader[0].ToString()+o.Tamanho.ToString("000")+o.Cor.ToString("000");
                        o.TamanhoNome = Reader[3].ToString();
                        o.CorNome = Reader[4].ToString();
                        o.Estoque_Atual = decimal.Parse(Reader[5].ToString());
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
    }
}
