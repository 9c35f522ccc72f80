/*
 * Records and queries serial-number movements in the Series table, where each product and serial
 * pair has an Ordem. setSerieMov and the first getUltimaOrdem work on a connection the caller
 * opened and owns. That lets a caller read the current highest Ordem and insert a movement on the
 * same connection inside one CommittableTransaction. The other two methods open their own
 * connection. setSerieMov rolls the caller's transaction back on failure but never commits it, so
 * committing is left to the caller.
 */
using System;
using System.Collections.Generic;
using BLL;
using System.Data.SqlClient;
using System.Transactions;
namespace DAL
{
    public class ProdutosSeries
    {
        /// <summary>
        /// Inserts one movement row. con must already be open, and it stays open after the call.
        /// </summary>
        public void setSerieMov(short filial, string produto, string serie, int ordem, string descricao, bool disponivel,
            DateTime data, SqlConnection con, CommittableTransaction MASTER_TRANSACTION)
        {
            try
            {
                // Enlisting before the insert puts the row inside MASTER_TRANSACTION, so the row
                // is kept or discarded together with the caller's other work in it.
                con.EnlistTransaction(MASTER_TRANSACTION);
                SqlCommand Command = new SqlCommand("INSERT INTO Series (Filial, Produto, Serie, Ordem, Descricao, Disponivel, Data) " +
                                                "VALUES (@Filial, @Produto, @Serie, @Ordem, @Descricao, @Disponivel, @Data)", con);
                Command.Parameters.AddWithValue("@Filial", filial);
                Command.Parameters.AddWithValue("@Produto", produto);
                Command.Parameters.AddWithValue("@Serie", serie);
                Command.Parameters.AddWithValue("@Ordem", ordem);
                Command.Parameters.AddWithValue("@Descricao", descricao);
                Command.Parameters.AddWithValue("@Disponivel", disponivel);
                Command.Parameters.AddWithValue("@Data", data);
                Command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // Any failure, including the enlistment itself, rolls back the whole shared
                // transaction before rethrowing, so earlier work in the same transaction is undone
                // too.
                MASTER_TRANSACTION.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Returns the movement with the highest Ordem for a product and serial. Because of TOP (1)
        /// with ORDER BY Ordem DESC, the list holds zero or one element.
        /// </summary>
        public List<ProdutoSerie> getUltimaSerie(string produto, string serie)
        {
            List<ProdutoSerie> lista = new List<ProdutoSerie>();
            SqlDataReader Reader = null;
            string conexao = Dados.StringDeConexao;
            SqlConnection Base = new SqlConnection(conexao);
            using (Base)
            {
                try
                {
                    SqlCommand Select_Query = new SqlCommand("SELECT TOP (1) Filial, Produto, Serie, Ordem, Descricao, Cliente, Disponivel, Data, Sequencia FROM Series " +
                                                                "WHERE (Produto = @Produto) AND (Serie = @Serie) ORDER BY Ordem DESC", Base);
                    Select_Query.Parameters.AddWithValue("@Produto", produto);
                    Select_Query.Parameters.AddWithValue("@Serie", serie);
                    Base.Open();
                    Reader = Select_Query.ExecuteReader();
                    while (Reader.Read())
                    {
                        ProdutoSerie ps = new ProdutoSerie();
                        // Filial and Produto are filled through their members, so ProdutoSerie
                        // must already hold those objects when it is constructed.
                        ps.Filial.Codigo = Int16.Parse(Reader[0].ToString());
                        ps.Produto.Codigo = Reader[1].ToString();
                        ps.Serie = Reader[2].ToString();
                        ps.Ordem = Int32.Parse(Reader[3].ToString());
                        ps.Descricao = Reader[4].ToString();
                        ps.Cliente = Convert.ToInt64(Reader[5].ToString());
                        ps.Disponivel = Boolean.Parse(Reader[6].ToString());
                        // A NULL Data reads as an empty string, and in that case Data keeps the
                        // value ProdutoSerie gave it.
                        if (!Reader[7].ToString().Equals(""))
                        {
                            ps.Data = DateTime.Parse(Reader[7].ToString());
                        }

                        ps.Sequencia = Int32.Parse(Reader[8].ToString());

                        lista.Add(ps);
                    }
                    Base.Close();
                }
                catch
                {
                    Base.Close();
                    throw;
                }
            }
            return lista;
        }

        /// <summary>
        /// Returns the highest Ordem for the pair, or 0 through ISNULL when the pair has no rows.
        /// con must be open, and it is neither enlisted nor closed here.
        /// </summary>
        public int getUltimaOrdem(string produto, string serie, SqlConnection con)
        {
            int retorno=0;
            SqlCommand Select_Query = new SqlCommand("SELECT ISNULL(Max(Ordem), 0) as MaxID FROM Series WHERE (Produto = @Produto) AND (Serie = @Serie)", con);
            Select_Query.Parameters.AddWithValue("@Produto", produto);
            Select_Query.Parameters.AddWithValue("@Serie", serie);
            retorno = Int32.Parse(Select_Query.ExecuteScalar().ToString());

            return retorno;

        }

        /// <summary>
        /// Runs the same query as the overload above, but on a connection it opens and closes
        /// itself.
        /// </summary>
        public int getUltimaOrdem(string produto, string serie)
        {
            int retorno = 0;
            string conexao = Dados.StringDeConexao;
            SqlConnection Base = new SqlConnection(conexao);
            using (Base)
            {
                try
                {
                    SqlCommand Select_Query = new SqlCommand("SELECT ISNULL(Max(Ordem), 0) as MaxID FROM Series WHERE (Produto = @Produto) AND (Serie = @Serie)", Base);
                    Select_Query.Parameters.AddWithValue("@Produto", produto);
                    Select_Query.Parameters.AddWithValue("@Serie", serie);
                    Base.Open();
                    retorno = Int32.Parse(Select_Query.ExecuteScalar().ToString());
                }
                catch
                {
                    Base.Close();
                    throw;
                }
                finally
                {
                    Base.Close();
                }
            }
            return retorno;

        }
    }
}
