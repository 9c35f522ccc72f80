/*
 * Reads and writes sale product lines in the Saidas_Produtos table. setSaidas_Produtos inserts a
 * line into the main database, and setSaidas_Produtos_Emporio then fills the plugin quantity and
 * note of that same line, which getObsLinha reads back. getUltimaLinha counts the lines of a sale.
 * listProdBrisavex reads a sale's lines through the Dravezo connection string, and setProdBrisavex
 * inserts each of them into the main database with the same key. Every method opens its own
 * connection, runs one parameterized command and closes it, so the only state they share is the
 * connection strings in Dados.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using BLL;

namespace DAL
{
    public class Saidas_Produtos
    {
        /// <summary>
        /// Inserts one line with the Filial, Sequencia and Linha key that the caller has already
        /// set on the object. It writes only the fifteen listed columns, so discount, freight and
        /// second-seller values are not stored here.
        /// </summary>
        public static void setSaidas_Produtos(BLL.Saidas_Produtos o)
        {
            string strcon = Dados.StringDeConexao;

            // This connection is not in a using block, so the finally below is what closes it,
            // whether Open, the parameters or the execute throws.
            SqlConnection con = new SqlConnection(strcon);
            SqlCommand cmd = con.CreateCommand();
            string sql = "INSERT INTO Saidas_Produtos " +
                "(" +
                "Filial, Sequencia, Linha, Codigo, Tabela_Preco, Vendedor, Comissionado, " +
                "Digitos_Preco, Qtde, Preco_Unitario, Preco_Total, Preco_Final, Tipo_ICMS, Custo_Unit, Custo_Total" +
                ") VALUES " +
                "(" +
                "@Filial, @Sequencia, @Linha, @Codigo, @Tabela_Preco, @Vendedor, @Comissionado, " +
                "@Digitos_Preco, @Qtde, @Preco_Unitario, @Preco_Total, @Preco_Final, @Tipo_ICMS, @Custo_Unit, @Custo_Total" +
                ")";
            try
            {
                con.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Filial", o.Filial);
                cmd.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                cmd.Parameters.AddWithValue("@Linha", o.Linha);
                cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
                cmd.Parameters.AddWithValue("@Tabela_Preco", o.Tabela_Preco);
                cmd.Parameters.AddWithValue("@Vendedor", o.Vendedor);
                cmd.Parameters.AddWithValue("@Comissionado", o.Comissionado);
                cmd.Parameters.AddWithValue("@Digitos_Preco", o.Digitos_Preco);
                cmd.Parameters.AddWithValue("@Qtde", o.Qtde);
                // Property and column names differ here: Preco_Unit fills column Preco_Unitario,
                // and on the Custo_Unit line Custo_Unitario fills column Custo_Unit.
                cmd.Parameters.AddWithValue("@Preco_Unitario", o.Preco_Unit);
                cmd.Parameters.AddWithValue("@Preco_Total", o.Preco_Total);
                cmd.Parameters.AddWithValue("@Preco_Final", o.Preco_Final);
                cmd.Parameters.AddWithValue("@Tipo_ICMS", o.Tipo_ICMS);
                cmd.Parameters.AddWithValue("@Custo_Unit", o.Custo_Unitario);
                cmd.Parameters.AddWithValue("@Custo_Total", o.Custo_Total);
                // The affected-row count is discarded; a key or constraint violation surfaces as a
                // SqlException instead.
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so this catch changes
                // nothing beyond letting finally run.
                throw;
            }
            finally
            {
                con.Close();
            }
        }
        /// <summary>
        /// Updates only plugin_QtdeExata and plugin_Obs on the line matching the three-part key. If
        /// that line has not been inserted yet, zero rows match and no error is raised, so
        /// setSaidas_Produtos must run first for the same key.
        /// </summary>
        public static void setSaidas_Produtos_Emporio(BLL.Saidas_Produtos o)
        {
            string strcon = Dados.StringDeConexao;

            SqlConnection con = new SqlConnection(strcon);
            SqlCommand cmd = con.CreateCommand();
            string sql = "UPDATE Saidas_Produtos SET plugin_QtdeExata = @plugin_QtdeExata, " +
                "plugin_Obs = @plugin_Obs " +
                "WHERE Filial = @Filial AND Sequencia = @Sequencia AND Linha = @Linha";
                
            try
            {
                con.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@plugin_QtdeExata", o.plugin_QtdeExata);
                cmd.Parameters.AddWithValue("@plugin_Obs", o.plugin_Obs);
                cmd.Parameters.AddWithValue("@Filial", o.Filial);
                cmd.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                cmd.Parameters.AddWithValue("@Linha", o.Linha);
                
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Reads every line of one sale from the database behind StringDeConexao_Dravezo and
        /// returns them ordered by Linha, giving an empty list when the sale has no lines.
        /// </summary>
        public static List<BLL.Saidas_Produtos> listProdBrisavex(short filial, int sequencia)
        {
            SqlDataReader dr = null;
            List<BLL.Saidas_Produtos> lista = new List<BLL.Saidas_Produtos>();

            using (SqlConnection con = new SqlConnection(DAL.Dados.StringDeConexao_Dravezo))
            {
                try
                {
                    // The column order here fixes the dr[0] to dr[20] indexes below, so adding or
                    // moving a column means renumbering every read.
                    SqlCommand cmd = new SqlCommand("SELECT Filial, Sequencia, Linha, Codigo, Tabela_Preco, " +
                        "Vendedor, Vendedor2, Qtde, Preco_Unit, Preco_Total, Desconto_Perc, " +
                        "Desconto_Valor, Preco_com_Desc, Preco_Final, Codigo_Sem_Grade, " +
                        "Preco_Tabela, Custo_Unitario, Custo_Total, Classe_Imposto, Valor_Frete," +
                        "Despesa_Acessoria " +
                        "FROM Saidas_Produtos WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) " +
                        "ORDER BY Linha", con);
                    con.Open();
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    // With CloseConnection, ending the reader would also close the connection;
                    // here the finally and the using block close it.
                    dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        BLL.Saidas_Produtos o = new BLL.Saidas_Produtos();
                        // Each value goes through ToString and Parse, so a NULL column becomes an
                        // empty string and Parse throws FormatException, which aborts the whole
                        // list rather than skipping the row.
                        o.Filial = short.Parse(dr[0].ToString());
                        o.Sequencia = int.Parse(dr[1].ToString());
                        o.Linha = short.Parse(dr[2].ToString());
                        o.Codigo = dr[3].ToString();
                        o.Tabela_Preco = dr[4].ToString();
                        // short.Parse also throws OverflowException for a value above 32767 or
                        // below -32768.
                        o.Vendedor = short.Parse(dr[5].ToString());
                        o.Vendedor2 = short.Parse(dr[6].ToString());
                        // decimal.Parse reads the text that ToString produced under the same
                        // current culture, so the decimal separator round-trips.
                        o.Qtde= decimal.Parse(dr[7].ToString());
                        o.Preco_Unit = decimal.Parse(dr[8].ToString());
                        o.Preco_Total = decimal.Parse(dr[9].ToString());
                        o.Desconto_Perc = decimal.Parse(dr[10].ToString());
                        o.Desconto_Valor = decimal.Parse(dr[11].ToString());                
                        o.Preco_com_Desc = decimal.Parse(dr[12].ToString());
                        o.Preco_Final = decimal.Parse(dr[13].ToString());
                        // Column Codigo_Sem_Grade maps to property CodigoSemGrade; the insert in
                        // setProdBrisavex reverses this mapping.
                        o.CodigoSemGrade = dr[14].ToString();
                        o.Preco_Tabela = decimal.Parse(dr[15].ToString());
                        o.Custo_Unitario = decimal.Parse(dr[16].ToString());
                        o.Custo_Total = decimal.Parse(dr[17].ToString());
                        o.Classe_Imposto = int.Parse(dr[18].ToString());
                        o.Valor_Frete = decimal.Parse(dr[19].ToString());
                        o.Despesa_Acessoria = decimal.Parse(dr[20].ToString());
                        lista.Add(o);
                    }                    
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
            return lista;
        }        
        /// <summary>
        /// Writes one line read by listProdBrisavex into the main database with the same key. If
        /// that key already exists there, the insert fails as far as the table's keys allow.
        /// </summary>
        public static void setProdBrisavex(BLL.Saidas_Produtos obj)
        {            
            using (SqlConnection con = new SqlConnection(DAL.Dados.StringDeConexao))
            {
                try
                {
                    // The column list matches the SELECT in listProdBrisavex, so every field read
                    // there is written back unchanged under the same Filial, Sequencia and Linha.
                    SqlCommand cmd = new SqlCommand("INSERT INTO Saidas_Produtos (Filial, Sequencia, Linha, " +
                        "Codigo, Tabela_Preco, " +                        
                        "Vendedor, Vendedor2, Qtde, Preco_Unit, Preco_Total, Desconto_Perc, " +
                        "Desconto_Valor, Preco_com_Desc, Preco_Final, Codigo_Sem_Grade, " +
                        "Preco_Tabela, Custo_Unitario, Custo_Total, Classe_Imposto, Valor_Frete, Despesa_Acessoria)" +
                        "VALUES" +
                        "(@Filial, @Sequencia, @Linha," +
                        "@Codigo, @Tabela_Preco," +
                        "@Vendedor, @Vendedor2, @Qtde, @Preco_Unit, @Preco_Total, @Desconto_Perc," +
                        "@Desconto_Valor, @Preco_com_Desc, @Preco_Final, @Codigo_Sem_Grade," +
                        "@Preco_Tabela, @Custo_Unitario, @Custo_Total, @Classe_Imposto, @Valor_Frete, @Despesa_Acessoria)", con);
                    con.Open();
                    cmd.Parameters.AddWithValue("@Filial", obj.Filial);
                    cmd.Parameters.AddWithValue("@Sequencia", obj.Sequencia);
                    cmd.Parameters.AddWithValue("@Linha", obj.Linha);
                    cmd.Parameters.AddWithValue("@Codigo", obj.Codigo);
                    cmd.Parameters.AddWithValue("@Tabela_Preco", obj.Tabela_Preco);
                    cmd.Parameters.AddWithValue("@Vendedor", obj.Vendedor);
                    cmd.Parameters.AddWithValue("@Vendedor2", obj.Vendedor2);
                    cmd.Parameters.AddWithValue("@Qtde", obj.Qtde);
                    cmd.Parameters.AddWithValue("@Preco_Unit", obj.Preco_Unit);
                    cmd.Parameters.AddWithValue("@Preco_Total", obj.Preco_Total);
                    cmd.Parameters.AddWithValue("@Desconto_Perc", obj.Desconto_Perc);
                    cmd.Parameters.AddWithValue("@Desconto_Valor", obj.Desconto_Valor);
                    cmd.Parameters.AddWithValue("@Preco_com_Desc", obj.Preco_com_Desc);
                    cmd.Parameters.AddWithValue("@Preco_Final", obj.Preco_Final);
                    cmd.Parameters.AddWithValue("@Codigo_Sem_Grade", obj.CodigoSemGrade);                   
                    cmd.Parameters.AddWithValue("@Preco_Tabela", obj.Preco_Tabela);
                    cmd.Parameters.AddWithValue("@Custo_Unitario", obj.Custo_Unitario);
                    cmd.Parameters.AddWithValue("@Custo_Total", obj.Custo_Total);
                    cmd.Parameters.AddWithValue("@Classe_Imposto", obj.Classe_Imposto);
                    cmd.Parameters.AddWithValue("@Valor_Frete", obj.Valor_Frete);
                    cmd.Parameters.AddWithValue("@Despesa_Acessoria", obj.Despesa_Acessoria);
                    // Each call uses its own connection and no transaction, so when copying
                    // several lines a failure leaves the earlier ones already inserted.
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
           
        }

        public static short getUltimaLinha(short filial, int sequencia)
        {
            short ultima_linha = 0;
            string strcon = Dados.StringDeConexao;

            SqlConnection con = new SqlConnection(strcon);
            SqlCommand cmd = con.CreateCommand();
            // COUNT(Linha) ignores rows whose Linha is NULL, and it yields 0 when the sale has no
            // lines at all.
            string sql = "SELECT COUNT(Linha) as MaxID FROM Saidas_Produtos WHERE " +
                "(Filial = @Filial) AND (Sequencia = @Sequencia)";

            try
            {
                con.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                // An aggregate query always returns one row, so ExecuteScalar is not null here; a
                // count above 32767 makes short.Parse throw OverflowException.
                ultima_linha = short.Parse(cmd.ExecuteScalar().ToString());
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                con.Close();
            }
            return ultima_linha;
        }
        /// <summary>
        /// Reads the note saved by setSaidas_Produtos_Emporio for one line.
        /// </summary>
        public static string getObsLinha(short filial, int sequencia, short linha)
        {
            var obs = "";
            using(SqlConnection con = new SqlConnection(DAL.Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT plugin_Obs FROM Saidas_Produtos WHERE " +
                        "(Filial = @Filial) AND (Sequencia = @Sequencia) AND (Linha = @Linha)", con);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    cmd.Parameters.AddWithValue("@Linha",linha);
                    con.Open();
                    // No row (null) and a NULL column (DBNull) both give the empty string.
                    obs = Convert.ToString(cmd.ExecuteScalar());
                }
                catch(Exception)
                {
                    // Closing here and again in finally is harmless because Close may be called on
                    // an already closed connection.
                    con.Close();
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
            return obs;
        }

    }
}
