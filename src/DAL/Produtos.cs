/*
 * Reads and writes rows of the Produtos table and a few related tables (Estoque_Atual,
 * Mov_Produtos, Produtos_Custo, Codigos_da_Grade) through ADO.NET SqlClient commands. Nearly every
 * method opens its own SqlConnection from Dados.StringDeConexao, runs one statement, copies reader
 * columns by position into Produto objects, and closes the connection in a finally block. The
 * overloads that take a SqlConnection and a CommittableTransaction instead use the caller's open
 * connection and leave opening, committing and closing to the caller. Values travel as command
 * parameters; column or table names pass through validarIdentificador, while the filtro arguments
 * of the two filter listings go into the SQL text as given. Error handling differs by method: some
 * rethrow, some drop the exception and return an empty or partial result, several return an
 * "Error: " string, and two show a MessageBox.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using BLL;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;

namespace DAL
{
    /// <summary>
    /// Holds no instance state, since the constructor is empty. Every method builds its own
    /// command, and all but the overloads that receive a SqlConnection also build their own
    /// connection, so members can be called in any order and on any instance. Column positions in
    /// each SELECT list are tied to the dr[n] indexes that follow it. Adding, removing or
    /// reordering a column in a query therefore means renumbering every read below it.
    /// </summary>
    public class Produtos
    {        
        public Produtos()
        {
        }

        /// <summary>
        /// Checks names that are spliced into SQL text, because a column or table name cannot be
        /// passed as a command parameter. The pattern accepts one or more word characters (letters,
        /// digits, underscore), dots and square brackets, and nothing else. "Preco3" and
        /// "dbo.[Produtos]" pass, while "Preco3 " with a trailing space, "a;b" or an empty string
        /// throw ArgumentException. The input comes back unchanged, so the call can sit inline
        /// inside the string concatenation.
        /// </summary>
        private static string validarIdentificador(string nome)
        {
            // A null name makes Regex.IsMatch throw ArgumentNullException before the pattern is
            // tried.
            if (!Regex.IsMatch(nome, @"^[\w\.\[\]]+$"))
                throw new ArgumentException("Nome de campo ou tabela inválido: " + nome);
            return nome;
        }

        #region LISTAR_DADOS

        /// <summary>
        /// Returns code, name and the four classification codes of every product whose joined row
        /// satisfies filtro, sorted by Nome. filtro is inserted verbatim after WHERE, so it must be
        /// a complete SQL boolean expression over the joined tables, for example "Produtos.Classe =
        /// 3". An empty string leaves a bare WHERE and the command fails. All four joins are INNER,
        /// so a product whose Classe, SubClasse, Grupo or Familia has no matching row in its own
        /// table never appears, whatever the filter.
        /// </summary>
        public List<Produto> listProdutosPorFiltros(string filtro)
        {
            List<Produto> lista = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string query = "SELECT " +
                        "Produtos.Codigo, Produtos.Nome, Produtos.Classe, " +
                        "Produtos.Subclasse, Produtos.Grupo, Produtos.Familia " +
                        "FROM Produtos INNER JOIN Classes " +
                        "ON Produtos.Classe = Classes.Codigo INNER JOIN " +
                        " Subclasses ON Produtos.SubClasse = Subclasses.Codigo INNER JOIN " +
                        "Grupos ON Produtos.Grupo = Grupos.Codigo INNER JOIN " +
                        "Familias ON Produtos.Familia = Familias.Codigo " +
                        "WHERE " + filtro + " ORDER BY Nome";
                    
                    SqlCommand cmdLista = new SqlCommand(query, conexaoSql);
                    conexaoSql.Open();

                    // CloseConnection ties the connection to the reader's lifetime. The reader is
                    // not closed explicitly here, so the Close in finally and the disposal at the
                    // end of the using block are what end the connection.
                    dr = cmdLista.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        // Reads go by position, not by name: index 0 is Produtos.Codigo and index
                        // 5 is Produtos.Familia, in the order of the SELECT list above.
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        // short.Parse works on the text form of the value. A NULL classification
                        // column becomes an empty string and throws FormatException, and a value
                        // outside -32768..32767 throws OverflowException. Either exception reaches
                        // the caller through the rethrowing catch.
                        p.Classe.Codigo = short.Parse(dr[2].ToString());
                        p.Subclasse.Codigo = short.Parse(dr[3].ToString());
                        p.Grupo.Codigo = short.Parse(dr[4].ToString());
                        p.Familia.Codigo = short.Parse(dr[5].ToString());
                        lista.Add(p);
                    }
                }
                catch
                {
                    // The bare throw keeps the original stack trace, and the finally below still
                    // closes the connection while the exception leaves the method.
                    throw;
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return lista;
        }

        /// <summary>
        /// Works like listProdutosPorFiltros but also sums Estoque_Atual over all stock rows of
        /// each product and keeps only products whose Inativo is false. filtro goes after HAVING,
        /// not WHERE. It may therefore reference only grouped columns (the six Produtos columns and
        /// Inativo) or aggregates, e.g. "Produtos.Classe = 3" or "SUM(Estoque_Atual.Estoque_Atual)
        /// &gt; 0". The inner join to Estoque_Atual drops products that have no stock row at all.
        /// </summary>
        public List<Produto> listProdutosClassificador(string filtro)
        {
            List<Produto> lista = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // ISNULL turns a sum over only NULL stock values into 0, so column 6 is never
                    // NULL and decimal.Parse at index 6 receives a number. Produtos.Inativo is
                    // grouped although it is not selected, so that the HAVING clause can test it.
                    string query = @"SELECT     Produtos.Codigo, Produtos.Nome, Produtos.Classe, Produtos.SubClasse, Produtos.Grupo, Produtos.Familia,
                       ISNULL(SUM(Estoque_Atual.Estoque_Atual), 0)
                       AS TotalEstoque 
                    FROM         Produtos INNER JOIN
                       Classes ON Produtos.Classe = Classes.Codigo INNER JOIN
                       Subclasses ON Produtos.SubClasse = Subclasses.Codigo INNER JOIN
                       Grupos ON Produtos.Grupo = Grupos.Codigo INNER JOIN
                       Familias ON Produtos.Familia = Familias.Codigo INNER JOIN
                       Estoque_Atual ON Produtos.Codigo = Estoque_Atual.Produto
                    GROUP BY Produtos.Codigo, Produtos.Nome, Produtos.Classe, Produtos.SubClasse, 
                       Produtos.Grupo, Produtos.Familia, Produtos.Inativo
                    HAVING " + filtro + " AND (Inativo = @Inativo) ORDER BY Nome";
                    
                    SqlCommand cmdLista = new SqlCommand(query, conexaoSql);
                    // Bound to false, so only groups whose Inativo bit is 0 survive the HAVING
                    // clause that follows the caller's filter.
                    cmdLista.Parameters.AddWithValue("@Inativo", false);
                    conexaoSql.Open();

                    dr = cmdLista.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        p.Classe.Codigo = short.Parse(dr[2].ToString());
                        p.Subclasse.Codigo = short.Parse(dr[3].ToString());
                        p.Grupo.Codigo = short.Parse(dr[4].ToString());
                        p.Familia.Codigo = short.Parse(dr[5].ToString());
                        // ToString and decimal.Parse both use the current culture, so the round
                        // trip keeps the value. The alias TotalEstoque is not used; only the
                        // position counts.
                        p.Estoque_Atual = decimal.Parse(dr[6].ToString());
                        lista.Add(p);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return lista;
        }

        public static decimal getPreco(string produto, string tabelapreco)
        {
            decimal retorno = 0;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                string queryPreco = "SELECT " + validarIdentificador(tabelapreco) + " FROM Produtos WHERE (Produtos.Codigo = @Codigo)";
                SqlCommand cmdPreco = new SqlCommand(queryPreco, conexaoSql);
                cmdPreco.Parameters.AddWithValue("@Codigo", produto);
                conexaoSql.Open();
                // The code must exist and the column must hold a value. With no matching row,
                // ExecuteScalar returns null and ToString throws NullReferenceException. A NULL
                // price arrives as DBNull, whose empty text makes decimal.Parse throw. Either the
                // parse succeeds or an exception leaves, so the initial 0 never reaches the
                // caller.
                retorno = decimal.Parse(cmdPreco.ExecuteScalar().ToString());
            }
            return retorno;
        }

        /// <summary>
        /// Lists code and name of products whose Inativo is false, sorted by name. The catch only
        /// closes the connection and drops the exception. A failure therefore returns whatever rows
        /// were read before it, possibly an empty list, with nothing to tell the caller.
        /// </summary>
        public static List<Produto> listProdutos()
        {
            List<Produto> produtos = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string query = "SELECT Codigo, Nome FROM Produtos WHERE " +
                            "(Inativo = @Inativo) ORDER BY Nome";

                    SqlCommand cmd = new SqlCommand(query, conexao);
                    cmd.Parameters.AddWithValue("@Inativo", false);

                    conexao.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();

                        produtos.Add(p);
                    }
                }
                catch
                {
                    conexao.Close();
                }
                finally
                {
                    conexao.Close();
                }
            }
            return produtos;
        }

        /// <summary>
        /// Returns full rows of products changed since data_alteracao, read through the connection
        /// string conx that the caller supplies instead of Dados.StringDeConexao. A row qualifies
        /// if any of Data_Alteracao, Data_Alteracao_Preco or Data_Cadastro is on or after the given
        /// moment. A product whose price date moved past the cutoff is included even if its other
        /// dates are older. Every numeric, bit and date column read below must be non-NULL: the
        /// empty text of a NULL makes its Parse throw, and the catch rethrows.
        /// </summary>
        public static List<Produto> listProdutos(DateTime data_alteracao, string conx)
        {
            List<Produto> produtos = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexao = new SqlConnection(conx))
            {
                try
                {
                    // Familia comes before Grupo in this SELECT list (indexes 4 and 5), unlike the
                    // other queries in this class, and the reads below follow that order.
                    string query = "SELECT Codigo, Nome, Classe, SubClasse, Familia, Grupo, Preco1, Custo1, Classe_Imposto, Tipo, " +
                    "Fracionado, Unidade_Venda, Codigo_Fornecedor1, Codigo_Fornecedor2, Custo2, Custo3, Custo4, Custo5, " +
                    "Custo6, Custo7, Custo8, Custo9, Custo10, Preco2, Preco3, Preco4, Preco5, Preco6, Preco7, Preco8, Preco9, Preco10, " +
                    "Preco11, Preco12, Preco13, Preco14, Preco15, Inativo, Codigo_Ordenacao, Nome_Nota, " +
                    "Data_Alteracao, Data_Alteracao_Preco, Data_Cadastro, NFe_NCM FROM Produtos WHERE (Data_Alteracao >= @Data_Alteracao) OR " +
                    "(Data_Alteracao_Preco >= @Data_Alteracao) OR (Data_Cadastro >= @Data_Alteracao)";

                    SqlCommand cmd = new SqlCommand(query, conexao);
                    cmd.Parameters.AddWithValue("@Data_Alteracao", data_alteracao);

                    conexao.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        p.Classe.Codigo = short.Parse(dr[2].ToString());
                        p.Subclasse.Codigo = short.Parse(dr[3].ToString());
                        p.Familia.Codigo = short.Parse(dr[4].ToString());
                        p.Grupo.Codigo = short.Parse(dr[5].ToString());
                        p.Preco1 = decimal.Parse(dr[6].ToString());
                        p.Custo1 = decimal.Parse(dr[7].ToString());
                        p.Classe_Imposto = int.Parse(dr[8].ToString());
                        p.Tipo = dr[9].ToString();
                        // A bit column comes back as a bool whose text is "True" or "False", which
                        // bool.Parse accepts. The same holds for Inativo at index 37.
                        p.Fracionado = bool.Parse(dr[10].ToString());
                        p.Unidade_Venda = dr[11].ToString();
                        p.Codigo_Fornecedor1 = dr[12].ToString();
                        p.Codigo_Fornecedor2 = dr[13].ToString();
                        p.Custo2 = decimal.Parse(dr[14].ToString());
                        p.Custo3 = decimal.Parse(dr[15].ToString());
                        p.Custo4 = decimal.Parse(dr[16].ToString());
                        p.Custo5 = decimal.Parse(dr[17].ToString());
                        p.Custo6 = decimal.Parse(dr[18].ToString());
                        p.Custo7 = decimal.Parse(dr[19].ToString());
                        p.Custo8 = decimal.Parse(dr[20].ToString());
                        p.Custo9 = decimal.Parse(dr[21].ToString());
                        p.Custo10 = decimal.Parse(dr[22].ToString());
                        p.Preco2 = decimal.Parse(dr[23].ToString());
                        p.Preco3 = decimal.Parse(dr[24].ToString());
                        p.Preco4 = decimal.Parse(dr[25].ToString());
                        p.Preco5 = decimal.Parse(dr[26].ToString());
                        p.Preco6 = decimal.Parse(dr[27].ToString());
                        p.Preco7 = decimal.Parse(dr[28].ToString());
                        p.Preco8 = decimal.Parse(dr[29].ToString());
                        p.Preco9 = decimal.Parse(dr[30].ToString());
                        p.Preco10 = decimal.Parse(dr[31].ToString());
                        p.Preco11 = decimal.Parse(dr[32].ToString());
                        p.Preco12 = decimal.Parse(dr[33].ToString());
                        p.Preco13 = decimal.Parse(dr[34].ToString());
                        p.Preco14 = decimal.Parse(dr[35].ToString());
                        p.Preco15 = decimal.Parse(dr[36].ToString());
                        p.Inativo = bool.Parse(dr[37].ToString());
                        p.Codigo_Ordenacao = dr[38].ToString();
                        p.Nome_Nota = dr[39].ToString();
                        // DateTime.Parse reads text produced by DateTime.ToString under the same
                        // current culture, so the value round-trips to the second. Fractional
                        // seconds are lost, because the default format does not print them.
                        p.Data_Alteracao = DateTime.Parse(dr[40].ToString());
                        p.Data_Alteracao_Preco = DateTime.Parse(dr[41].ToString());
                        p.Data_Cadastro = DateTime.Parse(dr[42].ToString());
                        p.NFe_NCM= dr[43].ToString();

                        produtos.Add(p);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return produtos;
        }

        /// <summary>
        /// Returns active products found by name, code or supplier code, sorted by name. AND binds
        /// tighter than OR, so the WHERE has three branches, each limited to Inativo false. The
        /// first branch needs a name that starts with nome and contains busca2 anywhere. The second
        /// needs Codigo equal to nome, and the third needs Codigo_Fornecedor1 equal to nome. For
        /// nome "PAR" and busca2 "INOX", "PARAFUSO INOX" matches the first branch, and a product
        /// whose code is exactly "PAR" matches the second. Only products with a matching Classes
        /// row are returned.
        /// </summary>
        public static List<Produto> listProdutoPorNome(string nome, string busca2)
        {
            List<Produto> produtos = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string query = "SELECT Produtos.Codigo, Produtos.Nome, Tipo, Classes.Nome as classenome, Produtos.Preco1, "+
                        "Produtos.Obs, Produtos.Localizacao FROM Produtos " +
                        "INNER JOIN Classes ON Produtos.Classe = Classes.Codigo "+
                        "WHERE (Produtos.Nome LIKE @Nome) " +
                        "AND (Produtos.Nome LIKE @Nome2) AND (Produtos.Inativo = @Inativo) " +
                        "OR (Produtos.Inativo = @Inativo) AND (Produtos.Codigo = @Codigo) " +
                        "OR (Produtos.Inativo = @Inativo) AND (Codigo_Fornecedor1 = @Codigo_Fornecedor1)" +
                        "ORDER BY Produtos.Nome";

                    SqlCommand cmd = new SqlCommand(query, conexao);
                    // nome is used here as a prefix pattern and below as an exact value for
                    // @Codigo and @Codigo_Fornecedor1. An empty busca2 gives "%%", which matches
                    // any non-NULL name, so the first branch reduces to the prefix test. A % or _
                    // inside the search text acts as a LIKE wildcard.
                    cmd.Parameters.AddWithValue("@Nome", nome+"%");
                    cmd.Parameters.AddWithValue("@Nome2", "%"+busca2+"%");
                    cmd.Parameters.AddWithValue("@Inativo", false);
                    cmd.Parameters.AddWithValue("@Codigo", nome);
                    cmd.Parameters.AddWithValue("@Codigo_Fornecedor1", nome);

                    conexao.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        p.Tipo = dr[2].ToString();
                        p.Classe.Nome = dr[3].ToString();
                        // Preco1 must be non-NULL for decimal.Parse. Obs and Localizacao may be
                        // NULL; they become empty strings through ToString.
                        p.Preco1 = decimal.Parse(dr[4].ToString());
                        p.Obs = dr[5].ToString();
                        p.Localizacao = dr[6].ToString();

                        produtos.Add(p);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return produtos;
        }

        /// <summary>
        /// Finds products whose Codigo, or any of plugin_cod1..plugin_cod4, equals
        /// codigofabricante, and returns only code and name, in no defined order. It differs from
        /// listProdutoPorFabricante only by the extra Codigo test. A value that is one product's
        /// Codigo and another product's plugin code therefore yields both rows. The catch only
        /// closes the connection, so on failure the list built so far is returned.
        /// </summary>
        public List<Produto> listProdutoPorFabricanteRemix(string codigofabricante)
        {
            List<Produto> produtos = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string query = @"SELECT     Codigo, Nome 
                      FROM         Produtos 
                      WHERE     (Produtos.plugin_cod1 = @CodigoFornecedor) OR 
                                (plugin_cod2 = @CodigoFornecedor) OR 
                                (plugin_cod3 = @CodigoFornecedor) OR 
                                (plugin_cod4 = @CodigoFornecedor) OR 
                                (Codigo = @CodigoFornecedor)";

                    SqlCommand cmd = new SqlCommand(query, conexao);
                    cmd.Parameters.AddWithValue("@CodigoFornecedor", codigofabricante);

                    conexao.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();

                        produtos.Add(p);
                    }
                }
                catch
                {
                    conexao.Close();
                }
                finally {
                    conexao.Close();
                }
            }
            return produtos;
        }

        /// <summary>
        /// Same lookup restricted to the four plugin_cod columns. A product appears once even if
        /// the value sits in several of its columns, because each row is tested once. Errors are
        /// dropped as in the Remix variant, returning the rows read so far.
        /// </summary>
        public List<Produto> listProdutoPorFabricante(string codigofabricante)
        {
            List<Produto> produtos = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string query = @"SELECT     Codigo, Nome 
                      FROM         Produtos 
                      WHERE     (Produtos.plugin_cod1 = @CodigoFornecedor) OR 
                                (plugin_cod2 = @CodigoFornecedor) OR 
                                (plugin_cod3 = @CodigoFornecedor) OR 
                                (plugin_cod4 = @CodigoFornecedor)";

                    SqlCommand cmd = new SqlCommand(query, conexao);
                    cmd.Parameters.AddWithValue("@CodigoFornecedor", codigofabricante);

                    conexao.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();

                        produtos.Add(p);
                    }
                }
                catch
                {
                    conexao.Close();
                }
                finally
                {
                    conexao.Close();
                }
            }
            return produtos;
        }

        /// <summary>
        /// Lists products tied to supplier number fornecedor, with their stock figures at Filial 1,
        /// sorted by name. With mostrartodos true, every product that names the supplier in any of
        /// Fornecedor1..Fornecedor5 and has a Filial 1 stock row is listed. With it false, only
        /// those whose current Filial 1 stock is below their Filial 1 minimum are listed. The inner
        /// join excludes products with no Estoque_Atual row at Filial 1.
        /// </summary>
        public List<Produto> listProdutosPorFornecedor(long fornecedor, bool mostrartodos)
        {
            List<Produto> lista = new List<Produto>();
            SqlDataReader dr = null;

            using (SqlConnection conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string filiais = "";
                    if (mostrartodos)
                    {
                        // The parentheses around the five OR tests matter: without them, AND would
                        // attach the Filial 1 test only to the Fornecedor5 branch.
                        filiais = "SELECT Produtos.Codigo, Produtos.Nome, Produtos.Unidade_Venda, " +
                            "Produtos.Localizacao, Estoque_Atual.Estoque_Atual, Produtos.Custo1, " +
                            "Produtos.Preco1, Produtos.Obs, Estoque_Atual.Estoque_Minimo, " +
                            "Estoque_Atual.Estoque_Ideal " +
                            "FROM Produtos INNER JOIN " +
                            "Estoque_Atual ON Produtos.Codigo = Estoque_Atual.Produto " +
                            "WHERE ((Produtos.Fornecedor1 = @Fornecedor1) OR " +
                            "(Produtos.Fornecedor2 = @Fornecedor2) OR " +
                            "(Produtos.Fornecedor3 = @Fornecedor3) OR " +
                            "(Produtos.Fornecedor4 = @Fornecedor4) OR " +
                            "(Produtos.Fornecedor5 = @Fornecedor5)) AND " +
                            "(Estoque_Atual.Filial = 1) ORDER BY Produtos.Nome";
                    }
                    else
                    {
                        // There are no outer parentheses; the text relies on AND binding tighter
                        // than OR. It forms five branches, each requiring Filial 1, stock below
                        // minimum, and a match on one of the five supplier columns. The correlated
                        // subquery reads Estoque_Minimo for the outer row's product at Filial 1:
                        // with the inner table aliased ea, Estoque_Atual.Produto refers to the
                        // outer row. Stock 3 against minimum 5 qualifies, 5 against 5 does not,
                        // and a NULL minimum makes the comparison unknown, so that row is left
                        // out.
                        filiais = "SELECT Produtos.Codigo, Produtos.Nome, Produtos.Unidade_Venda, " +
                            "Produtos.Localizacao, Estoque_Atual.Estoque_Atual, " +
                            "Produtos.Custo1, Produtos.Preco1, Produtos.Obs, Estoque_Atual.Estoque_Minimo, " +
                            "Estoque_Atual.Estoque_Ideal FROM Produtos INNER JOIN " +
                            "Estoque_Atual ON Produtos.Codigo = Estoque_Atual.Produto " +
                            "WHERE (Produtos.Fornecedor1 = @Fornecedor1) AND (Estoque_Atual.Filial = 1) AND " +
                            "(Estoque_Atual.Estoque_Atual < " +
                                "(SELECT     Estoque_Minimo AS em " +
                                    "FROM          Estoque_Atual AS ea " +
                                    "WHERE      (Produto = Estoque_Atual.Produto) AND (Filial = 1))) " +
                           "OR (Estoque_Atual.Filial = 1) AND (Estoque_Atual.Estoque_Atual < " +
                                        "(SELECT     Estoque_Minimo AS em " +
                                        "FROM          Estoque_Atual AS ea " +
                                        "WHERE      (Produto = Estoque_Atual.Produto) AND (Filial = 1))) " +
                           "AND (Produtos.Fornecedor2 = @Fornecedor2) " +
                           "OR (Estoque_Atual.Filial = 1) AND (Estoque_Atual.Estoque_Atual < " +
                                        "(SELECT     Estoque_Minimo AS em " +
                                        "FROM          Estoque_Atual AS ea " +
                                        "WHERE      (Produto = Estoque_Atual.Produto) AND (Filial = 1))) " +
                           "AND (Produtos.Fornecedor3 = @Fornecedor3) " +
                           "OR (Estoque_Atual.Filial = 1) AND (Estoque_Atual.Estoque_Atual < " +
                                        "(SELECT     Estoque_Minimo AS em " +
                                        "FROM          Estoque_Atual AS ea " +
                                        "WHERE      (Produto = Estoque_Atual.Produto) AND (Filial = 1))) " +
                           "AND (Produtos.Fornecedor4 = @Fornecedor4) " +
                           "OR (Estoque_Atual.Filial = 1) AND (Estoque_Atual.Estoque_Atual < " +
                                        "(SELECT     Estoque_Minimo AS em " +
                                        "FROM          Estoque_Atual AS ea " +
                                        "WHERE      (Produto = Estoque_Atual.Produto) AND (Filial = 1))) " +
                           "AND (Produtos.Fornecedor5 = @Fornecedor5) " +
                            "ORDER BY  Produtos.Nome";
                    }

                    SqlCommand cmd = new SqlCommand(filiais, conexao);
                    // The same supplier number is bound to all five parameters, one for each
                    // Fornecedor column, whichever query text was chosen. The first query uses all
                    // five; the second does too.
                    cmd.Parameters.AddWithValue("@Fornecedor1", fornecedor);
                    cmd.Parameters.AddWithValue("@Fornecedor2", fornecedor);
                    cmd.Parameters.AddWithValue("@Fornecedor3", fornecedor);
                    cmd.Parameters.AddWithValue("@Fornecedor4", fornecedor);
                    cmd.Parameters.AddWithValue("@Fornecedor5", fornecedor);

                    conexao.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        Produto p = new Produto();
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        p.Unidade_Venda = dr[2].ToString();
                        p.Localizacao = dr[3].ToString();
                        // Estoque_Atual, Custo1, Preco1, Estoque_Minimo and Estoque_Ideal are
                        // parsed as decimals, so each must be non-NULL or the parse throws and the
                        // catch rethrows.
                        p.Estoque_Atual= decimal.Parse(dr[4].ToString());
                        p.Custo1 = decimal.Parse(dr[5].ToString());
                        p.Preco1 = decimal.Parse(dr[6].ToString());
                        p.Obs = dr[7].ToString();
                        p.Estoque_Minimo = decimal.Parse(dr[8].ToString());
                        p.Estoque_Ideal = decimal.Parse(dr[9].ToString());
                        lista.Add(p);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return lista;
        }

        /// <summary>
        /// Rewrites one column across a whole table, replacing every occurrence of origem with
        /// destino. For example, tabela "Produtos", campo "Classe", origem 3 and destino 7 turn
        /// every Classe 3 into 7. Both names are checked by validarIdentificador before the
        /// connection opens. The WHERE clause reuses campo without wrapping it again, but it is the
        /// same string that already passed the check. Zero matching rows is not an error.
        /// </summary>
        public static void upCampoClasses(short origem, short destino, string campo, string tabela)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE " + validarIdentificador(tabela) + " SET " + validarIdentificador(campo) + " = @Valor WHERE " + campo + " = @Filtro";
            try {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Valor", destino);
                comando.Parameters.AddWithValue("@Filtro", origem);
                comando.ExecuteNonQuery();
            } catch {
                throw;
            } finally {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Sets one short-valued column, named by campo and checked by validarIdentificador, on the
        /// Produtos row whose Codigo equals produto. upClassificadorMov_Produtos and
        /// upClassificadorEstoque_Atual set a column the same way in their own tables. Each call
        /// uses its own connection and no transaction spans them, so running all three in turn
        /// gives no rollback if a later one fails.
        /// </summary>
        public static void upClassificadorProdutos(short valor, string produto, string campo)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET " + validarIdentificador(campo) + " = @Valor WHERE Codigo = @Codigo";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Valor", valor);
                comando.Parameters.AddWithValue("@Codigo", produto);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Same update against Mov_Produtos, matched through its Produto column. Every Mov_Produtos
        /// row of that product is changed, not just one.
        /// </summary>
        public static void upClassificadorMov_Produtos(short valor, string produto, string campo)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Mov_Produtos SET " + validarIdentificador(campo) + " = @Valor WHERE Produto = @Produto";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Valor", valor);
                comando.Parameters.AddWithValue("@Produto", produto);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Same update against Estoque_Atual. Every Estoque_Atual row of the product, across all
        /// Filial values, receives the value.
        /// </summary>
        public static void upClassificadorEstoque_Atual(short valor, string produto, string campo)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Estoque_Atual SET " + validarIdentificador(campo) + " = @Valor WHERE Produto = @Produto";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Valor", valor);
                comando.Parameters.AddWithValue("@Produto", produto);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Writes Preco1 alone for one code. Unlike update and the upProduto overloads, it binds no
        /// Data_Alteracao or Data_Alteracao_Preco value. A code with no row changes nothing and
        /// raises no error.
        /// </summary>
        public static void upProdutoPreco(string codigo, decimal preco)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET Preco1= @Preco1 WHERE Codigo = @Codigo";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Preco1", preco);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Writes Obs alone for one code, again without setting any date column. Errors are
        /// rethrown to the caller.
        /// </summary>
        public static void upProdutosObs(string codigo, string obs)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET Obs= @Obs WHERE Codigo = @Codigo";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Obs", obs);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        #endregion

        #region CRUD - INSERCAO ATUALIZACAO DELECAO
        /// <summary>
        /// Inserts a complete Produtos row from o, covering fifteen prices, ten costs, the flags
        /// and dates, and the classification codes taken from o.Classe, o.Subclasse, o.Grupo and
        /// o.Familia. If the database rejects the row, for instance on a duplicate key or a NULL in
        /// a required column, the SqlException is rethrown. valid(codigo) can test for an existing
        /// code beforehand.
        /// </summary>
        public static void insert(Produto o)
        {
            SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexaoSql.CreateCommand();

            // Fornecedor2..Fornecedor4, the plugin_cod columns, Localizacao, Obs, Medio2 and CEST
            // are not in the column list, so a new row gets their database defaults.
            string sqlcomando = @"INSERT INTO Produtos ([Codigo], [Codigo_Ordenacao], 
                [Tipo], [Fracionado], [Nome], [Classe], [SubClasse], 
                [Unidade_Venda], [Nome_Nota], [Classe_Imposto], 
                [Data_Alteracao], [Data_Alteracao_Preco], [Preco1], 
                [Data_Cadastro], Custo1, Codigo_Fornecedor1, Codigo_Fornecedor2, Fornecedor1, Grupo, 
                Familia, Custo2, Custo3, Custo4, Custo5, Custo6, Custo7, Custo8, Custo9, Custo10, 
                Preco2, Preco3, Preco4, Preco5, Preco6, Preco7, Preco8, Preco9, Preco10, Preco11, 
                Preco12, Preco13, Preco14, Preco15, Inativo, NFe_NCM) VALUES 
                (@Codigo, @Codigo_Ordenacao, @Tipo, 
                @Fracionado, @Nome, 
                @Classe, @SubClasse, @Unidade_Venda, 
                @Nome_Nota, @Classe_Imposto, 
                @Data_Alteracao, @Data_Alteracao_Preco, 
                @Preco1, @Data_Cadastro, @Custo1, @Codigo_Fornecedor1, @Codigo_Fornecedor2, @Fornecedor1, 
                @Grupo, @Familia, @Custo2, @Custo3, @Custo4, @Custo5, @Custo6, @Custo7, @Custo8, @Custo9, 
                @Custo10, @Preco2, @Preco3, @Preco4, 
                @Preco5, @Preco6, @Preco7, @Preco8, @Preco9, @Preco10, @Preco11, @Preco12, @Preco13, 
                @Preco14, @Preco15, @Inativo, @NFe_NCM)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo", o.Codigo);
                comando.Parameters.AddWithValue("@Codigo_Ordenacao", o.Codigo_Ordenacao);
                comando.Parameters.AddWithValue("@Tipo", o.Tipo);
                comando.Parameters.AddWithValue("@Fracionado", o.Fracionado);
                comando.Parameters.AddWithValue("@Nome", o.Nome);
                comando.Parameters.AddWithValue("@Classe", o.Classe.Codigo);
                comando.Parameters.AddWithValue("@SubClasse", o.Subclasse.Codigo);
                comando.Parameters.AddWithValue("@Unidade_Venda", o.Unidade_Venda);
                comando.Parameters.AddWithValue("@Nome_Nota", o.Nome_Nota);
                comando.Parameters.AddWithValue("@Classe_Imposto", o.Classe_Imposto);
                comando.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", o.Data_Alteracao_Preco);
                comando.Parameters.AddWithValue("@Preco1", o.Preco1);
                comando.Parameters.AddWithValue("@Data_Cadastro", o.Data_Cadastro);
                comando.Parameters.AddWithValue("@Custo1", o.Custo1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", o.Codigo_Fornecedor1.ToString());
                comando.Parameters.AddWithValue("@Codigo_Fornecedor2", o.Codigo_Fornecedor2.ToString());
                comando.Parameters.AddWithValue("@Fornecedor1", o.Fornecedor1);
                comando.Parameters.AddWithValue("@Grupo", o.Grupo.Codigo);
                comando.Parameters.AddWithValue("@Familia", o.Familia.Codigo);
                comando.Parameters.AddWithValue("@Custo2", o.Custo2);
                comando.Parameters.AddWithValue("@Custo3", o.Custo3);
                comando.Parameters.AddWithValue("@Custo4", o.Custo4);
                comando.Parameters.AddWithValue("@Custo5", o.Custo5);
                comando.Parameters.AddWithValue("@Custo6", o.Custo6);
                comando.Parameters.AddWithValue("@Custo7", o.Custo7);
                comando.Parameters.AddWithValue("@Custo8", o.Custo8);
                comando.Parameters.AddWithValue("@Custo9", o.Custo9);
                comando.Parameters.AddWithValue("@Custo10", o.Custo10);
                comando.Parameters.AddWithValue("@Preco2", o.Preco2);
                comando.Parameters.AddWithValue("@Preco3", o.Preco3);
                comando.Parameters.AddWithValue("@Preco4", o.Preco4);
                comando.Parameters.AddWithValue("@Preco5", o.Preco5);
                comando.Parameters.AddWithValue("@Preco6", o.Preco6);
                comando.Parameters.AddWithValue("@Preco7", o.Preco7);
                comando.Parameters.AddWithValue("@Preco8", o.Preco8);
                comando.Parameters.AddWithValue("@Preco9", o.Preco9);
                comando.Parameters.AddWithValue("@Preco10", o.Preco10);
                comando.Parameters.AddWithValue("@Preco11", o.Preco11);
                comando.Parameters.AddWithValue("@Preco12", o.Preco12);
                comando.Parameters.AddWithValue("@Preco13", o.Preco13);
                comando.Parameters.AddWithValue("@Preco14", o.Preco14);
                comando.Parameters.AddWithValue("@Preco15", o.Preco15);
                comando.Parameters.AddWithValue("@Inativo", o.Inativo);
                comando.Parameters.AddWithValue("@NFe_NCM", o.NFe_NCM);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Overwrites the editable fields of the row whose Codigo equals o.Codigo. Classe,
        /// SubClasse, Grupo, Familia, Codigo_Ordenacao, Fornecedor1..Fornecedor4, Data_Cadastro and
        /// CEST are not in the SET list, so they keep their stored values. A code with no row
        /// updates nothing and raises no error.
        /// </summary>
        public static void update(Produto o)
        {
            SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexaoSql.CreateCommand();

            string sqlcomando = @"UPDATE Produtos SET Nome = @Nome, Preco1 = @Preco1, Custo1 = @Custo1, 
                Nome_Nota = @Nome_Nota, Classe_Imposto = @Classe_Imposto, Fracionado = @Fracionado, Unidade_Venda = @Unidade_Venda, 
                Codigo_Fornecedor1 = @Codigo_Fornecedor1, Codigo_Fornecedor2 = @Codigo_Fornecedor2, Custo2 = @Custo2, 
                Custo3 = @Custo3, Custo4 = @Custo4, Custo5 = @Custo5, Custo6 = @Custo6, Custo7 = @Custo7, 
                Custo8 = @Custo8, Custo9 = @Custo9, Custo10 = @Custo10, Preco2 = @Preco2, Preco3 = @Preco3, 
                Preco4 = @Preco4, Preco5 = @Preco5, Preco6 = @Preco6, Preco7 = @Preco7, Preco8 = @Preco8, 
                Preco9 = @Preco9, Preco10 = @Preco10, Preco11 = @Preco11, Preco12 = @Preco12, Preco13 = @Preco13, 
                Preco14 = @Preco14, Preco15 = @Preco15, Inativo = @Inativo, Data_Alteracao = @Data_Alteracao, 
                Data_Alteracao_Preco = @Data_Alteracao_Preco, Tipo = @Tipo, NFe_NCM = @NFe_NCM 
                WHERE (Codigo = @Codigo)";

            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Nome", o.Nome);
                comando.Parameters.AddWithValue("@Preco1", o.Preco1);
                comando.Parameters.AddWithValue("@Custo1", o.Custo1);
                comando.Parameters.AddWithValue("@Nome_Nota", o.Nome_Nota);
                comando.Parameters.AddWithValue("@Classe_Imposto", o.Classe_Imposto);
                comando.Parameters.AddWithValue("@Fracionado", o.Fracionado);
                comando.Parameters.AddWithValue("@Unidade_Venda", o.Unidade_Venda);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", o.Codigo_Fornecedor1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor2", o.Codigo_Fornecedor2);
                comando.Parameters.AddWithValue("@Custo2", o.Custo2);
                comando.Parameters.AddWithValue("@Custo3", o.Custo3);
                comando.Parameters.AddWithValue("@Custo4", o.Custo4);
                comando.Parameters.AddWithValue("@Custo5", o.Custo5);
                comando.Parameters.AddWithValue("@Custo6", o.Custo6);
                comando.Parameters.AddWithValue("@Custo7", o.Custo7);
                comando.Parameters.AddWithValue("@Custo8", o.Custo8);
                comando.Parameters.AddWithValue("@Custo9", o.Custo9);
                comando.Parameters.AddWithValue("@Custo10", o.Custo10);
                comando.Parameters.AddWithValue("@Preco2", o.Preco2);
                comando.Parameters.AddWithValue("@Preco3", o.Preco3);
                comando.Parameters.AddWithValue("@Preco4", o.Preco4);
                comando.Parameters.AddWithValue("@Preco5", o.Preco5);
                comando.Parameters.AddWithValue("@Preco6", o.Preco6);
                comando.Parameters.AddWithValue("@Preco7", o.Preco7);
                comando.Parameters.AddWithValue("@Preco8", o.Preco8);
                comando.Parameters.AddWithValue("@Preco9", o.Preco9);
                comando.Parameters.AddWithValue("@Preco10", o.Preco10);
                comando.Parameters.AddWithValue("@Preco11", o.Preco11);
                comando.Parameters.AddWithValue("@Preco12", o.Preco12);
                comando.Parameters.AddWithValue("@Preco13", o.Preco13);
                comando.Parameters.AddWithValue("@Preco14", o.Preco14);
                comando.Parameters.AddWithValue("@Preco15", o.Preco15);
                comando.Parameters.AddWithValue("@Inativo", o.Inativo);
                // Both dates come from o as the caller set them; nothing in this method stamps the
                // current time.
                comando.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", o.Data_Alteracao_Preco);
                comando.Parameters.AddWithValue("@Tipo", o.Tipo);
                comando.Parameters.AddWithValue("@NFe_NCM", o.NFe_NCM);
                comando.Parameters.AddWithValue("@Codigo", o.Codigo);

                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Stores o.CEST for o.Codigo; only those two properties of o are read. getCest reads the
        /// value back.
        /// </summary>
        public static void upCest(Produto o)
        {
            SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao);
            SqlCommand comando = conexaoSql.CreateCommand();

            string sqlcomando = @"UPDATE Produtos SET CEST = @CEST
                WHERE (Codigo = @Codigo)";

            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@CEST", o.CEST);
                comando.Parameters.AddWithValue("@Codigo", o.Codigo);

                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Deletes the Produtos row with this exact code. Rows in Estoque_Atual, Mov_Produtos,
        /// Produtos_Custo or Codigos_da_Grade are not touched here. Any foreign key defined on
        /// those tables therefore decides whether the delete succeeds, and a failure is rethrown.
        /// </summary>
        public static void del(string codigo)
        {
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string query = "DELETE FROM Produtos WHERE (Codigo = @Codigo)";
                    SqlCommand cmd = new SqlCommand(query, conexaoSql);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conexaoSql.Open();

                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
        }

        #endregion

        #region CONSULTAS
        /// <summary>
        /// Reports whether any Produtos row has exactly this code. COUNT returns 0 when nothing
        /// matches, never NULL, so ExecuteScalar yields a number here. That number is parsed into a
        /// short, so the count must fit short's range. Errors are rethrown after the connection is
        /// closed.
        /// </summary>
        public static bool valid(string codigo)
        {
            bool retorno = false;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string queryValForn = "SELECT COUNT(Codigo) AS Expr1 FROM Produtos WHERE (Codigo = @Codigo)";
                    SqlCommand cmdValForn = new SqlCommand(queryValForn, conexaoSql);
                    cmdValForn.Parameters.AddWithValue("@Codigo", codigo);
                    conexaoSql.Open();

                    short countValForn = short.Parse(cmdValForn.ExecuteScalar().ToString());
                    if (countValForn > 0)
                        retorno = true;
                    else
                        retorno = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return retorno;
        }

        #endregion

        #region SELECT

        /// <summary>
        /// Loads one product by exact code into a new Produto, including supplier numbers, NCM,
        /// Medio2, Tipo, Codigo_Fornecedor2, the margin from Produtos_Custo, and Obs. If no row
        /// matches, the loop never runs and an unfilled Produto is returned instead of null.
        /// Callers can only tell a miss from its field values.
        /// </summary>
        public Produto getProduto(string codigo)
        {
            Produto p = new Produto();
            SqlDataReader dr = null;
            using (SqlConnection conexao = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // Classes and Subclasses are INNER joins, so a product whose class or subclass
                    // row is missing is returned as an unfilled Produto, like an unknown code.
                    // Produtos_Custo is a LEFT join, so products without a cost row still load,
                    // with Lucro_Perc NULL.
                    string query = @"SELECT Produtos.Codigo, Produtos.Nome, Produtos.Classe, 
                            Produtos.SubClasse, Produtos.Codigo_Fornecedor1, Produtos.Preco1, 
                            Produtos.Custo1, Produtos.Fornecedor1, Produtos.Grupo, Produtos.Familia, 
                            Produtos.Classe_Imposto, Produtos.Data_Alteracao_Preco, Produtos.Fracionado, 
                            Produtos.Unidade_Venda, Produtos.Fornecedor2, Produtos.Fornecedor3, 
                            Produtos.Fornecedor4, Produtos.Localizacao, 
                            Produtos.NFe_NCM, Produtos.Medio2, Produtos.Tipo, Produtos.Codigo_Ordenacao, 
                            Produtos.Codigo_Fornecedor2, Produtos_Custo.Lucro_Perc, Produtos.Obs
                            FROM Produtos INNER JOIN
                            Classes ON Produtos.Classe = Classes.Codigo INNER JOIN
                            Subclasses ON Produtos.SubClasse = Subclasses.Codigo LEFT JOIN
                            Produtos_Custo ON Produtos.Codigo = Produtos_Custo.Codigo
                            WHERE (Produtos.Codigo = @Codigo)";
                    
                    SqlCommand cmd = new SqlCommand(query, conexao);
                    cmd.Parameters.AddWithValue("@Codigo", codigo);
                    conexao.Open();

                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        p.Classe.Codigo = short.Parse(dr[2].ToString());
                        p.Subclasse.Codigo = short.Parse(dr[3].ToString());
                        p.Codigo_Fornecedor1 = dr[4].ToString();
                        p.Preco1 = decimal.Parse(dr[5].ToString());
                        p.Custo1 = decimal.Parse(dr[6].ToString());
                        // Fornecedor1..Fornecedor4 are parsed with long.Parse and must all be
                        // non-NULL. A NULL in any of them ends the read with an exception, which
                        // the catch rethrows after closing the connection.
                        p.Fornecedor1 = long.Parse(dr[7].ToString());
                        p.Grupo.Codigo = short.Parse(dr[8].ToString());
                        p.Familia.Codigo = short.Parse(dr[9].ToString());
                        p.Classe_Imposto = int.Parse(dr[10].ToString());
                        p.Data_Alteracao_Preco = DateTime.Parse(dr[11].ToString());
                        p.Fracionado = bool.Parse(dr[12].ToString());
                        p.Unidade_Venda = dr[13].ToString();
                        p.Fornecedor2 = long.Parse(dr[14].ToString());
                        p.Fornecedor3 = long.Parse(dr[15].ToString());
                        p.Fornecedor4 = long.Parse(dr[16].ToString());
                        p.Localizacao = dr[17].ToString();
                        p.NFe_NCM = dr[18].ToString();
                        // Column Medio2 at index 19 is stored in the Medio1 property; the mapping
                        // is purely by position.
                        p.Medio1 = decimal.Parse(dr[19].ToString());
                        p.Tipo = dr[20].ToString();
                        p.Codigo_Ordenacao = dr[21].ToString();
                        p.Codigo_Fornecedor2 = dr[22].ToString();
                        // DBNull is tested first because GetDecimal throws on NULL; Margem then
                        // falls back to 0. GetDecimal also requires the column's SQL type to map
                        // to decimal, unlike the ToString-and-Parse reads around it.
                        object l = dr[23];
                        if (l != null && l != DBNull.Value)
                            p.Margem = dr.GetDecimal(23);
                        else
                            p.Margem = decimal.Zero;
                        p.Obs = dr[24].ToString();
                        // Stops after the first row, so if more than one row shared the code, only
                        // the first one the server returned would be kept.
                        break;
                    }
                }
                catch
                {
                    // Unlike most of the lookups below, this method rethrows after closing, so a
                    // parse failure mid-row reaches the caller instead of yielding a half-filled
                    // Produto.
                    conexao.Close();
                    throw;
                }
                finally
                {
                    conexao.Close();
                }
            }
            return p;
        }

        /// <summary>
        /// Returns the CEST text for a code. The result is an empty string when the code does not
        /// exist (ExecuteScalar returns null), when CEST is NULL (DBNull's text is empty), and when
        /// the query fails, because the catch drops the exception.
        /// </summary>
        public static string getCest(string codigo)
        {
            string retorno = string.Empty;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string queryCodFornPai = @"SELECT CEST
                            FROM Produtos 
                            WHERE (Produtos.Codigo = @Codigo)";
                    SqlCommand cmdCodFornPai = new SqlCommand(queryCodFornPai, conexaoSql);
                    cmdCodFornPai.Parameters.AddWithValue("@Codigo", codigo);
                    conexaoSql.Open();

                    object returned = cmdCodFornPai.ExecuteScalar();
                    if (returned != null)
                        retorno = returned.ToString();
                }
                catch
                {
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            
            return retorno;
        }

        /// <summary>Método para retonar o ultimo codigo de produto</summary>
        /// <returns>Retorna um inteiro - Ultimo Codigo</returns>
        public static int getMaxCodigo()
        {
            int Max = 0;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // Takes the largest Codigo_Ordenacao among rows whose Codigo passes SQL
                    // Server's IsNumeric. IsNumeric also accepts forms such as "+5", "1e3" or
                    // "$4", so the filter admits more than plain digits. The maximum is taken over
                    // Codigo_Ordenacao, not over Codigo.
                    string queryCodFornPai = @"SELECT MAX(Codigo_Ordenacao) FROM Produtos 
                            WHERE (IsNumeric(Codigo) = 1)";
                    SqlCommand cmdCodFornPai = new SqlCommand(queryCodFornPai, conexaoSql);
                    conexaoSql.Open();

                    object returned = cmdCodFornPai.ExecuteScalar();
                    // With no qualifying rows, MAX yields NULL, which arrives as DBNull, and Max
                    // stays 0. Every "+" is removed before int.Parse, so "+120" gives 120. Any
                    // other non-digit text, or a value beyond int's range, throws and is rethrown.
                    if (returned != null && returned != DBNull.Value)
                        Max = int.Parse(returned.ToString().Replace("+", string.Empty));
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return Max;
        }

        #endregion

        #region PESQUISAR
        /// <summary>
        /// Name search that returns code and name, sorted by name. With parte false it is a prefix
        /// match on Nome, so "PAR" finds "PARAFUSO". With parte true, busca is matched anywhere in
        /// Nome or in Obs. The [obs] marker in the query text is replaced before the command is
        /// built, either by the extra OR clause or by nothing.
        /// </summary>
        public List<Produto> listProduto(string busca, bool parte)
        {
            List<Produto> lista = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string query = @"SELECT Codigo, Nome
                            FROM Produtos 
                            WHERE (Nome LIKE @Nome) [obs]
                            ORDER BY Nome";
                    if (parte)
                        query = query.Replace("[obs]", " OR (Obs LIKE @OBS) ");
                    else
                        query = query.Replace("[obs]", string.Empty);

                    SqlCommand cmdLista = new SqlCommand(query, conexaoSql);
                    if (parte)
                    {
                        cmdLista.Parameters.AddWithValue("@Nome", "%" + busca + "%");
                        // @Obs is bound only when parte is true, which is the only case where the
                        // query text contains the clause that uses it.
                        cmdLista.Parameters.AddWithValue("@Obs", "%" + busca + "%");
                    }
                    else
                        cmdLista.Parameters.AddWithValue("@Nome", busca + "%");
                    conexaoSql.Open();

                    dr = cmdLista.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        Produto f = new Produto();
                        f.Codigo = dr[0].ToString();
                        f.Nome = dr[1].ToString();
                        lista.Add(f);
                    }
                }
                catch
                {
                    // Failures are dropped here, and the rows read before the failure are
                    // returned.
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return lista;
        }

        /// <summary>
        /// Reads supplier codes from Codigos_da_Grade, not Produtos, for one grade code and returns
        /// them in a new Produto whose Codigo is the grade code. If nothing matches, or on any
        /// error, the Produto comes back as constructed, or partly filled. upCodForGrade writes the
        /// same two columns.
        /// </summary>
        public static Produto getCodFornecedorGrade(string codigo_grade)
        {
            Produto p = new Produto();
            SqlDataReader dr = null;

            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string QProdutos_Codigos = "SELECT Codigo, Codigo_Fornecedor1, Codigo_Fornecedor2 FROM Codigos_da_Grade WHERE (Codigo = @Codigo)";

                    SqlCommand cmdConsProdutos = new SqlCommand(QProdutos_Codigos, conexaoSql);
                    cmdConsProdutos.Parameters.AddWithValue("@Codigo", codigo_grade);
                    conexaoSql.Open();
                    dr = cmdConsProdutos.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        p.Codigo = dr[0].ToString();
                        p.Codigo_Fornecedor1 = dr[1].ToString();
                        p.Codigo_Fornecedor2 = dr[2].ToString();
                        break;
                    }
                }
                catch
                {
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return p;
        }

        /// <summary>
        /// Loads a product by either its own code or its Codigo_Fornecedor1, using one parameter
        /// for both tests. If a value is the Codigo of one product and the Codigo_Fornecedor1 of
        /// another, both rows match. With no ORDER BY, which of them the break keeps is not
        /// defined. Reads the same first 22 columns as getProduto, without margin and Obs. It drops
        /// any error and returns the Produto as filled so far.
        /// </summary>
        public Produto getProdutoLantezo(string codigo)
        {
            Produto p = new Produto();
            SqlDataReader dr = null;

            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string QProdutos_Codigos = @"SELECT Produtos.Codigo, Produtos.Nome, Produtos.Classe, 
                        Produtos.SubClasse, Produtos.Codigo_Fornecedor1, Produtos.Preco1, 
                        Produtos.Custo1, Produtos.Fornecedor1, Produtos.Grupo, Produtos.Familia, 
                        Produtos.Classe_Imposto, Data_Alteracao_Preco, Produtos.Fracionado, 
                        Produtos.Unidade_Venda, Produtos.Fornecedor2, Produtos.Fornecedor3, 
                        Produtos.Fornecedor4, Produtos.Localizacao, 
                        Produtos.NFe_NCM, 
                        Produtos.Medio2, Tipo, Codigo_Ordenacao
                        FROM Produtos INNER JOIN Classes 
                        ON Produtos.Classe = Classes.Codigo 
                        INNER JOIN Subclasses ON " +
                        "Produtos.SubClasse = Subclasses.Codigo " +
                        "WHERE (Produtos.Codigo = @Codigo) OR " +
                        "(Produtos.Codigo_Fornecedor1 = @Codigo)";

                    SqlCommand cmdConsProdutos = new SqlCommand(QProdutos_Codigos, conexaoSql);
                    cmdConsProdutos.Parameters.AddWithValue("@Codigo", codigo);
                    conexaoSql.Open();
                    dr = cmdConsProdutos.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        p.Classe.Codigo = short.Parse(dr[2].ToString());
                        p.Subclasse.Codigo = short.Parse(dr[3].ToString());
                        p.Codigo_Fornecedor1 = dr[4].ToString();
                        p.Preco1 = decimal.Parse(dr[5].ToString());
                        p.Custo1 = decimal.Parse(dr[6].ToString());
                        p.Fornecedor1 = long.Parse(dr[7].ToString());
                        p.Grupo.Codigo = short.Parse(dr[8].ToString());
                        p.Familia.Codigo = short.Parse(dr[9].ToString());
                        p.Classe_Imposto = int.Parse(dr[10].ToString());
                        p.Data_Alteracao_Preco = DateTime.Parse(dr[11].ToString());
                        p.Fracionado = bool.Parse(dr[12].ToString());
                        p.Unidade_Venda = dr[13].ToString();
                        p.Fornecedor2 = long.Parse(dr[14].ToString());
                        p.Fornecedor3 = long.Parse(dr[15].ToString());
                        p.Fornecedor4 = long.Parse(dr[16].ToString());
                        p.Localizacao = dr[17].ToString();
                        p.NFe_NCM = dr[18].ToString();
                        p.Medio1 = decimal.Parse(dr[19].ToString());
                        p.Tipo = dr[20].ToString();
                        p.Codigo_Ordenacao = dr[21].ToString();
                        break;
                    }
                }
                catch
                {
                    conexaoSql.Close();
                } 
                finally
                {
                    conexaoSql.Close();
                }
            }
            return p;
        }

        /// <summary>
        /// Adds the four plugin_cod values and plugin_data_balanco to a Produto the caller already
        /// holds, looking it up by p.Codigo, and returns that same instance. If the code has no
        /// row, those fields are left as they were. If an error occurs mid-read, the error is
        /// dropped and some fields may already be set.
        /// </summary>
        public Produto getProdutoRemix(Produto p)
        {
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string queryProd = @"SELECT plugin_cod1, plugin_cod2, plugin_cod3, plugin_cod4, plugin_data_balanco FROM Produtos WHERE (Produtos.Codigo = @Codigo)";
                    SqlCommand cmdProd = new SqlCommand(queryProd, conexaoSql);
                    cmdProd.Parameters.AddWithValue("@Codigo", p.Codigo);
                    conexaoSql.Open();
                    SqlDataReader dr = cmdProd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        p.plugin_cod1 = dr[0].ToString();
                        p.plugin_cod2 = dr[1].ToString();
                        p.plugin_cod3 = dr[2].ToString();
                        p.plugin_cod4 = dr[3].ToString();

                        // A NULL or empty balance date becomes DateTime.MinValue. It is parsed
                        // from a literal whose day and month are equal, so the culture's day/month
                        // order does not matter. Any other value round-trips through its
                        // current-culture text.
                        p.plugin_data_balanco = string.IsNullOrEmpty(dr[4].ToString()) ? DateTime.Parse("01/01/0001") : DateTime.Parse(dr[4].ToString());
                        break; 
                    }
                }
                catch
                {
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return p;
        }

        /// <summary>
        /// Returns the Tipo text for a code. For a missing code, ExecuteScalar returns null and
        /// ToString throws. The catch drops that like any other error, so the caller gets "" alike
        /// for a missing code, a NULL Tipo or a failed query.
        /// </summary>
        public static string getTipoProduto(string codigo)
        {
            string retorno = "";
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string codFornecPai = "SELECT Tipo FROM Produtos WHERE (Codigo = @Codigo)";
                    SqlCommand cmdCodFornPai = new SqlCommand(codFornecPai, conexaoSql);
                    cmdCodFornPai.Parameters.AddWithValue("@Codigo", codigo);
                    conexaoSql.Open();

                    retorno = cmdCodFornPai.ExecuteScalar().ToString();
                }
                catch
                {
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Loads code, name, sale unit, plugin_CxQt, plugin_Cx, Preco1, Obs and Custo1 for one
        /// code. plugin_CxQt and plugin_Cx default to 1 when NULL, because a NULL's text is empty.
        /// For example, plugin_CxQt NULL with plugin_Cx 12 gives 1 and 12. Preco1 and Custo1 must
        /// be non-NULL; otherwise the parse fails, the error is dropped, and a partly filled
        /// Produto is returned.
        /// </summary>
        public Produto getProdutoCxQt(string codigo)
        {
            Produto p = new Produto();
            SqlDataReader dr = null;

            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string QProdutos_Codigos = @"SELECT Produtos.Codigo, Produtos.Nome, Unidade_Venda, plugin_CxQt, plugin_Cx, Preco1, Obs, Custo1 FROM Produtos " +
                        "WHERE (Produtos.Codigo = @Codigo)";

                    SqlCommand cmdConsProdutos = new SqlCommand(QProdutos_Codigos, conexaoSql);
                    cmdConsProdutos.Parameters.AddWithValue("@Codigo", codigo);
                    conexaoSql.Open();
                    dr = cmdConsProdutos.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        p.Codigo = dr[0].ToString();
                        p.Nome = dr[1].ToString();
                        p.Unidade_Venda = dr[2].ToString();
                        p.pluginCxQt = dr[3].ToString().Length > 0 ? decimal.Parse(dr[3].ToString()) : decimal.One;
                        p.pluginCx = dr[4].ToString().Length > 0 ? decimal.Parse(dr[4].ToString()) : decimal.One;
                        p.Preco1 = decimal.Parse(dr[5].ToString());
                        p.Obs = string.IsNullOrEmpty(dr[6].ToString()) ? "" : dr[6].ToString();
                        p.Custo1 = decimal.Parse(dr[7].ToString());
                        break;
                    }
                }
                catch
                {
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return p;
        }

        /// <summary>
        /// Returns, as text, the maximum over all products of dbo.getSomenteInt applied to
        /// Codigo_Ordenacao. An empty table yields NULL, whose text is "". Any error is dropped and
        /// also gives "", so callers must check for "" before parsing.
        /// </summary>
        public string getUltimoCodigo()
        {
            string retorno = "";
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string QProdutos_Codigos = "SELECT Max(dbo.getSomenteInt(Codigo_Ordenacao)) as col FROM Produtos";

                    SqlCommand cmdConsProdutos = new SqlCommand(QProdutos_Codigos, conexaoSql);
                    conexaoSql.Open();
                    retorno = cmdConsProdutos.ExecuteScalar().ToString();
                }
                catch
                {
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Finds the first free number after a run. Each row checks whether the value one above its
        /// own exists; the result is the smallest value with no successor, plus one. With values 1,
        /// 2, 3, 5, 6, rows 3 and 6 lack a successor, MIN is 3, and the result is "4". Gaps below
        /// the smallest value are not found: with 4, 5, 7 the result is "6". With no rows, or after
        /// a dropped error, the result is "".
        /// </summary>
        public string getUltimoCodigoCantinho()
        {
            string retorno = "";
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string QProdutos_Codigos = @"SELECT MIN(dbo.getSomenteInt(Codigo_Ordenacao)) + 1 AS PROX_ID_LIVRE
                        FROM Produtos AS T WHERE(NOT EXISTS
                        (SELECT dbo.getSomenteInt(Codigo_Ordenacao) AS Expr1
                        FROM Produtos AS T1 WHERE(dbo.getSomenteInt(Codigo_Ordenacao) = 
                        dbo.getSomenteInt(T.Codigo_Ordenacao) + 1)))";

                    SqlCommand cmdConsProdutos = new SqlCommand(QProdutos_Codigos, conexaoSql);
                    conexaoSql.Open();
                    retorno = cmdConsProdutos.ExecuteScalar().ToString();
                }
                catch
                {
                    conexaoSql.Close();
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Returns the largest Codigo_Fornecedor1 compared as an int, as text. With "7", "12" and
        /// "098" stored, the result is "98", where a text maximum would give "7". SQL Server
        /// converts an empty string to 0 and skips NULLs. Text it cannot convert raises an error,
        /// which is rethrown.
        /// </summary>
        public string getUltimoCodigoFornecedor()
        {
            string retorno = "";
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string QProdutos_Codigos = "SELECT Max(convert(int, Codigo_Fornecedor1)) AS Expr1 FROM Produtos";

                    SqlCommand cmdConsProdutos = new SqlCommand(QProdutos_Codigos, conexaoSql);
                    conexaoSql.Open();
                    retorno = cmdConsProdutos.ExecuteScalar().ToString();
                }
                catch (Exception)
                {
                    conexaoSql.Close();
                    throw;
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Same maximum restricted to values below max: with 7, 12 and 98 stored and max 50, the
        /// result is "12". If no value is below max, MAX yields NULL and "" is returned. Conversion
        /// errors are rethrown here too.
        /// </summary>
        public string getUltimoCodigoFornecedor(int max)
        {
            string retorno = "";
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string QProdutos_Codigos = @"SELECT Max(convert(int, Codigo_Fornecedor1)) AS Expr1 FROM Produtos
                        WHERE (convert(int, Codigo_Fornecedor1) < @Max)";

                    SqlCommand cmdConsProdutos = new SqlCommand(QProdutos_Codigos, conexaoSql);
                    cmdConsProdutos.Parameters.AddWithValue("@Max", max);
                    conexaoSql.Open();
                    retorno = cmdConsProdutos.ExecuteScalar().ToString();
                }
                catch (Exception)
                {
                    conexaoSql.Close();
                    throw;
                }
                finally
                {
                    conexaoSql.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Lists products whose Codigo_Fornecedor1 is the empty string, in no defined order. A NULL
        /// Codigo_Fornecedor1 does not satisfy = '' and is not listed. There is no try block, so
        /// errors propagate, while the using block still closes the connection.
        /// </summary>
        public List<Produto> listProdSemCodigoFor()
        {
            List<Produto> lista = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                string query = "SELECT Codigo, Nome, Codigo_Fornecedor1 FROM Produtos Where Codigo_Fornecedor1 = ''";
                
                SqlCommand cmdLista = new SqlCommand(query, conexaoSql);
                conexaoSql.Open();

                dr = cmdLista.ExecuteReader(CommandBehavior.CloseConnection);
                while (dr.Read())
                {
                    Produto p = new Produto();
                    p.Codigo = dr[0].ToString();
                    p.Nome = dr[1].ToString();
                    p.Codigo_Fornecedor1 = dr[2].ToString();
                    lista.Add(p);
                }
            }
            return lista;
        }

        /// <summary>
        /// Lists every product whose Codigo_Fornecedor1 is shared with at least one other product,
        /// ordered so that equal codes sit together. Three products with "A1" all appear; a product
        /// with a unique code does not. NULL codes never compare equal and are left out. Empty
        /// strings compare like any other value, so several products with '' are all listed.
        /// </summary>
        public List<Produto> listProdCodFornDuplicados()
        {
            List<Produto> lista = new List<Produto>();
            SqlDataReader dr = null;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                string query = "SELECT Codigo, Nome, Codigo_Fornecedor1 FROM Produtos AS T1 WHERE EXISTS " +
                    "(SELECT Codigo_Fornecedor1, COUNT(*) FROM Produtos AS T2 " +
                    "WHERE T1.Codigo_Fornecedor1 = T2.Codigo_Fornecedor1 " +
                    "GROUP BY T2.Codigo_Fornecedor1 HAVING COUNT(*) > 1) " +
                    "ORDER BY Codigo_Fornecedor1";
                
                SqlCommand cmdLista = new SqlCommand(query, conexaoSql);
                conexaoSql.Open();

                dr = cmdLista.ExecuteReader(CommandBehavior.CloseConnection);
                while (dr.Read())
                {
                    Produto p = new Produto();
                    p.Codigo = dr[0].ToString();
                    p.Nome = dr[1].ToString();
                    p.Codigo_Fornecedor1 = dr[2].ToString();
                    lista.Add(p);
                }
            }
            return lista;
        }

        /// <summary>
        /// Same existence test as valid, but on a connection the caller passes and must already
        /// have opened. The method neither opens nor closes it, so the caller keeps control of the
        /// connection's lifetime. The count is parsed as int, and any count above zero means the
        /// code exists.
        /// </summary>
        public bool valProduto(string codigo, SqlConnection conexaoSql)
        {
            int code = 0;
            bool ret;
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcmd = "SELECT COUNT(Codigo) AS Expr1 FROM Produtos WHERE (Codigo = @Codigo)";
            try
            {
                comando.CommandText = sqlcmd;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                code = int.Parse(comando.ExecuteScalar().ToString());
            }
            catch
            {
                throw;
            }
           
            if (code == 0)
            {
                ret = false;
            }
            else
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Variant that opens and closes its own connection. It returns true for any count above
        /// zero, and errors are rethrown after the connection closes.
        /// </summary>
        public bool valProduto(string codigo)
        {
            int code = 0;
            bool ret;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcmd = "SELECT COUNT(Codigo) AS Expr1 FROM Produtos WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcmd;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                code = int.Parse(comando.ExecuteScalar().ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
            if (code == 0)
            {
                ret = false;
            }
            else
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Tests whether Produtos_Custo already has a row for the code. The answer tells which call
        /// applies: setProdutoCusto, an INSERT, for a missing row, or upProdutoCusto, an UPDATE
        /// that changes nothing when the row is absent.
        /// </summary>
        public bool valProdutoCusto(string codigo)
        {
            int code = 0;
            bool ret;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcmd = "SELECT COUNT(Codigo) AS Expr1 FROM Produtos_Custo WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcmd;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                code = int.Parse(comando.ExecuteScalar().ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
            if (code == 0)
            {
                ret = false;
            }
            else
            {
                ret = true;
            }
            return ret;
        }

        public static bool valCodFabricante(string codigo, string codfabricante)
        {

            int code = 0;
            bool ret;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcmd = "SELECT COUNT(Codigo) AS Expr1 FROM Produtos WHERE (plugin_cod1 = @CodFab) AND (Codigo <> @Codigo) OR " +
                "(plugin_cod2 = @CodFab) AND (Codigo <> @Codigo) OR " +
                "(plugin_cod3 = @CodFab) AND (Codigo <> @Codigo) OR " +
                "(plugin_cod4 = @CodFab) AND (Codigo <> @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcmd;
                comando.Parameters.AddWithValue("@CodFab", codfabricante);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                code = int.Parse(comando.ExecuteScalar().ToString());
            }
            catch
            {
                conexaoSql.Close();
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }

            if (code == 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        #endregion

        #region ATUALIZAR
        /// <summary>
        /// Updates name, supplier code, cost, price, tax class and the four classification codes of
        /// one product, and reports the outcome as text instead of throwing. Nome_Nota receives the
        /// same value as Nome. A code with no row changes nothing, yet the success text is still
        /// returned, because the affected-row count is not checked.
        /// </summary>
        public string upProduto(string codigo, string nome, decimal preco1, decimal custo1, string codigofornecedor, int classeimposto,
            int classe, int subclasse, int grupo, short familia)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = @"UPDATE Produtos SET [Nome] = @Nome, Codigo_Fornecedor1 = @Codigo_Fornecedor1, [Nome_Nota] = @Nome_Nota, Custo1 = @Custo1, [Preco1] = @Preco1, Classe_Imposto = @Classe_Imposto, [Classe] = @Classe, [SubClasse] = @SubClasse, 
                Grupo = @Grupo, Familia = @Familia WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofornecedor);
                comando.Parameters.AddWithValue("@Nome_Nota", nome);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Classe", classe);
                comando.Parameters.AddWithValue("@SubClasse", subclasse);
                comando.Parameters.AddWithValue("@Grupo", grupo);
                comando.Parameters.AddWithValue("@Familia", familia);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
                // DateTime.Now is local time formatted with the current culture, so the success
                // text differs between machines.
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept, without the stack trace or inner exception, and the
                // finally still closes the connection.
                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Runs the same update, minus the classification columns, on a connection the caller
        /// supplies, after enlisting it in ct. The caller must have opened the connection and owns
        /// committing or rolling back ct and closing the connection. Errors are rethrown so the
        /// caller can roll back, unlike the overload above, which returns "Error: " text.
        /// </summary>
        public string upProduto(string codigo, string nome, decimal preco1, decimal custo1, string codigofornecedor, int classeimposto, 
            SqlConnection conexaoSql, CommittableTransaction ct)
        {
            // Enlisting must happen before the command runs, so that the UPDATE takes part in ct.
            // It is done on every call.
            conexaoSql.EnlistTransaction(ct);
            string retorno;
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = @"UPDATE Produtos SET [Nome] = @Nome, Codigo_Fornecedor1 = @Codigo_Fornecedor1, [Nome_Nota] = @Nome_Nota, Custo1 = @Custo1, [Preco1] = @Preco1, Classe_Imposto = @Classe_Imposto WHERE (Codigo = @Codigo)";
            try
            {
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofornecedor);
                comando.Parameters.AddWithValue("@Nome_Nota", nome);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch
            {
                throw;
            } 
            return retorno;
        }

        /// <summary>
        /// Atualiza info por NFE(NCM, Preco, Custo)
        /// </summary>
        public string upProduto(string codigo, bool fracionado, string nome, string unidadevenda, string nomenota, int classeimposto,
            DateTime dataalteracao, DateTime dataalteracaopreco, decimal preco1, decimal custo1, string codigofabricante, long fornecedor, long for2,
            long for3, long for4, string codfab1, string codfab2, string codfab3, string codfab4, string localizacao, string ncm, decimal pmedio2,
            string Obs)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            // Writes the Fracionado flag, name, sale unit, Nome_Nota (from nomenota, separate from
            // nome here), tax class, both change dates, price and cost. It also writes
            // codigofabricante into Codigo_Fornecedor1, all four Fornecedor numbers,
            // codfab1..codfab4 into plugin_cod1..plugin_cod4, Localizacao, NFe_NCM, Medio2 and
            // Obs. Classe, SubClasse, Grupo and Familia keep their stored values. The outcome is
            // reported as text, as in the first overload.
            string sqlcomando = @"UPDATE Produtos SET Fracionado = @Fracionado, Nome = @Nome, Unidade_Venda = @Unidade_Venda, Nome_Nota = @Nome_Nota, Classe_Imposto = @Classe_Imposto, Data_Alteracao = @Data_Alteracao, Data_Alteracao_Preco = @Data_Alteracao_Preco, " +
                "Preco1 = @Preco1, Custo1 = @Custo1, Codigo_Fornecedor1 = @Codigo_Fornecedor1, Fornecedor1 = @Fornecedor1, Fornecedor2 = @Fornecedor2, Fornecedor3 = @Fornecedor3, Fornecedor4 = @Fornecedor4, " +
                "plugin_cod1 = @plugin_cod1, plugin_cod2 = @plugin_cod2, plugin_cod3 = @plugin_cod3, plugin_cod4 = @plugin_cod4, " +
                "Localizacao = @Localizacao, NFe_NCM = @NFe_NCM, Medio2 = @Medio2, Obs = @Obs WHERE Codigo = @Codigo";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Fracionado", fracionado);
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Unidade_Venda", unidadevenda);
                comando.Parameters.AddWithValue("@Nome_Nota", nomenota);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Data_Alteracao", dataalteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", dataalteracaopreco);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofabricante);
                comando.Parameters.AddWithValue("@Fornecedor1", fornecedor);
                comando.Parameters.AddWithValue("@Fornecedor2", for2);
                comando.Parameters.AddWithValue("@Fornecedor3", for3);
                comando.Parameters.AddWithValue("@Fornecedor4", for4);
                comando.Parameters.AddWithValue("@plugin_cod1", codfab1);
                comando.Parameters.AddWithValue("@plugin_cod2", codfab2);
                comando.Parameters.AddWithValue("@plugin_cod3", codfab3);
                comando.Parameters.AddWithValue("@plugin_cod4", codfab4);
                comando.Parameters.AddWithValue("@Localizacao", localizacao);
                comando.Parameters.AddWithValue("@NFe_NCM", ncm);
                comando.Parameters.AddWithValue("@Medio2", pmedio2);
                comando.Parameters.AddWithValue("@Obs", Obs);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {
                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        public string upProduto(string codigo, bool fracionado, string nome, string unidadevenda, string nomenota, int classeimposto,
            DateTime dataalteracao, DateTime dataalteracaopreco, decimal preco1, decimal custo1, string codigofabricante,
            string localizacao, string ncm, decimal pmedio2, string Obs, int classe, int subclasse, int grupo, int familia)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            // Like the overload above, but in place of the supplier numbers and plugin codes it
            // writes Classe, SubClasse, Grupo and Familia. Fornecedor1..Fornecedor4 and
            // plugin_cod1..plugin_cod4 keep their stored values.
            string sqlcomando = @"UPDATE Produtos SET Fracionado = @Fracionado, Nome = @Nome, 
                Unidade_Venda = @Unidade_Venda, Nome_Nota = @Nome_Nota, Classe_Imposto = @Classe_Imposto, 
                Data_Alteracao = @Data_Alteracao, Data_Alteracao_Preco = @Data_Alteracao_Preco, 
                Preco1 = @Preco1, Custo1 = @Custo1, Codigo_Fornecedor1 = @Codigo_Fornecedor1,
                Localizacao = @Localizacao, NFe_NCM = @NFe_NCM, Medio2 = @Medio2, 
                Obs = @Obs, Classe = @Classe, SubClasse = @SubClasse, Grupo = @Grupo, 
                Familia = @Familia WHERE Codigo = @Codigo";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Fracionado", fracionado);
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Unidade_Venda", unidadevenda);
                comando.Parameters.AddWithValue("@Nome_Nota", nomenota);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Data_Alteracao", dataalteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", dataalteracaopreco);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofabricante);
                comando.Parameters.AddWithValue("@Localizacao", localizacao);
                comando.Parameters.AddWithValue("@NFe_NCM", ncm);
                comando.Parameters.AddWithValue("@Medio2", pmedio2);
                comando.Parameters.AddWithValue("@Obs", Obs);
                comando.Parameters.AddWithValue("@Classe", classe);
                comando.Parameters.AddWithValue("@SubClasse", subclasse);
                comando.Parameters.AddWithValue("@Grupo", grupo);
                comando.Parameters.AddWithValue("@Familia", familia);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {
                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Sets Lucro_Perc on an existing Produtos_Custo row. When there is no row, nothing changes
        /// and the success text is still returned, so a first value needs setProdutoCusto.
        /// </summary>
        public string upProdutoCusto(string codigo, decimal margem)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = @"UPDATE Produtos_Custo SET Lucro_Perc = @Lucro_Perc WHERE Codigo = @Codigo";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Lucro_Perc", margem);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {
                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Writes NFe_NCM and Classe_Imposto together for one code. Errors are rethrown rather than
        /// turned into text.
        /// </summary>
        public static void upNCM(string codigo, string ncm, short classeimposto)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET NFe_NCM = @NFe_NCM, Classe_Imposto = @Classe_Imposto WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@NFe_NCM", ncm);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Sets both supplier-code columns on Produtos for one code. upCodForGrade does the same on
        /// Codigos_da_Grade, the table that getCodFornecedorGrade reads.
        /// </summary>
        public static void upCodForNormal(string codigo, string codigo_fornecedor1, string codigo_fornecedor2)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET Codigo_Fornecedor1 = @Codigo_Fornecedor1, Codigo_Fornecedor2 = @Codigo_Fornecedor2 WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigo_fornecedor1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor2", codigo_fornecedor2);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Rows of Codigos_da_Grade are matched by their own Codigo column, the grade code, not by
        /// a Produtos code.
        /// </summary>
        public static void upCodForGrade(string codigo, string codigo_fornecedor1, string codigo_fornecedor2)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Codigos_da_Grade SET Codigo_Fornecedor1 = @Codigo_Fornecedor1, Codigo_Fornecedor2 = @Codigo_Fornecedor2 WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigo_fornecedor1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor2", codigo_fornecedor2);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Stores plugin_data_balanco for one code. getProdutoRemix reads it back and turns NULL
        /// into DateTime.MinValue.
        /// </summary>
        public static void upProdutoDataBalanco(string codigo, DateTime databalanco)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET plugin_data_balanco = @plugin_data_balanco WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@plugin_data_balanco", databalanco);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }
        #endregion

        #region PLUGIN
        /// <summary>
        /// The parameter order differs from the column order: caixa goes to plugin_Cx and qt to
        /// plugin_CxQt. getProdutoCxQt reads both back and defaults NULLs to 1.
        /// </summary>
        public static void upQtporCaixa(string codigo, decimal caixa, decimal qt)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET plugin_CxQt = @plugin_CxQt, plugin_Cx = @plugin_Cx WHERE (Codigo = @Codigo)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@plugin_CxQt", qt);
                comando.Parameters.AddWithValue("@plugin_Cx", caixa);
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                conexaoSql.Close();
            }
        }
        #endregion

        #region ATUALIZÕES RAPIDAS
        /// <summary>
        /// Sets Codigo_Fornecedor1 alone. Parameters are added before the connection opens, which
        /// works because they belong to the command, not the connection. A failure is shown to the
        /// user in a MessageBox and not rethrown, so the caller continues without knowing the
        /// update failed.
        /// </summary>
        public void upProdutoCodFornecedor(string codigo, string codigofornecedor)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET Codigo_Fornecedor1 = @Codigo_Fornecedor1 WHERE (Codigo = @Codigo)";
            comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofornecedor);
            comando.Parameters.AddWithValue("@Codigo", codigo);
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        /// <summary>
        /// Same pattern for Localizacao. A failure surfaces only as a MessageBox, and a code with
        /// no row changes nothing, with no message at all.
        /// </summary>
        public void upProdutoLocalizacao(string codigo, string localizacao)
        {
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = "UPDATE Produtos SET Localizacao = @Localizacao WHERE (Codigo = @Codigo)";
            comando.Parameters.AddWithValue("@Localizacao", localizacao);
            comando.Parameters.AddWithValue("@Codigo", codigo);
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
            finally
            {
                conexaoSql.Close();
            }
        }

        #endregion

        #region INSERCAO PRODUTO
        /// <summary>
        /// Inserts a new product with the core fields and Fornecedor1, and reports the outcome with
        /// the same success or "Error: " text as upProduto. A rejected insert, such as a duplicate
        /// key, shows up in the returned string rather than as an exception. Columns not listed,
        /// such as Preco2..Preco15, Custo2..Custo10, Inativo and NFe_NCM, take their database
        /// defaults.
        /// </summary>
        public string setProduto(string codigo, string codigoordenacao, string tipo, bool fracionado, string nome, int classe, int subclasse, 
            string unidadevenda, string nomenota, int classeimposto, DateTime dataalteracao, DateTime dataalteracaopreco, decimal preco1, DateTime datacadastro,
            decimal custo1, string codigofabricante, long fornecedor, int grupo, short familia)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();

            string sqlcomando = @"INSERT INTO Produtos ([Codigo], [Codigo_Ordenacao], [Tipo], [Fracionado], [Nome], [Classe], [SubClasse], 
                [Unidade_Venda], [Nome_Nota], [Classe_Imposto], 
                [Data_Alteracao], [Data_Alteracao_Preco], [Preco1], 
                [Data_Cadastro], Custo1, Codigo_Fornecedor1, Fornecedor1, Grupo, 
                Familia) VALUES 
                (@Codigo, @Codigo_Ordenacao, @Tipo, @Fracionado, @Nome, @Classe, @SubClasse, @Unidade_Venda, @Nome_Nota, @Classe_Imposto, 
                @Data_Alteracao, @Data_Alteracao_Preco, @Preco1, @Data_Cadastro, @Custo1, @Codigo_Fornecedor1, @Fornecedor1, @Grupo, 
                @Familia)";

            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.Parameters.AddWithValue("@Codigo_Ordenacao", codigoordenacao);
                comando.Parameters.AddWithValue("@Tipo", tipo);
                comando.Parameters.AddWithValue("@Fracionado", fracionado);
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Classe", classe);
                comando.Parameters.AddWithValue("@SubClasse", subclasse);
                comando.Parameters.AddWithValue("@Unidade_Venda", unidadevenda);
                comando.Parameters.AddWithValue("@Nome_Nota", nomenota);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Data_Alteracao", dataalteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", dataalteracaopreco);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Data_Cadastro", datacadastro);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofabricante);
                comando.Parameters.AddWithValue("@Fornecedor1", fornecedor);
                comando.Parameters.AddWithValue("@Grupo", grupo);
                comando.Parameters.AddWithValue("@Familia", familia);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {
                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Same insert run on the caller's open connection after enlisting it in ct. Errors are
        /// rethrown so the caller can roll ct back; opening, committing and closing are left to the
        /// caller. Together with the transactional upProduto overload, several writes can share ct
        /// and be committed or rolled back together.
        /// </summary>
        public string setProduto(string codigo, string codigoordenacao, string tipo, bool fracionado, string nome, int classe, int subclasse,
            string unidadevenda, string nomenota, int classeimposto, DateTime dataalteracao, DateTime dataalteracaopreco, decimal preco1, DateTime datacadastro,
            decimal custo1, string codigofabricante, long fornecedor, int grupo, short familia,
            SqlConnection conexaoSql, CommittableTransaction ct)
        {
            conexaoSql.EnlistTransaction(ct);
            string retorno;
            SqlCommand comando = conexaoSql.CreateCommand();

            string sqlcomando = @"INSERT INTO Produtos ([Codigo], [Codigo_Ordenacao], [Tipo], [Fracionado], [Nome], [Classe], [SubClasse], 
                [Unidade_Venda], [Nome_Nota], [Classe_Imposto], 
                [Data_Alteracao], [Data_Alteracao_Preco], [Preco1], 
                [Data_Cadastro], Custo1, Codigo_Fornecedor1, Fornecedor1, Grupo, 
                Familia) VALUES 
                (@Codigo, @Codigo_Ordenacao, @Tipo, @Fracionado, @Nome, @Classe, @SubClasse, @Unidade_Venda, @Nome_Nota, @Classe_Imposto, 
                @Data_Alteracao, @Data_Alteracao_Preco, @Preco1, @Data_Cadastro, @Custo1, @Codigo_Fornecedor1, @Fornecedor1, @Grupo, 
                @Familia)";

            try
            {
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.Parameters.AddWithValue("@Codigo_Ordenacao", codigoordenacao);
                comando.Parameters.AddWithValue("@Tipo", tipo);
                comando.Parameters.AddWithValue("@Fracionado", fracionado);
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Classe", classe);
                comando.Parameters.AddWithValue("@SubClasse", subclasse);
                comando.Parameters.AddWithValue("@Unidade_Venda", unidadevenda);
                comando.Parameters.AddWithValue("@Nome_Nota", nomenota);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Data_Alteracao", dataalteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", dataalteracaopreco);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Data_Cadastro", datacadastro);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofabricante);
                comando.Parameters.AddWithValue("@Fornecedor1", fornecedor);
                comando.Parameters.AddWithValue("@Grupo", grupo);
                comando.Parameters.AddWithValue("@Familia", familia);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch
            {
                throw;
            }
            
            return retorno;
        }

        public string setProduto(string codigo, string codigoordenacao, string tipo, bool fracionado, string nome, int classe, int subclasse, string unidadevenda, 
            string nomenota, int classeimposto, DateTime dataalteracao, DateTime dataalteracaopreco, decimal preco1, DateTime datacadastro,
            decimal custo1, string codigofabricante, int grupo, int familia, string localizacao, string ncm, decimal pmedio2, string obs)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();

            // Leaves out Fornecedor1 but adds Localizacao, NFe_NCM, Medio2 and Obs. familia is an
            // int here, where the first two overloads take a short.
            string sqlcomando = @"INSERT INTO Produtos (Codigo, Codigo_Ordenacao, Tipo, Fracionado, Nome, Classe, SubClasse, Unidade_Venda, 
                Nome_Nota, Classe_Imposto, Data_Alteracao, Data_Alteracao_Preco, Preco1, 
                Data_Cadastro, Custo1, Codigo_Fornecedor1, Grupo, 
                Familia, Localizacao, NFe_NCM, Medio2, Obs) VALUES 
                (@Codigo, @Codigo_Ordenacao, @Tipo, @Fracionado, @Nome, @Classe, @SubClasse, @Unidade_Venda, @Nome_Nota, @Classe_Imposto, 
                @Data_Alteracao, @Data_Alteracao_Preco, @Preco1, @Data_Cadastro, @Custo1, @Codigo_Fornecedor1, @Grupo, 
                @Familia, @Localizacao, @NFe_NCM, @Medio2, @Obs)";

            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.Parameters.AddWithValue("@Codigo_Ordenacao", codigoordenacao);
                comando.Parameters.AddWithValue("@Tipo", tipo);
                comando.Parameters.AddWithValue("@Fracionado", fracionado);
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Classe", classe);
                comando.Parameters.AddWithValue("@SubClasse", subclasse);
                comando.Parameters.AddWithValue("@Unidade_Venda", unidadevenda);
                comando.Parameters.AddWithValue("@Nome_Nota", nomenota);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Data_Alteracao", dataalteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", dataalteracaopreco);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Data_Cadastro", datacadastro);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofabricante);
                comando.Parameters.AddWithValue("@Grupo", grupo);
                comando.Parameters.AddWithValue("@Familia", familia);
                comando.Parameters.AddWithValue("@Localizacao", localizacao);
                comando.Parameters.AddWithValue("@NFe_NCM", ncm);
                comando.Parameters.AddWithValue("@Medio2", pmedio2);
                comando.Parameters.AddWithValue("@Obs", obs);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {
                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Creates the Produtos_Custo row holding Lucro_Perc, which getProduto reads back as Margem
        /// through its LEFT join. If the database rejects a second row for the same code, the
        /// "Error: " text is returned. upProdutoCusto changes an existing row instead.
        /// </summary>
        public string setProdutoCusto(string codigo, decimal margem)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();
            string sqlcomando = @"INSERT INTO Produtos_Custo (Codigo, Lucro_Perc) VALUES (@Codigo, @Lucro_Perc)";
            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.Parameters.AddWithValue("@Lucro_Perc", margem);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {

                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        public string setProduto(string codigo, string codigoordenacao, string tipo, bool fracionado, string nome, int classe, int subclasse,
            string unidadevenda, string nomenota, int classeimposto, DateTime dataalteracao, DateTime dataalteracaopreco, decimal preco1, DateTime datacadastro,
            decimal custo1, string codigofabricante, long fornecedor, int grupo, short familia, long for2,
            long for3, long for4, string codfab1, string codfab2, string codfab3, string codfab4, 
            string localizacao, string ncm, decimal pmedio2, string obs)
        {
            string retorno;
            string strcnx = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(strcnx);
            SqlCommand comando = conexaoSql.CreateCommand();

            // The fullest insert: the core fields plus all four Fornecedor numbers,
            // codfab1..codfab4 into plugin_cod1..plugin_cod4, Localizacao, NFe_NCM, Medio2 and
            // Obs. codigofabricante fills Codigo_Fornecedor1, separate from the plugin codes,
            // matching the column set of the upProduto overload that writes supplier numbers.
            string sqlcomando = @"INSERT INTO Produtos (Codigo, Codigo_Ordenacao, Tipo, Fracionado, Nome, Classe, SubClasse, Unidade_Venda, 
                Nome_Nota, Classe_Imposto, Data_Alteracao, Data_Alteracao_Preco, Preco1, 
                Data_Cadastro, Custo1, Codigo_Fornecedor1, Fornecedor1, Grupo, 
                Familia, Fornecedor2, Fornecedor3, Fornecedor4, plugin_cod1, plugin_cod2, plugin_cod3, plugin_cod4, Localizacao, NFe_NCM, Medio2, Obs) VALUES 
                (@Codigo, @Codigo_Ordenacao, @Tipo, @Fracionado, @Nome, @Classe, @SubClasse, @Unidade_Venda, @Nome_Nota, @Classe_Imposto, 
                @Data_Alteracao, @Data_Alteracao_Preco, @Preco1, @Data_Cadastro, @Custo1, @Codigo_Fornecedor1, @Fornecedor1, @Grupo, 
                @Familia, @Fornecedor2, @Fornecedor3, @Fornecedor4, @plugin_cod1, @plugin_cod2, @plugin_cod3, @plugin_cod4, @Localizacao, @NFe_NCM, @Medio2, @Obs)";

            try
            {
                conexaoSql.Open();
                comando.CommandText = sqlcomando;
                comando.Parameters.AddWithValue("@Codigo", codigo);
                comando.Parameters.AddWithValue("@Codigo_Ordenacao", codigoordenacao);
                comando.Parameters.AddWithValue("@Tipo", tipo);
                comando.Parameters.AddWithValue("@Fracionado", fracionado);
                comando.Parameters.AddWithValue("@Nome", nome);
                comando.Parameters.AddWithValue("@Classe", classe);
                comando.Parameters.AddWithValue("@SubClasse", subclasse);
                comando.Parameters.AddWithValue("@Unidade_Venda", unidadevenda);
                comando.Parameters.AddWithValue("@Nome_Nota", nomenota);
                comando.Parameters.AddWithValue("@Classe_Imposto", classeimposto);
                comando.Parameters.AddWithValue("@Data_Alteracao", dataalteracao);
                comando.Parameters.AddWithValue("@Data_Alteracao_Preco", dataalteracaopreco);
                comando.Parameters.AddWithValue("@Preco1", preco1);
                comando.Parameters.AddWithValue("@Data_Cadastro", datacadastro);
                comando.Parameters.AddWithValue("@Custo1", custo1);
                comando.Parameters.AddWithValue("@Codigo_Fornecedor1", codigofabricante);
                comando.Parameters.AddWithValue("@Fornecedor1", fornecedor);
                comando.Parameters.AddWithValue("@Grupo", grupo);
                comando.Parameters.AddWithValue("@Familia", familia);
                comando.Parameters.AddWithValue("@Fornecedor2", for2);
                comando.Parameters.AddWithValue("@Fornecedor3", for3);
                comando.Parameters.AddWithValue("@Fornecedor4", for4);
                comando.Parameters.AddWithValue("@plugin_cod1", codfab1);
                comando.Parameters.AddWithValue("@plugin_cod2", codfab2);
                comando.Parameters.AddWithValue("@plugin_cod3", codfab3);
                comando.Parameters.AddWithValue("@plugin_cod4", codfab4);
                comando.Parameters.AddWithValue("@Localizacao", localizacao);
                comando.Parameters.AddWithValue("@NFe_NCM", ncm);
                comando.Parameters.AddWithValue("@Medio2", pmedio2);
                comando.Parameters.AddWithValue("@Obs", obs);
                comando.ExecuteNonQuery();
                retorno = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (Exception ex)
            {
                retorno = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }
            return retorno;
        }

        #endregion
    }
}
