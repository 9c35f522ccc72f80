/*
 * Writes and reads goods receipt headers in the Entradas table. Each method opens its own
 * connection from Dados.StringDeConexao and runs one parameterized command. The insert and the two
 * updates show errors in a message box and return normally, while getEntradas and listDevolucoes
 * rethrow. The header row is the one that listUltimaCompra joins to receipt lines, and its totals
 * are set separately from the lines through upEntradaTotal.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BLL;
using DAL;

namespace DAL
{
    /// <summary>
    /// Holds no fields; setEntrada and getEntradas are instance methods and the rest are static.
    /// </summary>
    public class Entradas
    {
        /// <summary>
        /// Inserts a receipt header with fixed values for branch, operation code, operation type
        /// and the two account plans. horagravado is stored as the string it is given.
        /// </summary>
        public void setEntrada(long sequencia, DateTime data, string horagravado, Int16 funcionario, long fornecedor)
        {
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            string comando = "INSERT INTO Entradas (Filial, Sequencia, Data, Cod_Operacao, Tipo_Operacao, " +
                            "Operador, Fornecedor, Hora_Gravado, Plano_Conta, Plano_Conta_Frete) " +
                            "VALUES (@Filial, @Sequencia, @Data, @Cod_Operacao, @Tipo_Operacao, @Operador, @Fornecedor, @Hora_Gravado, " +
                            "@Plano_Conta, @Plano_Conta_Frete)";
            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                com.Parameters.AddWithValue("@Data", data);
                // The operation code 70 and type "PED" are fixed for every header inserted here.
                com.Parameters.AddWithValue("@Cod_Operacao", 70);
                com.Parameters.AddWithValue("@Tipo_Operacao", "PED");
                com.Parameters.AddWithValue("@Operador", funcionario);
                com.Parameters.AddWithValue("@Fornecedor", fornecedor);
                com.Parameters.AddWithValue("@Hora_Gravado", horagravado);
                com.Parameters.AddWithValue("@Plano_Conta", 1);
                com.Parameters.AddWithValue("@Plano_Conta_Frete", 20);
                com.ExecuteNonQuery();
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Writes the same amount to both the Produtos and Total columns, for example a sum
        /// returned by EntradaProdutos.getTotalProdutos. The filial argument is not used; Filial is
        /// bound to 1.
        /// </summary>
        public static void upEntradaTotal(Int16 filial, long sequencia, decimal total)
        {
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            string comando = "UPDATE Entradas " +
                            "SET Produtos = @Produtos, Total = @Total " +
                            "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";

            try
            {
                con.Open();
                com.CommandText = comando;
                // Products and Total end up equal because no freight or other charges are added
                // here.
                com.Parameters.AddWithValue("@Produtos", total);
                com.Parameters.AddWithValue("@Total", total);
                com.Parameters.AddWithValue("@Filial", 1);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                com.ExecuteNonQuery();
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show("Error ao atualizar o total da entrada: " + erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Sets the order number of a header; this update uses the filial argument as given.
        /// </summary>
        public static void upNumPedido(Int16 filial, int sequencia, string pedido)
        {
            string strCon = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand com = con.CreateCommand();
            string comando = "UPDATE Entradas " +
                            "SET Pedido = @Pedido " +
                            "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";

            try
            {
                con.Open();
                com.CommandText = comando;
                com.Parameters.AddWithValue("@Pedido", pedido);
                com.Parameters.AddWithValue("@Filial", filial);
                com.Parameters.AddWithValue("@Sequencia", sequencia);
                com.ExecuteNonQuery();
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show("Error ao atualizar o total da entrada: " + erro.Message.ToString());
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Returns the first matching header, or an empty object if none is found. Any error
        /// reaches the caller.
        /// </summary>
        public BLL.Entrada getEntradas(Int16 filial, long sequencia)
        {
            BLL.Entrada entradas = new BLL.Entrada();
            SqlDataReader dr = null;
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                // Returns the supplier and operation type of one header; this read uses the filial
                // argument.
                string comando = "SELECT Fornecedor, Tipo_Operacao FROM Entradas " +
                        "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                try
                {
                    SqlCommand com = new SqlCommand(comando, con);
                    com.Parameters.AddWithValue("@Filial", filial);
                    com.Parameters.AddWithValue("@Sequencia", sequencia);
                    con.Open();
                    dr = com.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        // A NULL Fornecedor yields an empty string, so long.Parse throws, and the
                        // catch below rethrows the error.
                        entradas.Fornecedor = long.Parse(dr[0].ToString());
                        entradas.Tipo_Operacao = dr[1].ToString();
                        break;
                    }
                }
                catch
                {
                    // The connection is closed before rethrowing; the using block would also
                    // dispose it.
                    con.Close();
                    throw;
                }
            }
            return entradas;
        }

        /// <summary>
        /// Lists return receipts ("DEV") whose Troca_Da_Saida is 0 and whose date falls within the
        /// inclusive range, ordered by branch and sequence. Headers whose supplier is missing from
        /// Cli_For are dropped by the inner join. Errors are rethrown.
        /// </summary>
        public static List<BLL.Entrada> listDevolucoes(DateTime datain, DateTime datafn)
        {
            List<BLL.Entrada> listEntradas = new List<BLL.Entrada>();
            SqlDataReader dr = null;
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string comando = @"SELECT Entradas.Filial, Entradas.Sequencia, Entradas.Data, Cli_For.Nome, 
                        Entradas.Pedido, Entradas.Fornecedor FROM Entradas INNER JOIN
                        Cli_For ON Entradas.Fornecedor = Cli_For.Codigo
                        WHERE (Entradas.Troca_Da_Saida = @Troca) AND (Entradas.Tipo_Operacao = @Tipo) 
                        AND (Entradas.Data BETWEEN @DataIN AND @DataFN)
                        ORDER BY Entradas.Filial, Entradas.Sequencia";
                    SqlCommand com = new SqlCommand(comando, con);
                    com.Parameters.AddWithValue("@DataIN", datain);
                    com.Parameters.AddWithValue("@DataFN", datafn);
                    com.Parameters.AddWithValue("@Tipo", "DEV");
                    com.Parameters.AddWithValue("@Troca", 0);
                    con.Open();
                    dr = com.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        BLL.Entrada entradas = new BLL.Entrada();
                        // Filial and Sequencia are parsed from text, so a NULL value in either
                        // column throws a FormatException.
                        entradas.Filial = Int16.Parse(dr[0].ToString());
                        entradas.Sequencia = int.Parse(dr[1].ToString());
                        entradas.Data = DateTime.Parse(dr[2].ToString());
                        entradas.Fornecedor__Nome = dr[3].ToString();
                        entradas.Pedido = dr[4].ToString();
                        entradas.Fornecedor = long.Parse(dr[5].ToString());
                        listEntradas.Add(entradas);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }

            }
            return listEntradas;
        }
    }
}
