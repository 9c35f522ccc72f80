/*
 * Stores commission bands for products in plugin_Produtos_FaixaComissao, where each row ties a
 * product code to a price range, a commission value and a validity period from DataIN to DataFN.
 * Static methods insert a band, change its end date, delete it by ID, or load all bands of one
 * product sorted by minimum price. Each method opens its own connection inside a using block and
 * rethrows any database error to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
    public class ProdutoFaixaComissaoDAL
    {
        public static void set(ProdutoFaixaComissao o)
        {
            using (SqlConnection myConnection = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {   
                    SqlCommand myCommand = new SqlCommand
                        (@"INSERT INTO plugin_Produtos_FaixaComissao (Produto, 
                    Preco_Minimo, Preco_Maximo, Comissao, DataIN, DataFN) VALUES (@Produto, 
                    @Preco_Minimo, @Preco_Maximo, @Comissao, @DataIN, @DataFN)",
                     myConnection);

                    // Only the product code is stored, so o.Produto must be set; a null Produto
                    // throws here, before the connection is opened.
                    myCommand.Parameters.AddWithValue("@Produto", o.Produto.Codigo);
                    myCommand.Parameters.AddWithValue("@Preco_Minimo", o.Preco_Minimo);
                    myCommand.Parameters.AddWithValue("@Preco_Maximo", o.Preco_Maximo);
                    myCommand.Parameters.AddWithValue("@Comissao", o.Comissao);
                    myCommand.Parameters.AddWithValue("@DataIN", o.DataIN);
                    // The ID column is not supplied and the new ID is not read back, so o.ID keeps
                    // whatever value it held before the insert.
                    myCommand.Parameters.AddWithValue("@DataFN", o.DataFN);     

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    myConnection.Close();
                }

            }
        }

        public static void upDataFN(ProdutoFaixaComissao o)
        {
            using (SqlConnection myConnection = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand myCommand = new SqlCommand
                         (@"UPDATE plugin_Produtos_FaixaComissao 
                        SET DataFN = @DataFN WHERE (ID = @ID)",
                         myConnection);

                    // Only the end date changes; product, price range and commission of the band
                    // stay as stored, and the row is picked by o.ID.
                    myCommand.Parameters.AddWithValue("@DataFN", o.DataFN);
                    myCommand.Parameters.AddWithValue("@ID", o.ID);

                    myConnection.Open();
                    // An ID that matches no row updates nothing and raises no error.
                    myCommand.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    myConnection.Close();
                }

            }
        }

        public static void del(int id)
        {
            using (SqlConnection myConnection = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    String selectSTR = @"DELETE FROM  plugin_Produtos_FaixaComissao WHERE (ID = @ID)";

                    SqlCommand myCommand = new SqlCommand(selectSTR, myConnection);
                    myCommand.Parameters.AddWithValue("@ID", id);                                       

                    myConnection.Open();
                    // Deleting an ID that does not exist affects no rows and does not throw.
                    myCommand.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    myConnection.Close();
                }

            }
        }

        public static List<ProdutoFaixaComissao> list(String produto)
        {
            List<ProdutoFaixaComissao> list = new List<ProdutoFaixaComissao>();
            SqlDataReader myReader = null;            

            using (SqlConnection myConnection = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    String selectSTR = "SELECT ID, Produto, Preco_Minimo, Preco_Maximo, Comissao,"+
                        " DataIN, DataFN"+
                        " FROM plugin_Produtos_FaixaComissao"+
                        " WHERE (Produto = @Produto)"+
                        " ORDER BY Preco_Minimo";

                    SqlCommand myCommand = new SqlCommand(selectSTR, myConnection);
                    myCommand.Parameters.AddWithValue("@Produto", produto);

                    
                    myConnection.Open();
                    // With CloseConnection, closing the reader would also close the connection;
                    // here the connection is closed in the finally block once all rows have been
                    // read.
                    myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    while (myReader.Read())
                    {
                        ProdutoFaixaComissao o = new ProdutoFaixaComissao();
                        // Each column is converted through its string form, so a NULL column
                        // becomes an empty string, the Parse call throws FormatException, and the
                        // whole list is abandoned.
                        o.ID = int.Parse(myReader[0].ToString());
                        // Writing into o.Produto needs the new object to already hold a Produto;
                        // if it does not, this line throws.
                        o.Produto.Codigo = myReader[1].ToString();
                        o.Preco_Minimo = decimal.Parse(myReader[2].ToString());
                        o.Preco_Maximo = decimal.Parse(myReader[3].ToString());
                        o.Comissao = decimal.Parse(myReader[4].ToString());
                        // DateTime.Parse and decimal.Parse read the text with the current culture,
                        // the same culture ToString used to write it, so the round trip holds as
                        // long as the culture does not change in between.
                        o.DataIN = DateTime.Parse(myReader[5].ToString());
                        o.DataFN = DateTime.Parse(myReader[6].ToString());

                        list.Add(o);
                    }
                }
                catch
                {                    
                    throw;
                }
                finally
                {
                    myConnection.Close();                    
                }
            }
            // A product with no bands gets an empty list, not null.
            return list;
        }
    
    }
}
