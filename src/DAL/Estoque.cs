/*
 * Reads and writes stock data in SQL Server with parameterized commands: current quantities in
 * Estoque_Atual and movement history in Mov_Produtos. Most operations come in two forms. One form
 * opens its own connection, from Dados.StringDeConexao or a conx string the caller passes, and
 * closes it before returning. The other form takes an already-open SqlConnection and a
 * CommittableTransaction, enlists the connection, and on failure rolls back before rethrowing; the
 * caller commits and disposes. Some writers return an "Error: " status string instead of throwing,
 * and some existence checks return false on failure. Readers map result columns into Produto
 * objects by position.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using BLL;

namespace DAL
{
    /// <summary>
    /// Declares no fields, so every call is independent and its only shared input is the connection
    /// string or connection it is handed.
    /// </summary>
    public class Estoque
    {
        /// <summary>
        /// Opens a connection for this one read; the using block disposes it even when the catch
        /// rethrows.
        /// </summary>
        public decimal getEstoqueAtual(int filial, string produto)
        {
            decimal estoqueatual = 0;
            string conexaoPremium = Dados.StringDeConexao;

            using (SqlConnection conexaoSql = new SqlConnection(conexaoPremium))
            {
                try
                {
                    // Matches on branch and product only. Where a product has several rows, such
                    // as the per-size and per-colour rows the Produto-based methods use,
                    // ExecuteScalar returns the value from whichever row comes first.
                    SqlCommand cmd = new SqlCommand("SELECT Estoque_Atual FROM Estoque_Atual WHERE (Filial = @Filial) AND (Produto = @Produto)", conexaoSql);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Produto", produto);
                    conexaoSql.Open();
                    // ExecuteScalar returns null when no row matches, and a missing stock row reads
                    // as zero stock. A connection or parse failure reaches the caller.
                    estoqueatual = decimal.Parse((cmd.ExecuteScalar() ?? 0).ToString());
                    conexaoSql.Close();
                }
                catch
                {
                    conexaoSql.Close();
                    throw;
                }
                return (estoqueatual);
            }
        }
         
        //metodo para ser utilizado dentro das transacoes
        public decimal getEstoqueAtual(int filial, string produto, SqlConnection conn)
        {
            decimal estoqueatual = 0;
            try
            {
                // Runs on the caller's connection, which must already be open. It does not open,
                // enlist or close that connection, so the read runs inside whatever transaction
                // the caller has already enlisted.
                SqlCommand cmd = new SqlCommand("SELECT Estoque_Atual FROM Estoque_Atual WHERE (Filial = @Filial) AND (Produto = @Produto)", conn);
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Produto", produto);
                estoqueatual = decimal.Parse((cmd.ExecuteScalar() ?? 0).ToString());
            }  
            catch
            {
                // No row returns zero, the same as the non-transactional overload; a database
                // error or a parse failure reaches the caller.
                throw;
            }
            return (estoqueatual);
        }

        /// <summary>
        /// Appends one movement row on a fresh connection. Estoque_Anterior and Estoque_Final are
        /// stored as given and are not computed here; a caller recording an entry of 5 on a stock
        /// of 10 passes 10 and 15 itself. Any failure propagates, and the using block disposes the
        /// connection.
        /// </summary>
        public void setMovProduto(int filial, DateTime data, string hora, string produto, int classe, int subclasse, decimal estoqueanterior, string tipomovimento, string descricao, bool alterarestoque, decimal entrada, decimal valorentrada, decimal saida, decimal valorsaida, decimal estoquefinal, DateTime dataatualizacao, string horaatualizacao, long fornecedor, int grupo, int familia)
        {
            using (var conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                string strInsert = "INSERT INTO Mov_Produtos (Filial, Data, Hora, Produto, Classe, SubClasse, Grupo, Familia, Estoque_Anterior, Tipo_Movimento, Descricao, Altera_Estoque, Entrada, Valor_Entrada, Saida, Valor_Saida, Estoque_Final, Data_Atualizacao, Hora_Atualizacao, Cli_For) VALUES (@Filial, @Data, @Hora, @Produto, @Classe, @SubClasse, @Grupo, @Familia, @Estoque_Anterior, @Tipo_Movimento, @Descricao, @Altera_Estoque, @Entrada, @Valor_Entrada, @Saida, @Valor_Saida, @Estoque_Final, @Data_Atualizacao, @Hora_Atualizacao, @Cli_For)";
                SqlCommand cmd = new SqlCommand(strInsert, conexaoSql);
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Data", data);
                cmd.Parameters.AddWithValue("@Hora", hora);
                cmd.Parameters.AddWithValue("@Produto", produto);
                cmd.Parameters.AddWithValue("@Classe", classe);
                cmd.Parameters.AddWithValue("@SubClasse", subclasse);
                // Parameters bind by name, so the order they are added in need not follow the
                // signature, which puts grupo and familia last.
                cmd.Parameters.AddWithValue("@Grupo", grupo);
                cmd.Parameters.AddWithValue("@Familia", familia);
                cmd.Parameters.AddWithValue("@Estoque_Anterior", estoqueanterior);
                cmd.Parameters.AddWithValue("@Tipo_Movimento", tipomovimento);
                cmd.Parameters.AddWithValue("@Descricao", descricao);
                cmd.Parameters.AddWithValue("@Altera_Estoque", alterarestoque);
                cmd.Parameters.AddWithValue("@Entrada", entrada);
                cmd.Parameters.AddWithValue("@Valor_Entrada", valorentrada);
                cmd.Parameters.AddWithValue("@Saida", saida);
                cmd.Parameters.AddWithValue("@Valor_Saida", valorsaida);
                cmd.Parameters.AddWithValue("@Estoque_Final", estoquefinal);
                cmd.Parameters.AddWithValue("@Data_Atualizacao", dataatualizacao);
                cmd.Parameters.AddWithValue("@Hora_Atualizacao", horaatualizacao);
                cmd.Parameters.AddWithValue("@Cli_For", fornecedor);
                conexaoSql.Open();
                cmd.ExecuteNonQuery();
                conexaoSql.Close();
            }
        }

        //movimento do produto com o usuario
        public void setMovProduto(int filial, DateTime data, string hora, string produto, int classe, int subclasse, decimal estoqueanterior, string tipomovimento, string descricao, bool alterarestoque, decimal entrada, decimal valorentrada, decimal saida, decimal valorsaida, decimal estoquefinal, DateTime dataatualizacao, string horaatualizacao, long fornecedor, int grupo, int familia, string serie, short usuario, SqlConnection conn, System.Transactions.CommittableTransaction TRANS)
        {
            try
            {
                // Enlisting ties this insert to the caller's transaction, so it commits or rolls
                // back together with the caller's other enlisted commands. The connection must
                // already be open.
                conn.EnlistTransaction(TRANS);
                string strInsert = "INSERT INTO Mov_Produtos (Filial, Data, Hora, Produto, Serie, Classe, SubClasse, Grupo, Familia, Estoque_Anterior, Tipo_Movimento, Descricao, Altera_Estoque, Entrada, Valor_Entrada, Saida, Valor_Saida, Estoque_Final, Data_Atualizacao, Hora_Atualizacao, Cli_For, Usuario) VALUES (@Filial, @Data, @Hora, @Produto, @Serie, @Classe, @SubClasse, @Grupo, @Familia, @Estoque_Anterior, @Tipo_Movimento, @Descricao, @Altera_Estoque, @Entrada, @Valor_Entrada, @Saida, @Valor_Saida, @Estoque_Final, @Data_Atualizacao, @Hora_Atualizacao, @Cli_For, @Usuario)";
                SqlCommand cmd = new SqlCommand(strInsert, conn);
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Data", data);
                cmd.Parameters.AddWithValue("@Hora", hora);
                cmd.Parameters.AddWithValue("@Produto", produto);
                // Serie and Usuario are the two columns this overload writes that the
                // connection-owning overload leaves out.
                cmd.Parameters.AddWithValue("@Serie", serie);
                cmd.Parameters.AddWithValue("@Classe", classe);
                cmd.Parameters.AddWithValue("@SubClasse", subclasse);
                cmd.Parameters.AddWithValue("@Grupo", grupo);
                cmd.Parameters.AddWithValue("@Familia", familia);
                cmd.Parameters.AddWithValue("@Estoque_Anterior", estoqueanterior);
                cmd.Parameters.AddWithValue("@Tipo_Movimento", tipomovimento);
                cmd.Parameters.AddWithValue("@Descricao", descricao);
                cmd.Parameters.AddWithValue("@Altera_Estoque", alterarestoque);
                cmd.Parameters.AddWithValue("@Entrada", entrada);
                cmd.Parameters.AddWithValue("@Valor_Entrada", valorentrada);
                cmd.Parameters.AddWithValue("@Saida", saida);
                cmd.Parameters.AddWithValue("@Valor_Saida", valorsaida);
                cmd.Parameters.AddWithValue("@Estoque_Final", estoquefinal);
                cmd.Parameters.AddWithValue("@Data_Atualizacao", dataatualizacao);
                cmd.Parameters.AddWithValue("@Hora_Atualizacao", horaatualizacao);
                cmd.Parameters.AddWithValue("@Cli_For", fornecedor);
                cmd.Parameters.AddWithValue("@Usuario", usuario);
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {    
                // Rollback aborts the whole transaction, not only this insert, so earlier commands
                // the caller ran in it are undone too, and the transaction can no longer be
                // committed. The original exception is then rethrown.
                TRANS.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Overwrites the stored quantity with estoqueatual rather than adding to it; moving 3
        /// units out of 10 means the caller passes 7. Errors come back as "Error: " plus the
        /// exception message instead of being thrown. The affected-row count is not checked, so an
        /// update that matches no row still returns the success text.
        /// </summary>
        public string upEstoque(int filial, string produto, decimal estoqueatual, DateTime ultimadata)
        {
            string status;
            string conexaoPremium = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(conexaoPremium);
            SqlCommand cmd = conexaoSql.CreateCommand();
            string strUpdate = "UPDATE Estoque_Atual SET Estoque_Atual = @Estoque_Atual, Ultima_Data = @Ultima_Data WHERE (Filial = @Filial) AND (Produto = @Produto)";
			try {
                conexaoSql.Open();
                cmd.CommandText = strUpdate;
				cmd.Parameters.AddWithValue("@Estoque_Atual" , estoqueatual);
				cmd.Parameters.AddWithValue("@Ultima_Data" , ultimadata);
				cmd.Parameters.AddWithValue("@Filial" , filial);
                cmd.Parameters.AddWithValue("@Produto", produto);
                cmd.ExecuteNonQuery();
				// The timestamp in the status text uses DateTime.Now in the current culture's
				// default format.
				status = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
			} catch (System.Exception ex) {
				status = "Error: " + ex.Message;
			} finally {
				conexaoSql.Close();
			}
			
			return status;
        }

        //transacao de update de estoque atual
        public void upEstoque(int filial, string produto, decimal estoqueatual, DateTime ultimadata, SqlConnection conn, System.Transactions.CommittableTransaction TRANS)
        {
            // Performs the same overwrite as the status-returning overload, but on the caller's
            // open connection inside TRANS. Failures roll back and rethrow instead of returning
            // text.
            try
            {
                conn.EnlistTransaction(TRANS);
                string strUpdate = "UPDATE Estoque_Atual SET Estoque_Atual = @Estoque_Atual, Ultima_Data = @Ultima_Data WHERE (Filial = @Filial) AND (Produto = @Produto)";
                SqlCommand cmd = new SqlCommand(strUpdate, conn);
                cmd.Parameters.AddWithValue("@Estoque_Atual", estoqueatual);
                cmd.Parameters.AddWithValue("@Ultima_Data", ultimadata);
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Produto", produto);
                cmd.ExecuteNonQuery();
            }
            catch(Exception)
            {
                TRANS.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Keys the update on size and colour as well as branch and product, so only that one
        /// variant row changes, and it also rewrites Iniciado. The connection string comes from
        /// conx. Exceptions reach the caller; finally closes the connection and using disposes it.
        /// </summary>
        public static void upEstoque(Produto o, string conx)
        {
            using (SqlConnection conexaoSql = new SqlConnection(conx))
            {
                try
                {
                    string strUpdate = "UPDATE Estoque_Atual SET Estoque_Atual = @Estoque_Atual, Ultima_Data = @Ultima_Data, Iniciado = @Iniciado WHERE (Filial = @Filial) AND (Produto = @Produto) AND (Tamanho = @Tamanho) AND (Cor = @Cor)";
                    SqlCommand cmd = new SqlCommand(strUpdate, conexaoSql);
                    conexaoSql.Open();
                    cmd.Parameters.AddWithValue("@Estoque_Atual", o.Estoque_Atual);
                    cmd.Parameters.AddWithValue("@Ultima_Data", o.Ultima_Data);
                    cmd.Parameters.AddWithValue("@Iniciado", o.Iniciado);
                    cmd.Parameters.AddWithValue("@Filial", o.Filial);
                    cmd.Parameters.AddWithValue("@Produto", o.Codigo);
                    // o.Tamanho and o.Cor are dereferenced here, so a Produto with either left
                    // null throws before the update runs.
                    cmd.Parameters.AddWithValue("@Tamanho", o.Tamanho.Codigo);
                    cmd.Parameters.AddWithValue("@Cor", o.Cor.Codigo);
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

        /// <summary>
        /// Inserts a stock row that gives Tamanho and Cor no value, on a connection built from
        /// Dados.StringDeConexao. Any failure, including an insert the table rejects, comes back as
        /// "Error: " status text rather than an exception, so the caller must inspect the returned
        /// string.
        /// </summary>
        public static string setEstoque(int filial, string produto, int classe, int subclasse, decimal estoqueatual, DateTime ultimadata, bool iniciado, int grupo, int familia)
        {
            string status;
            string conexaoPremium = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(conexaoPremium);
            SqlCommand cmd = conexaoSql.CreateCommand();
            string strInsert = "INSERT INTO Estoque_Atual (Filial, Produto, Classe, SubClasse, Grupo, Familia, Estoque_Atual, Ultima_Data, Iniciado) VALUES (@Filial, @Produto, @Classe, @SubClasse, @Grupo, @Familia, @Estoque_Atual, @Ultima_Data, @Iniciado)";
            try
            {
                conexaoSql.Open();
                cmd.CommandText = strInsert;
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Produto", produto);
                cmd.Parameters.AddWithValue("@Classe", classe);
                cmd.Parameters.AddWithValue("@SubClasse", subclasse);
                cmd.Parameters.AddWithValue("@Grupo", grupo);
                cmd.Parameters.AddWithValue("@Familia", familia);
                cmd.Parameters.AddWithValue("@Estoque_Atual", estoqueatual);
                cmd.Parameters.AddWithValue("@Ultima_Data", ultimadata);
                cmd.Parameters.AddWithValue("@Iniciado", iniciado);
                cmd.ExecuteNonQuery();
                status = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (System.Exception ex)
            {
                status = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }

            return status;
        }

        /// <summary>
        /// Variant-aware insert that writes the size and colour codes plus the Classe, Subclasse,
        /// Grupo and Familia codes taken from o. Each of those objects must be non-null. It uses
        /// the caller's conx connection string and, like the other status-returning insert, reports
        /// errors as text.
        /// </summary>
        public static string setEstoque(Produto o, string conx)
        {
            string status;
            SqlConnection conexaoSql = new SqlConnection(conx);
            SqlCommand cmd = conexaoSql.CreateCommand();
            string strInsert = "INSERT INTO Estoque_Atual " +
                                "(Filial, Produto, Tamanho, Cor, Classe, SubClasse, Grupo, Familia, Estoque_Atual, Ultima_Data, Iniciado) " + 
                               "VALUES " +
                                "(@Filial, @Produto, @Tamanho, @Cor, @Classe, @SubClasse, @Grupo, @Familia, @Estoque_Atual, @Ultima_Data, @Iniciado)";
            try
            {
                conexaoSql.Open();
                cmd.CommandText = strInsert;
                cmd.Parameters.AddWithValue("@Filial", o.Filial);
                cmd.Parameters.AddWithValue("@Produto", o.Codigo);
                cmd.Parameters.AddWithValue("@Tamanho", o.Tamanho.Codigo);
                cmd.Parameters.AddWithValue("@Cor", o.Cor.Codigo);
                cmd.Parameters.AddWithValue("@Classe", o.Classe.Codigo);
                cmd.Parameters.AddWithValue("@SubClasse", o.Subclasse.Codigo);
                cmd.Parameters.AddWithValue("@Grupo", o.Grupo.Codigo);
                cmd.Parameters.AddWithValue("@Familia", o.Familia.Codigo);
                cmd.Parameters.AddWithValue("@Estoque_Atual", o.Estoque_Atual);
                cmd.Parameters.AddWithValue("@Ultima_Data", o.Ultima_Data);
                cmd.Parameters.AddWithValue("@Iniciado", o.Iniciado);
                cmd.ExecuteNonQuery();
                status = "Dados Salvos com sucesso em: " + DateTime.Now.ToString();
            }
            catch (System.Exception ex)
            {
                status = "Error: " + ex.Message;
            }
            finally
            {
                conexaoSql.Close();
            }

            return status;
        }

        //metodo de transacao
        public void setEstoque(int filial, string produto, int classe, int subclasse, decimal estoqueatual, DateTime ultimadata, bool iniciado, int grupo, int familia, SqlConnection conn, System.Transactions.CommittableTransaction TRANS)
        {
            try
            {
                // Inserts the same columns as the status-returning insert without size and colour,
                // but enlisted in the caller's TRANS on its open connection. A failure rolls back
                // the whole transaction and rethrows.
                conn.EnlistTransaction(TRANS);
                string strInsert = "INSERT INTO Estoque_Atual (Filial, Produto, Classe, SubClasse, Grupo, Familia, Estoque_Atual, Ultima_Data, Iniciado) VALUES (@Filial, @Produto, @Classe, @SubClasse, @Grupo, @Familia, @Estoque_Atual, @Ultima_Data, @Iniciado)";
                SqlCommand cmd = new SqlCommand(strInsert, conn);
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Produto", produto);
                cmd.Parameters.AddWithValue("@Classe", classe);
                cmd.Parameters.AddWithValue("@SubClasse", subclasse);
                cmd.Parameters.AddWithValue("@Grupo", grupo);
                cmd.Parameters.AddWithValue("@Familia", familia);
                cmd.Parameters.AddWithValue("@Estoque_Atual", estoqueatual);
                cmd.Parameters.AddWithValue("@Ultima_Data", ultimadata);
                cmd.Parameters.AddWithValue("@Iniciado", iniciado);
                cmd.ExecuteNonQuery();
            }
            catch(Exception)
            {
                TRANS.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Joins stock rows to Produtos to get names and orders them by Codigo_Ordenacao. The
        /// branch is fixed at 1 in the parameters rather than passed in, and only products whose
        /// Inativo is false are returned.
        /// </summary>
        public static List<Produto> listAllProdEstoque()
        {
            List<Produto> lstProdEstoque = new List<Produto>();
            SqlDataReader OBJ_SQLREADER = null;
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strSql = "SELECT Estoque_Atual.Produto, Estoque_Atual.Estoque_Atual, Produtos.Nome " +
                                    "FROM Estoque_Atual INNER JOIN " +
                                    "Produtos ON Estoque_Atual.Produto = Produtos.Codigo " +
                                    "WHERE (Estoque_Atual.Filial = @Filial) AND (Produtos.Inativo = @Inativo) " +
                                    "ORDER BY Produtos.Codigo_Ordenacao";
                    SqlCommand cmd = new SqlCommand(strSql, conexaoSql);
                    conexaoSql.Open();
                    cmd.Parameters.AddWithValue("@Filial", 1);
                    cmd.Parameters.AddWithValue("@Inativo", false);
                    // CommandBehavior.CloseConnection makes closing the reader also close the
                    // connection; here the finally and the using close it as well.
                    OBJ_SQLREADER = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (OBJ_SQLREADER.Read())
                    {
                        Produto prod = new Produto();
                        // Columns are read by ordinal, so indexes 0 to 2 must keep following the
                        // SELECT order: Produto, Estoque_Atual, Nome.
                        prod.Codigo = OBJ_SQLREADER[0].ToString();
                        // The value is converted through its text form. A NULL stock value is
                        // DBNull, whose text is empty, so decimal.Parse throws, and the exception
                        // propagates and discards the partly filled list.
                        prod.Estoque_Atual = decimal.Parse(OBJ_SQLREADER[1].ToString());
                        prod.Nome = OBJ_SQLREADER[2].ToString();
                        lstProdEstoque.Add(prod);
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

            return lstProdEstoque;
        }

        public static List<Produto> listProdEstoqueByDate(DateTime data, short filial, string conx)
        {
            List<Produto> lstProdEstoque = new List<Produto>();
            SqlDataReader OBJ_SQLREADER = null;
            using (SqlConnection conexaoSql = new SqlConnection(conx))
            {
                try
                {
                    string strSql = "SELECT Filial, Produto, Tamanho, Cor, Estoque_Atual, Ultima_Data, Iniciado FROM Estoque_Atual WHERE (Ultima_Data >= @Ultima_Data) AND (Filial <> @Filial)";
                    SqlCommand cmd = new SqlCommand(strSql, conexaoSql);
                    conexaoSql.Open();
                    cmd.Parameters.AddWithValue("@Ultima_Data", data);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    OBJ_SQLREADER = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (OBJ_SQLREADER.Read())
                    {
                        Produto prod = new Produto();
                        // Ordinals 0 to 6 follow the SELECT list. Each value goes through its text
                        // form, so short.Parse throws on a NULL or on a code above 32767.
                        prod.Filial = short.Parse(OBJ_SQLREADER[0].ToString());
                        prod.Codigo = OBJ_SQLREADER[1].ToString();
                        prod.Tamanho.Codigo = short.Parse(OBJ_SQLREADER[2].ToString());
                        prod.Cor.Codigo = short.Parse(OBJ_SQLREADER[3].ToString());
                        prod.Estoque_Atual = decimal.Parse(OBJ_SQLREADER[4].ToString());
                        // DateTime.Parse reads back the text that ToString produced in the same
                        // culture. That text carries seconds but not fractions of a second, so
                        // sub-second precision is lost.
                        prod.Ultima_Data = DateTime.Parse(OBJ_SQLREADER[5].ToString());
                        // bool.Parse accepts the "True" or "False" text that a boolean column's
                        // value gives through ToString.
                        prod.Iniciado = bool.Parse(OBJ_SQLREADER[6].ToString());
                        lstProdEstoque.Add(prod);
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

            return lstProdEstoque;
        }

        //lista estoque by data de alteracao
        public static List<Produto> listEstoqueByDate(DateTime data, short filial, string conx)
        {
            List<Produto> lstProdEstoque = new List<Produto>();
            SqlDataReader OBJ_SQLREADER = null;
            using (SqlConnection conexaoSql = new SqlConnection(conx))
            {
                try
                {
                    // Keeps only the given branch. The date test is inclusive, so a row stamped
                    // exactly at data is returned.
                    string strSql = "SELECT Filial, Produto, Tamanho, Cor, Estoque_Atual, Ultima_Data, Iniciado FROM Estoque_Atual WHERE (Filial = @Filial) AND (Ultima_Data >= @Ultima_Data)";
                    SqlCommand cmd = new SqlCommand(strSql, conexaoSql);
                    conexaoSql.Open();
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Ultima_Data", data);
                    OBJ_SQLREADER = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (OBJ_SQLREADER.Read())
                    {
                        Produto prod = new Produto();
                        prod.Filial = short.Parse(OBJ_SQLREADER[0].ToString());
                        prod.Codigo = OBJ_SQLREADER[1].ToString();
                        prod.Tamanho.Codigo = short.Parse(OBJ_SQLREADER[2].ToString());
                        prod.Cor.Codigo = short.Parse(OBJ_SQLREADER[3].ToString());
                        prod.Estoque_Atual = decimal.Parse(OBJ_SQLREADER[4].ToString());
                        prod.Ultima_Data = DateTime.Parse(OBJ_SQLREADER[5].ToString());
                        prod.Iniciado = bool.Parse(OBJ_SQLREADER[6].ToString());
                        lstProdEstoque.Add(prod);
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

            return lstProdEstoque;
        }

        //lista estoque by produto
        public static List<Produto> listEstoqueByProduto(string produto, string conx)
        {
            List<Produto> lstProdEstoque = new List<Produto>();
            SqlDataReader OBJ_SQLREADER = null;
            using (SqlConnection conexaoSql = new SqlConnection(conx))
            {
                try
                {
                    // Returns every branch and variant row of one product and adds the
                    // classification codes. The SELECT lists Familia before Grupo, so ordinal 9 is
                    // Familia and ordinal 10 is Grupo, as the reads below expect.
                    string strSql = "SELECT Filial, Produto, Tamanho, Cor, Estoque_Atual, Ultima_Data, Iniciado, Classe, SubClasse, Familia, Grupo FROM Estoque_Atual WHERE (Produto = @Produto)";
                    SqlCommand cmd = new SqlCommand(strSql, conexaoSql);
                    conexaoSql.Open();
                    cmd.Parameters.AddWithValue("@Produto", produto);
                    OBJ_SQLREADER = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (OBJ_SQLREADER.Read())
                    {
                        Produto prod = new Produto();
                        prod.Filial = short.Parse(OBJ_SQLREADER[0].ToString());
                        prod.Codigo = OBJ_SQLREADER[1].ToString();
                        prod.Tamanho.Codigo = short.Parse(OBJ_SQLREADER[2].ToString());
                        prod.Cor.Codigo = short.Parse(OBJ_SQLREADER[3].ToString());
                        prod.Estoque_Atual = decimal.Parse(OBJ_SQLREADER[4].ToString());
                        prod.Ultima_Data = DateTime.Parse(OBJ_SQLREADER[5].ToString());
                        prod.Iniciado = bool.Parse(OBJ_SQLREADER[6].ToString());
                        prod.Classe.Codigo = short.Parse(OBJ_SQLREADER[7].ToString());
                        prod.Subclasse.Codigo = short.Parse(OBJ_SQLREADER[8].ToString());
                        prod.Familia.Codigo = short.Parse(OBJ_SQLREADER[9].ToString());
                        prod.Grupo.Codigo = short.Parse(OBJ_SQLREADER[10].ToString());
                        lstProdEstoque.Add(prod);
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

            return lstProdEstoque;
        }

        //lista estoque by filial
        public static List<Produto> listAllEstoqueFilial(short filial, string conx)
        {
            List<Produto> lstProdEstoque = new List<Produto>();
            SqlDataReader OBJ_SQLREADER = null;
            using (SqlConnection conexaoSql = new SqlConnection(conx))
            {
                try
                {
                    // Returns all rows of one branch with no date filter; an empty list means the
                    // branch has no stock rows.
                    string strSql = "SELECT Filial, Produto, Tamanho, Cor, Estoque_Atual, Ultima_Data, Iniciado FROM Estoque_Atual WHERE (Filial = @Filial)";
                    SqlCommand cmd = new SqlCommand(strSql, conexaoSql);
                    conexaoSql.Open();
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    OBJ_SQLREADER = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (OBJ_SQLREADER.Read())
                    {
                        Produto prod = new Produto();
                        prod.Filial = short.Parse(OBJ_SQLREADER[0].ToString());
                        prod.Codigo = OBJ_SQLREADER[1].ToString();
                        prod.Tamanho.Codigo = short.Parse(OBJ_SQLREADER[2].ToString());
                        prod.Cor.Codigo = short.Parse(OBJ_SQLREADER[3].ToString());
                        prod.Estoque_Atual = decimal.Parse(OBJ_SQLREADER[4].ToString());
                        prod.Ultima_Data = DateTime.Parse(OBJ_SQLREADER[5].ToString());
                        prod.Iniciado = bool.Parse(OBJ_SQLREADER[6].ToString());
                        lstProdEstoque.Add(prod);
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

            return lstProdEstoque;
        }

        //validar se o produto esta na tabela de estoque atual
        public static bool valEstoque_Atual(short filial, string produto)
        {
            // Counts matching rows on its own connection and returns true for any count above
            // zero, so two variant rows of the product give true just as one does. Any exception
            // is swallowed and leaves num at 0, so a failed query also returns false, the same
            // answer as a missing row.
            int num = 0; bool status;
            string conexaoPremium = Dados.StringDeConexao;
            SqlConnection conexaoSql = new SqlConnection(conexaoPremium);
            SqlCommand cmd = conexaoSql.CreateCommand();
            string strSql = "SELECT COUNT(Filial) AS Expr1 FROM Estoque_Atual WHERE (Filial = @Filial) AND (Produto = @Produto)";
            try
            {
                conexaoSql.Open();
                cmd.CommandText = strSql;
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Produto", produto);
                num = int.Parse(cmd.ExecuteScalar().ToString());
            }
            catch
            {
                conexaoSql.Close();
            }
            finally
            {
                conexaoSql.Close();
            }

            if (num == 0)
            {
                status = false;
            }
            else
            {
                status = true;
            }

            return status;
        }

        /// <summary>
        /// Narrows the same check to one size and colour, using the caller's conx connection
        /// string; a failure again yields false.
        /// </summary>
        public static bool valEstoque_Atual(short filial, string produto, short tamanho, short cor, string conx)
        {
            int num = 0; bool status;
            SqlConnection conexaoSql = new SqlConnection(conx);
            SqlCommand cmd = conexaoSql.CreateCommand();
            string strSql = "SELECT COUNT(Filial) AS Expr1 FROM Estoque_Atual WHERE (Filial = @Filial) AND (Produto = @Produto) AND (Tamanho = @Tamanho) AND (Cor = @Cor)";
            try
            {
                conexaoSql.Open();
                cmd.CommandText = strSql;
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Produto", produto);
                cmd.Parameters.AddWithValue("@Tamanho", tamanho);
                cmd.Parameters.AddWithValue("@Cor", cor);
                num = int.Parse(cmd.ExecuteScalar().ToString());
            }
            catch
            {
                conexaoSql.Close();
            }
            finally
            {
                conexaoSql.Close();
            }

            if (num == 0)
            {
                status = false;
            }
            else
            {
                status = true;
            }

            return status;
        }

        //metodo de validacao utilizado para os metodos de de transação
        public static bool valEstoque_Atual(short filial, string produto, SqlConnection conn)
        {
            bool status;
            int num = 0; ;
            string strSql = "SELECT COUNT(Filial) AS Expr1 FROM Estoque_Atual WHERE (Filial = @Filial) AND (Produto = @Produto)";
            // Runs on the caller's already-open connection without enlisting or closing it. It has
            // no catch, so unlike the other two overloads, a database error reaches the caller
            // instead of reading as false.
            SqlCommand cmd = new SqlCommand(strSql, conn);
            cmd.Parameters.AddWithValue("@Filial", filial);
            cmd.Parameters.AddWithValue("@Produto", produto);
            num = int.Parse(cmd.ExecuteScalar().ToString());

            if (num == 0)
            {
                status = false;
            }
            else
            {
                status = true;
            }

            return status;
        }

        //verifica se a transferencia foi efetivada
        public static bool validTransfEfetivada(string descricao_origem, string descricao_destino, string descricao_origem_c, string descricao_destino_c)
        {
            
            // Counts movement rows whose Descricao equals any of the four texts and returns true
            // when at least one exists. For example, if only the origin description was recorded,
            // the count is 1 and the result is true. It does not report which of the four texts
            // matched.
            using (SqlConnection conexaoSql = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strSql = @"SELECT ISNULL(COUNT(Descricao), 0) FROM Mov_Produtos 
                        WHERE (Descricao = @Descricao) OR (Descricao = @Descricao2)
                        OR (Descricao = @Descricao3)  OR (Descricao = @Descricao4)";
                    SqlCommand cmd = new SqlCommand(strSql, conexaoSql);
                    conexaoSql.Open();
                    cmd.Parameters.AddWithValue("@Descricao", descricao_origem);
                    cmd.Parameters.AddWithValue("@Descricao2", descricao_destino);
                    cmd.Parameters.AddWithValue("@Descricao3", descricao_origem_c);
                    cmd.Parameters.AddWithValue("@Descricao4", descricao_destino_c);
                    object num = cmd.ExecuteScalar();
                    // COUNT returns a row even when nothing matches, so num is normally 0 rather
                    // than null; the null test covers ExecuteScalar returning no row at all.
                    int count = num == null ? 0 : int.Parse(num.ToString());
                    if (count == 0)
                        return false;
                    else
                        return true;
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



    }
}
