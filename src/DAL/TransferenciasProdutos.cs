using BLL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAL
{
    public class TransferenciasProdutos
    {
        public static int setTransferenciasProdutos(TransferenciaProduto o)
        {
            int id = 0;
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(@"INSERT INTO Transferencia
                                                    (Filial, Transferencia, Produto, Ordenacao, Tipo, Nome, Fracionado, Qtde,
                                                        Preco_Unitario, Preco_Total, Cod_Tamanho, Nome_Tamanho, Cod_Cor, Nome_Cor, Edicao, Serie, Lote, Validade)
                                                    VALUES(@Filial, @Transferencia, @Produto, @Ordenacao, @Tipo, @Nome, @Fracionado, @Qtde,
                                                            @Preco_Unitario, @Preco_Total, @Cod_Tamanho, @Nome_Tamanho, @Cod_Cor, @Nome_Cor, @Edicao, @Serie, @Lote, @Validade) 
                                                    SELECT @@Identity", con);
                    cmd.Parameters.AddWithValue("@Filial", o.Filial);
                    cmd.Parameters.AddWithValue("@Transferencia", o.Transferencia);
                    cmd.Parameters.AddWithValue("@Produto", o.Produto.Codigo);
                    cmd.Parameters.AddWithValue("@Ordenacao", o.Produto.Codigo_Ordenacao);
                    cmd.Parameters.AddWithValue("@Tipo", o.Produto.Tipo);
                    cmd.Parameters.AddWithValue("@Nome", o.Produto.Nome);
                    cmd.Parameters.AddWithValue("@Fracionado", o.Produto.Fracionado);
                    cmd.Parameters.AddWithValue("@Qtde", o.Qtde);
                    cmd.Parameters.AddWithValue("@Preco_Unitario",o.Produto.Preco1);
                    cmd.Parameters.AddWithValue("@Preco_Total",o.Qtde * o.Produto.Preco1);
                    cmd.Parameters.AddWithValue("@Cod_Tamanho",o.Produto.Tamanho.Codigo);
                    cmd.Parameters.AddWithValue("@Nome_Tamanho",o.Produto.Tamanho.Nome);
                    cmd.Parameters.AddWithValue("@Cod_Cor",o.Produto.Cor.Codigo);
                    cmd.Parameters.AddWithValue("@Nome_Cor",o.Produto.Cor.Nome);
                    cmd.Parameters.AddWithValue("@Edicao", o.Edicao);
                    cmd.Parameters.AddWithValue("@Serie", o.Serie);
                    cmd.Parameters.AddWithValue("@Lote", o.Lote);
                    cmd.Parameters.AddWithValue("@Validade", o.Validade);

                    con.Open();
                    id = int.Parse(cmd.ExecuteScalar().ToString());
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
            return id;
        }
        public static List<TransferenciaProduto> listByTransferencia(short filial, int transferencia)
        {
            List<TransferenciaProduto> list = new List<TransferenciaProduto>();

            var cs = Dados.StringDeConexao;
            var conn = new SqlConnection(cs);
            SqlDataReader reader = null;
            var cmd = conn.CreateCommand();
            var sql = @"SELECT Ordem, Produto, Qtde, Edicao, Serie, Lote, Validade, Linha FROM Transferencia
                        WHERE (Filial = @Filial) AND (Transferencia = @Transferencia) ORDER BY Ordem";
            try
            {
                conn.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Transferencia", transferencia);
                
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {

                    TransferenciaProduto p = new TransferenciaProduto(filial, transferencia);
                    p.Ordem = int.Parse(reader[0].ToString());
                    p.Produto = new Produto().getProduto(reader[1].ToString());
                    p.Qtde = decimal.Parse(reader[2].ToString());
                    p.Edicao = reader[3].ToString();
                    p.Serie = reader[4].ToString();
                    p.Lote = reader[5].ToString();
                    p.Validade = DateTime.Parse(reader[6].ToString());
                    if (string.IsNullOrEmpty(reader[7].ToString())) p.Linha = 0; else p.Linha = int.Parse(reader[7].ToString());
                    list.Add(p);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
            return list;
        }
        public static void delItem(int ordem)
        {
            var cs = Dados.StringDeConexao;
            var conn = new SqlConnection(cs);
            var cmd = conn.CreateCommand();
            var sql = @"DELETE FROM Transferencia WHERE (Ordem = @Ordem)";
            try
            {
                conn.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Ordem", ordem);
                
                cmd.ExecuteNonQuery();

            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
