/*
 * Reads and writes rows of the Saidas table in SQL Server through static methods. Each method
 * opens its own SqlConnection, builds one parameterized SqlCommand, runs it and closes the
 * connection in a finally block, so no connection or other state is shared between calls. Rows are
 * addressed by the pair Filial and Sequencia. Writes take a BLL.Saidas or BLL.SaidasEmporio
 * object, while reads fill new BLL.Saidas objects by parsing the string form of each column value.
 * Most methods use Dados.StringDeConexao, but getDravezo and both listSaidasDravezo overloads read
 * through Dados.StringDeConexao_Dravezo, and getDravezo selects the same columns that
 * setSaidaDravezo inserts. Exceptions from the database or from parsing reach the caller
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAL
{
    /// <summary>
    /// The class has no fields. Each member is static and keeps nothing between calls, so each call
    /// pays for opening and closing its own connection and sees only what is in the database at
    /// that moment.
    /// </summary>
    public class Saidas
    {
        #region SAIDAS

        /// <summary>
        /// Inserts one new Saidas row from the fourteen listed properties of o. Columns not named
        /// in the statement are left to whatever the table definition gives them. If a row with the
        /// same key already exists, the database's reaction depends on the table's constraints, and
        /// any resulting error propagates.
        /// </summary>
        public static void setSaida(BLL.Saidas o)
        {
            // The connection is created here but is not opened until inside the try, so a failure
            // to connect still passes through the finally block.
            var pool = Dados.StringDeConexao;
            SqlConnection oSqlconnection = new SqlConnection(pool);
            SqlCommand oSqlcommand = oSqlconnection.CreateCommand();
            string oSqlCmd;

            // Every placeholder in the VALUES list must have a matching AddWithValue call below.
            // SqlClient binds parameters by name, so the order of the calls does not matter, but a
            // missing name makes the statement fail at execution.
            oSqlCmd = "INSERT INTO Saidas (Filial, Data, Sequencia, Cod_Operacao, Tipo_Operacao, Caixa, Operador, Cliente, Tabela, Vendedor1, Comissionado, Produtos, Total, Hora_Gravado) VALUES (@Filial, @Data, @Sequencia, @Cod_Operacao, @Tipo_Operacao, @Caixa, @Operador, @Cliente, @Tabela, @Vendedor1, @Comissionado, @Produtos, @Total, @Hora_Gravado)";
            try
            {
                // Open comes before the parameters are added. That is harmless because parameters
                // are only sent when ExecuteNonQuery runs.
                oSqlconnection.Open();
                oSqlcommand.CommandText = oSqlCmd;
                // AddWithValue infers the SQL type from the .NET type of each property. For
                // example, a short Filial is sent as smallint and a decimal Total as decimal, so
                // changing a property type in BLL.Saidas changes what is sent here.
                oSqlcommand.Parameters.AddWithValue("@Filial", o.Filial);
                oSqlcommand.Parameters.AddWithValue("@Data", o.Data);
                oSqlcommand.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                oSqlcommand.Parameters.AddWithValue("@Cod_Operacao", o.Cod_Operacao);
                oSqlcommand.Parameters.AddWithValue("@Tipo_Operacao", o.Tipo_Operacao);
                oSqlcommand.Parameters.AddWithValue("@Caixa", o.Caixa);
                oSqlcommand.Parameters.AddWithValue("@Operador", o.Operador);
                oSqlcommand.Parameters.AddWithValue("@Cliente", o.Cliente);
                oSqlcommand.Parameters.AddWithValue("@Tabela", o.Tabela);
                oSqlcommand.Parameters.AddWithValue("@Vendedor1", o.Vendedor1);
                oSqlcommand.Parameters.AddWithValue("@Comissionado", o.Comissionado);
                oSqlcommand.Parameters.AddWithValue("@Produtos", o.Produtos);
                oSqlcommand.Parameters.AddWithValue("@Total", o.Total);
                oSqlcommand.Parameters.AddWithValue("@Hora_Gravado", o.Hora_Gravado);
                // The affected-row count returned by ExecuteNonQuery is ignored, so the caller
                // gets no signal about how many rows were written.
                oSqlcommand.ExecuteNonQuery();
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace intact. The
                // finally block below still runs before the exception leaves the method.
                throw;
            }
            finally
            {
                // Close runs on both success and failure, which returns the connection even when
                // the insert throws.
                oSqlconnection.Close();
            }
        }

        /// <summary>
        /// Overwrites five columns of the existing row identified by o.Filial and o.Sequencia and
        /// leaves every other column as it was. If no row matches, nothing changes and no exception
        /// is raised, because the affected-row count is not checked.
        /// </summary>
        public static void upSaida(BLL.Saidas o)
        {
            var pool = Dados.StringDeConexao;
            SqlConnection oSqlconnection = new SqlConnection(pool);
            SqlCommand oSqlcommand = oSqlconnection.CreateCommand();
            string oSqlCmd;

            // Filial and Sequencia appear only in the WHERE clause, so this method cannot move a
            // row to another key. To change the key, a caller would need a different statement.
            oSqlCmd = "UPDATE Saidas SET Cliente = @Cliente, Vendedor1 = @Vendedor1, Comissionado = @Comissionado, Produtos = @Produtos, Total = @Total WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
            try
            {
                oSqlconnection.Open();
                oSqlcommand.CommandText = oSqlCmd;
                oSqlcommand.Parameters.AddWithValue("@Cliente", o.Cliente);
                oSqlcommand.Parameters.AddWithValue("@Vendedor1", o.Vendedor1);
                oSqlcommand.Parameters.AddWithValue("@Comissionado", o.Comissionado);
                oSqlcommand.Parameters.AddWithValue("@Produtos", o.Produtos);
                oSqlcommand.Parameters.AddWithValue("@Total", o.Total);
                oSqlcommand.Parameters.AddWithValue("@Filial", o.Filial);
                oSqlcommand.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                // If Filial and Sequencia match several rows, all of them receive the same five
                // values.
                oSqlcommand.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                oSqlconnection.Close();
            }
        }

        /// <summary>
        /// Despite the set prefix, this runs an UPDATE, not an INSERT. It writes the plugin_
        /// columns onto a row that must already exist for o.Filial and o.Sequencia, so the row is
        /// normally inserted first, for example through setSaida. If no row exists, the call
        /// silently does nothing.
        /// </summary>
        public static void setSaidaEmporio(BLL.SaidasEmporio o)
        {
            var pool = Dados.StringDeConexao;
            SqlConnection oSqlconnection = new SqlConnection(pool);
            SqlCommand oSqlcommand = oSqlconnection.CreateCommand();
            string oSqlCmd;

            // All nineteen plugin_ columns are replaced together, so a property left unset on o
            // overwrites whatever the row held before.
            oSqlCmd = "UPDATE Saidas SET plugin_ObsSubTotal = @plugin_ObsSubTotal, plugin_ObsFrete = @plugin_ObsFrete, plugin_ObsOutrosPlus = @plugin_ObsOutrosPlus, plugin_ObsOutros = @plugin_ObsOutros, plugin_ObsTotalPrazo = @plugin_ObsTotalPrazo, plugin_ObsDesc = @plugin_ObsDesc, plugin_ObsTotalAvista = @plugin_ObsTotalAvista, plugin_Observacoes = @plugin_Observacoes, plugin_Observacoes2 = @plugin_Observacoes2, plugin_OutrosPlusDesc = @plugin_OutrosPlusDesc, plugin_OutrosDesc = @plugin_OutrosDesc, plugin_SubTotal = @plugin_SubTotal, plugin_Frete = @plugin_Frete, plugin_OutrosPlus = @plugin_OutrosPlus, plugin_Outros = @plugin_Outros, plugin_TotalPrazo = @plugin_TotalPrazo, plugin_DescValor = @plugin_DescValor, plugin_DescPerc = @plugin_DescPerc, plugin_TotalAvista = @plugin_TotalAvista WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
            try
            {
                oSqlconnection.Open();
                oSqlcommand.CommandText = oSqlCmd;
                // Each plugin_ property is bound under a parameter name identical to its column
                // name. When adding a column, extend the SET list and add a matching AddWithValue
                // call here.
                oSqlcommand.Parameters.AddWithValue("@plugin_ObsSubTotal", o.plugin_ObsSubTotal);
                oSqlcommand.Parameters.AddWithValue("@plugin_ObsFrete", o.plugin_ObsFrete);
                oSqlcommand.Parameters.AddWithValue("@plugin_ObsOutrosPlus", o.plugin_ObsOutrosPlus);
                oSqlcommand.Parameters.AddWithValue("@plugin_ObsOutros", o.plugin_ObsOutros);
                oSqlcommand.Parameters.AddWithValue("@plugin_ObsTotalPrazo", o.plugin_ObsTotalPrazo);
                oSqlcommand.Parameters.AddWithValue("@plugin_ObsDesc", o.plugin_ObsDesc);
                oSqlcommand.Parameters.AddWithValue("@plugin_ObsTotalAvista", o.plugin_ObsTotalAvista);
                oSqlcommand.Parameters.AddWithValue("@plugin_Observacoes", o.plugin_Observacoes);
                oSqlcommand.Parameters.AddWithValue("@plugin_Observacoes2", o.plugin_Observacoes2);
                oSqlcommand.Parameters.AddWithValue("@plugin_OutrosPlusDesc", o.plugin_OutrosPlusDesc);
                oSqlcommand.Parameters.AddWithValue("@plugin_OutrosDesc", o.plugin_OutrosDesc);
                oSqlcommand.Parameters.AddWithValue("@plugin_SubTotal", o.plugin_SubTotal);
                oSqlcommand.Parameters.AddWithValue("@plugin_Frete", o.plugin_Frete);
                oSqlcommand.Parameters.AddWithValue("@plugin_OutrosPlus", o.plugin_OutrosPlus);
                oSqlcommand.Parameters.AddWithValue("@plugin_Outros", o.plugin_Outros);
                oSqlcommand.Parameters.AddWithValue("@plugin_TotalPrazo", o.plugin_TotalPrazo);
                oSqlcommand.Parameters.AddWithValue("@plugin_DescValor", o.plugin_DescValor);
                oSqlcommand.Parameters.AddWithValue("@plugin_DescPerc", o.plugin_DescPerc);
                oSqlcommand.Parameters.AddWithValue("@plugin_TotalAvista", o.plugin_TotalAvista);
                // The key parameters come last, but because binding is by name they could appear
                // anywhere in the list.
                oSqlcommand.Parameters.AddWithValue("@Filial", o.Filial);
                oSqlcommand.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                oSqlcommand.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                oSqlconnection.Close();
            }
        }

        /// <summary>
        /// Returns only Cod_Operacao and Data for one sale. When no row matches, the returned
        /// object is still a fresh BLL.Saidas with both properties at their defaults, so callers
        /// cannot tell a missing row from a row that holds default values.
        /// </summary>
        public static BLL.Saidas getSaidaNFe(short filial, int sequencia)
        {
            BLL.Saidas obj = new BLL.Saidas();
            SqlDataReader rdr = null;
            // The using block disposes the connection even if the explicit Close in finally were
            // skipped. The two together close the same connection twice, which SqlConnection
            // tolerates.
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strSql = "SELECT Cod_Operacao, Data FROM Saidas WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    // CommandBehavior.CloseConnection ties the connection's lifetime to the
                    // reader. Here the finally block closes the connection directly anyway.
                    rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    // The break at the end of the loop body means only the first returned row is
                    // copied, even if Filial and Sequencia match several rows.
                    while (rdr.Read())
                    {
                        // Values are converted through ToString and then parsed back. This relies
                        // on the column text being parseable under the current culture, for
                        // example a smallint 5 becomes "5" and then Int16 5.
                        obj.Cod_Operacao = Int16.Parse(rdr[0].ToString());
                        obj.Data = DateTime.Parse(rdr[1].ToString());
                        break;
                    }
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
            // The object is returned after the using block has closed the connection, so it
            // carries plain values only and no live reader.
            return obj;
        }


        /// <summary>
        /// Reads a single sale through the connection Dados.StringDeConexao_Dravezo rather than the
        /// default one. It fills the 32 selected columns, which are exactly the columns
        /// setSaidaDravezo inserts. Like getSaidaNFe, it returns an object with default values when
        /// no row matches.
        /// </summary>
        public static BLL.Saidas getDravezo(short filial, int sequencia)
        {
            BLL.Saidas obj = new BLL.Saidas();
            SqlDataReader rdr = null;
            // This connection string is the only thing that separates the source database of this
            // read from the target database that setSaidaDravezo writes to.
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao_Dravezo))
            {
                try
                {
                    // The reader indexes below are positional, so the order of this column list
                    // must stay aligned with rdr[0] through rdr[31]. Inserting a column in the
                    // middle shifts every later index.
                    string strSql = @"SELECT Filial, Data, Sequencia, Cod_Operacao, Tipo_Operacao,
                        Caixa, Cliente, Tabela, Vendedor1, Vendedor2, Produtos, Desconto_Produtos,
                        Frete, Total, Recebe_Dinheiro, Recebe_Cheques, Recebe_Cheques_Pre,
                        Recebe_Parcelamento, 
                        Recebe_Banco_Valor, Conta_Boleto, Total_Vista, Total_Prazo, Custo_Produtos,
                        Desconto_Perc, Frete_Tipo, Peso_Liquido, Peso_Bruto, Perc_Desconto,
                        Tot_Pecas, Nota_Impressa, Referencia_Interna, Despesa_Acessoria 
                        FROM Saidas WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    // Only the first matching row is copied because of the break at the end of the
                    // loop.
                    while (rdr.Read())
                    {
                        // Each numeric column is parsed from its text. A NULL column becomes an
                        // empty string, which the Parse calls do not accept, so every column read
                        // here is expected to hold a value.
                        obj.Filial = Int16.Parse(rdr[0].ToString());
                        obj.Data = DateTime.Parse(rdr[1].ToString());
                        obj.Sequencia = Int64.Parse(rdr[2].ToString());
                        obj.Cod_Operacao = Int16.Parse(rdr[3].ToString());
                        obj.Tipo_Operacao = rdr[4].ToString();
                        obj.Caixa = Int16.Parse(rdr[5].ToString());
                        obj.Cliente = Int64.Parse(rdr[6].ToString());
                        obj.Tabela = rdr[7].ToString();
                        obj.Vendedor1 = Int16.Parse(rdr[8].ToString());
                        // Vendedor2 is read here and by setSaidaDravezo, but it is not part of the
                        // column list of setSaida.
                        obj.Vendedor2 = Int16.Parse(rdr[9].ToString());
                        obj.Produtos = decimal.Parse(rdr[10].ToString());
                        obj.Desconto_Produtos = decimal.Parse(rdr[11].ToString());
                        obj.Frete = decimal.Parse(rdr[12].ToString());
                        obj.Total = decimal.Parse(rdr[13].ToString());
                        obj.Recebe_Dinheiro = decimal.Parse(rdr[14].ToString());
                        obj.Recebe_Cheques = decimal.Parse(rdr[15].ToString());
                        obj.Recebe_Cheques_Pre = decimal.Parse(rdr[16].ToString());
                        obj.Recebe_Parcelamento = decimal.Parse(rdr[17].ToString());
                        obj.Recebe_Banco_Valor = decimal.Parse(rdr[18].ToString());
                        obj.Conta_Boleto = Int16.Parse(rdr[19].ToString());
                        obj.Total_Vista = decimal.Parse(rdr[20].ToString());
                        obj.Total_Prazo = decimal.Parse(rdr[21].ToString());
                        obj.Custo_Produtos = decimal.Parse(rdr[22].ToString());
                        obj.Desconto_Perc = decimal.Parse(rdr[23].ToString());
                        obj.Frete_Tipo = rdr[24].ToString();
                        obj.Peso_Liquido = decimal.Parse(rdr[25].ToString());
                        obj.Peso_Bruto = decimal.Parse(rdr[26].ToString());
                        obj.Perc_Desconto = decimal.Parse(rdr[27].ToString());
                        obj.Tot_Pecas = decimal.Parse(rdr[28].ToString());
                        // Nota_Impressa is parsed as a 32-bit int, while the neighbouring code
                        // fields use Int16. The target property type must match.
                        obj.Nota_Impressa = Int32.Parse(rdr[29].ToString());
                        obj.Referencia_Interna = rdr[30].ToString();
                        obj.Despesa_Acessoria = decimal.Parse(rdr[31].ToString());
                        break;
                    }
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
            return obj;
        }

        /// <summary>
        /// Inserts a full 32-column Saidas row through the default connection and hands back the
        /// same obj unchanged. Its column list mirrors the SELECT in getDravezo, so an object
        /// returned by getDravezo carries every value this insert needs.
        /// </summary>
        public static BLL.Saidas setSaidaDravezo(BLL.Saidas obj)
        {
            // Unlike getDravezo, this writes through Dados.StringDeConexao.
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The column list and the VALUES list must stay in the same order as each
                    // other. The parameter bindings below match by name only.
                    string strSql = @"INSERT INTO Saidas (Filial, Data, Sequencia, Cod_Operacao, Tipo_Operacao,
                        Caixa, Cliente, Tabela, Vendedor1, Vendedor2, Produtos, Desconto_Produtos,
                        Frete, Total, Recebe_Dinheiro, Recebe_Cheques, Recebe_Cheques_Pre,
                        Recebe_Parcelamento, 
                        Recebe_Banco_Valor, Conta_Boleto, Total_Vista, Total_Prazo, Custo_Produtos,
                        Desconto_Perc, Frete_Tipo, Peso_Liquido, Peso_Bruto, Perc_Desconto,
                        Tot_Pecas, Nota_Impressa, Referencia_Interna, Despesa_Acessoria) VALUES
                        (@Filial, @Data, @Sequencia, @Cod_Operacao, @Tipo_Operacao,
                        @Caixa, @Cliente, @Tabela, @Vendedor1, @Vendedor2, @Produtos, @Desconto_Produtos,
                        @Frete, @Total, @Recebe_Dinheiro, @Recebe_Cheques, @Recebe_Cheques_Pre,
                        @Recebe_Parcelamento,
                        @Recebe_Banco_Valor, @Conta_Boleto, @Total_Vista, @Total_Prazo, @Custo_Produtos,
                        @Desconto_Perc, @Frete_Tipo, @Peso_Liquido, @Peso_Bruto, @Perc_Desconto,
                        @Tot_Pecas, @Nota_Impressa, @Referencia_Interna, @Despesa_Acessoria)";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    // Filial, Sequencia and Data are copied as they are, so the inserted row keeps
                    // the key it had in the object, whatever database it was read from.
                    cmd.Parameters.AddWithValue("@Filial", obj.Filial);
                    cmd.Parameters.AddWithValue("@Data", obj.Data);
                    cmd.Parameters.AddWithValue("@Sequencia", obj.Sequencia);
                    cmd.Parameters.AddWithValue("@Cod_Operacao", obj.Cod_Operacao);
                    cmd.Parameters.AddWithValue("@Tipo_Operacao", obj.Tipo_Operacao);
                    cmd.Parameters.AddWithValue("@Caixa", obj.Caixa);
                    cmd.Parameters.AddWithValue("@Cliente", obj.Cliente);
                    cmd.Parameters.AddWithValue("@Tabela", obj.Tabela);
                    cmd.Parameters.AddWithValue("@Vendedor1", obj.Vendedor1);
                    cmd.Parameters.AddWithValue("@Vendedor2", obj.Vendedor2);
                    cmd.Parameters.AddWithValue("@Produtos", obj.Produtos);
                    cmd.Parameters.AddWithValue("@Desconto_Produtos", obj.Desconto_Produtos);
                    cmd.Parameters.AddWithValue("@Frete", obj.Frete);
                    cmd.Parameters.AddWithValue("@Total", obj.Total);
                    cmd.Parameters.AddWithValue("@Recebe_Dinheiro", obj.Recebe_Dinheiro);
                    cmd.Parameters.AddWithValue("@Recebe_Cheques", obj.Recebe_Cheques);
                    cmd.Parameters.AddWithValue("@Recebe_Cheques_Pre", obj.Recebe_Cheques_Pre);
                    cmd.Parameters.AddWithValue("@Recebe_Parcelamento", obj.Recebe_Parcelamento);
                    cmd.Parameters.AddWithValue("@Recebe_Banco_Valor", obj.Recebe_Banco_Valor);
                    cmd.Parameters.AddWithValue("@Conta_Boleto", obj.Conta_Boleto);
                    cmd.Parameters.AddWithValue("@Total_Vista", obj.Total_Vista);
                    cmd.Parameters.AddWithValue("@Total_Prazo", obj.Total_Prazo);
                    cmd.Parameters.AddWithValue("@Custo_Produtos", obj.Custo_Produtos);
                    cmd.Parameters.AddWithValue("@Desconto_Perc", obj.Desconto_Perc);
                    cmd.Parameters.AddWithValue("@Frete_Tipo", obj.Frete_Tipo);
                    cmd.Parameters.AddWithValue("@Peso_Liquido", obj.Peso_Liquido);
                    cmd.Parameters.AddWithValue("@Peso_Bruto", obj.Peso_Bruto);
                    cmd.Parameters.AddWithValue("@Perc_Desconto", obj.Perc_Desconto);
                    cmd.Parameters.AddWithValue("@Tot_Pecas", obj.Tot_Pecas);
                    cmd.Parameters.AddWithValue("@Nota_Impressa", obj.Nota_Impressa);
                    cmd.Parameters.AddWithValue("@Referencia_Interna", obj.Referencia_Interna);
                    cmd.Parameters.AddWithValue("@Despesa_Acessoria", obj.Despesa_Acessoria);
                    cmd.ExecuteNonQuery();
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
            // Returning the input allows the call to be chained, but the method does not modify
            // obj and reads back nothing that the database assigned.
            return obj;
        }

        /// <summary>
        /// Returns the Comissionado value of one sale, or 0 when no row matches. In that case
        /// ExecuteScalar returns null and the initial value stays in place. With several matches,
        /// ExecuteScalar takes the first column of the first row.
        /// </summary>
        public static long getComissionadoSaida(short filial, int sequencia)
        {
            long comissionado = 0;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strSql = "SELECT Comissionado FROM Saidas WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    // ExecuteScalar returns only the first column of the first row, so no reader
                    // needs to be managed here.
                    object obj = cmd.ExecuteScalar();
                    // The null check covers the no-row case, for example Filial 1 and Sequencia
                    // 999 with no such sale, which leaves comissionado at 0.
                    if (obj != null)
                        comissionado = Int64.Parse(obj.ToString());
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
            return comissionado;
        }

        /// <summary>
        /// Same pattern as getComissionadoSaida, but for the Cliente column. A missing sale returns
        /// 0, which callers cannot distinguish from a stored client code of 0.
        /// </summary>
        public static long getClienteSaida(short filial, int sequencia)
        {
            long cliente = 0;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    string strSql = "SELECT Cliente FROM Saidas WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    // The sequencia argument is an int here, while some other methods in this
                    // class take a long for the same column.
                    object obj = cmd.ExecuteScalar();
                    // The value is parsed from its string form into a long, the same type the
                    // reads above use for Cliente.
                    if (obj != null)
                        cliente = Int64.Parse(obj.ToString());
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
            return cliente;
        }

        /// <summary>
        /// Returns true when the client has no sale whose Comissionado differs from 0, meaning no
        /// sale of theirs has been assigned a nonzero commissioned party. A client with no sales at
        /// all also returns true, because COUNT then yields 0.
        /// </summary>
        public static bool valComissionadoByCliente(long cliente)
        {
            bool val = false;
            using (SqlConnection oSqlconnection = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // COUNT never returns NULL, so the ISNULL wrapper has no effect on the result.
                    // Rows where Comissionado is NULL are not counted, because NULL <> 0 is not
                    // true in SQL.
                    SqlCommand cmd = new SqlCommand(@"SELECT ISNULL(COUNT(Cliente), 0) AS Expr1 FROM 
                    Saidas WHERE (Comissionado <> @Comissionado) AND (Cliente = @Cliente)", oSqlconnection);
                    oSqlconnection.Open();
                    cmd.Parameters.AddWithValue("@Cliente", cliente);
                    // The comparison value is fixed at 0 and sent as an int parameter rather than
                    // embedded in the SQL text.
                    cmd.Parameters.AddWithValue("@Comissionado", 0);
                    // The count is parsed into a short, so the result must fit in Int16 range.
                    short quant = Int16.Parse(cmd.ExecuteScalar().ToString());
                    // Example: two sales with Comissionado 7 and one with 0 give a count of 2, so
                    // val is false. Three sales all with 0 give a count of 0, so val is true.
                    if (quant == 0)
                        val = true;
                    else
                        val = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    oSqlconnection.Close();
                }
            }
            return val;
        }

        /// <summary>
        /// Lists the sales of one Filial whose Data falls between datain and datafn, with both ends
        /// included by BETWEEN. Only rows with Tipo_Operacao VND and neither Desfeita flag set are
        /// returned, and each item is filled with Data, Sequencia, Cliente, ClienteNome and Total.
        /// An empty range yields an empty list, not null.
        /// </summary>
        public static List<BLL.Saidas> listSaidas(DateTime datain, DateTime datafn, short filial)
        {
            List<BLL.Saidas> lista = new List<BLL.Saidas>();
            SqlDataReader rdr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The INNER JOIN drops any sale whose Cliente has no matching Cli_For.Codigo,
                    // so such sales never appear in the list. ORDER BY Data, Sequencia fixes the
                    // order of the result.
                    string strSql = @"SELECT Data, Sequencia, Cliente, Cli_For.Nome, Total FROM Saidas INNER JOIN Cli_For ON Saidas.Cliente = Cli_For.Codigo 
                            WHERE     (Data BETWEEN @DataIN AND @DataFN) AND (Filial = @Filial) AND (Tipo_Operacao = @Tipo_Operacao) AND (Desfeita_Financ = @Desfaz) AND (Desfeita_Estoque = @Desfaz) ORDER BY Data, Sequencia";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    // Only rows with Tipo_Operacao equal to VND are listed. The same literal is
                    // used by every list method in this class.
                    cmd.Parameters.AddWithValue("@Tipo_Operacao", "VND");
                    // A single @Desfaz parameter, sent as a bit false, is compared against both
                    // Desfeita_Financ and Desfeita_Estoque, so a row is excluded if either flag is
                    // true. Rows where either flag is NULL are also excluded, because NULL = 0 is
                    // not true.
                    cmd.Parameters.AddWithValue("@Desfaz", false);
                    rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    // A new BLL.Saidas is created per row, so each list entry is independent and
                    // holds only the five columns read here.
                    while (rdr.Read())
                    {
                        BLL.Saidas obj = new BLL.Saidas();
                        obj.Data = DateTime.Parse(rdr[0].ToString());
                        obj.Sequencia = Int64.Parse(rdr[1].ToString());
                        obj.Cliente = Int64.Parse(rdr[2].ToString());
                        // ClienteNome comes from the joined Cli_For.Nome, not from the Saidas
                        // table.
                        obj.ClienteNome = rdr[3].ToString();
                        obj.Total = decimal.Parse(rdr[4].ToString());
                        lista.Add(obj);
                    }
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
            return lista;
        }

        /// <summary>
        /// Lists VND sales in a date range across all Filial values, adding Nota_Impressa and the
        /// plugin_BolImportada counter to each item. The filtro text is inserted into the WHERE
        /// clause before ORDER BY, so it must start with a connective such as AND to keep the
        /// statement valid.
        /// </summary>
        public static List<BLL.Saidas> listSaidasPendBol(DateTime datain, DateTime datafn, string filtro)
        {
            List<BLL.Saidas> lista = new List<BLL.Saidas>();
            SqlDataReader rdr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // ISNULL turns a NULL plugin_BolImportada into 0 in the database, so the
                    // int.Parse below always receives a number for that column.
                    string strSql = @"SELECT Data, Sequencia, Total, Nota_Impressa, Cliente, Cli_For.Nome, ISNULL(plugin_BolImportada, 0) FROM Saidas INNER JOIN Cli_For ON Saidas.Cliente = Cli_For.Codigo 
                            WHERE     (Data BETWEEN @DataIN AND @DataFN) AND (Tipo_Operacao = @Tipo_Operacao) AND (Desfeita_Financ = @Desfaz) AND (Desfeita_Estoque = @Desfaz) " + filtro + " ORDER BY Data, Sequencia";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Tipo_Operacao", "VND");
                    cmd.Parameters.AddWithValue("@Desfaz", false);
                    // The reader is consumed fully here, unlike the single-row reads above, which
                    // stop after the first row.
                    rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        BLL.Saidas obj = new BLL.Saidas();
                        obj.Data = DateTime.Parse(rdr[0].ToString());
                        obj.Sequencia = Int64.Parse(rdr[1].ToString());
                        obj.Total = decimal.Parse(rdr[2].ToString());
                        obj.Nota_Impressa = int.Parse(rdr[3].ToString());
                        obj.Cliente = Int64.Parse(rdr[4].ToString());
                        obj.ClienteNome = rdr[5].ToString();
                        // plugin_BolImportada holds the same counter that upSaidaBolImportada
                        // writes and getBolImportada reads.
                        obj.plugin_BolImportada = int.Parse(rdr[6].ToString());
                        lista.Add(obj);
                    }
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
            return lista;
        }

        /// <summary>
        /// Same projection and filters as the date-range listSaidasPendBol, but restricted to one
        /// Filial, free of any caller-supplied SQL text, and read through
        /// Dados.StringDeConexao_Dravezo.
        /// </summary>
        public static List<BLL.Saidas> listSaidasDravezo(short filial, DateTime datain, DateTime datafn)
        {
            List<BLL.Saidas> lista = new List<BLL.Saidas>();
            SqlDataReader rdr = null;
            // This reads from the Dravezo connection, so the plugin_BolImportada values returned
            // reflect that database, not the one upSaidaBolImportada writes to.
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao_Dravezo))
            {
                try
                {
                    // The Filial condition is placed at the end of the WHERE clause, which has no
                    // effect on the result compared with any other position.
                    string strSql = @"SELECT Data, Sequencia, Total, Nota_Impressa, Cliente, Cli_For.Nome, ISNULL(plugin_BolImportada, 0) FROM Saidas 
                        INNER JOIN Cli_For ON Saidas.Cliente = Cli_For.Codigo 
                        WHERE (Data BETWEEN @DataIN AND @DataFN) AND (Tipo_Operacao = @Tipo_Operacao) AND 
                        (Desfeita_Financ = @Desfaz) AND (Desfeita_Estoque = @Desfaz) AND (Filial = @Filial) ORDER BY Data, Sequencia";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@DataIN", datain);
                    cmd.Parameters.AddWithValue("@DataFN", datafn);
                    cmd.Parameters.AddWithValue("@Tipo_Operacao", "VND");
                    cmd.Parameters.AddWithValue("@Desfaz", false);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        BLL.Saidas obj = new BLL.Saidas();
                        obj.Data = DateTime.Parse(rdr[0].ToString());
                        obj.Sequencia = Int64.Parse(rdr[1].ToString());
                        obj.Total = decimal.Parse(rdr[2].ToString());
                        obj.Nota_Impressa = int.Parse(rdr[3].ToString());
                        obj.Cliente = Int64.Parse(rdr[4].ToString());
                        obj.ClienteNome = rdr[5].ToString();
                        obj.plugin_BolImportada = int.Parse(rdr[6].ToString());
                        lista.Add(obj);
                    }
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
            return lista;
        }

        /// <summary>
        /// Looks up a VND sale by Sequencia alone. Because Filial is not filtered, the list can
        /// hold one entry per Filial that uses the same Sequencia, and it is empty when none match
        /// or the sale is undone or of another type.
        /// </summary>
        public static List<BLL.Saidas> listSaidasPendBol(long sequencia)
        {
            List<BLL.Saidas> lista = new List<BLL.Saidas>();
            SqlDataReader rdr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The ORDER BY still sorts by Data first, which matters only when the same
                    // Sequencia is found under several Filial values.
                    string strSql = @"SELECT Data, Sequencia, Total, Nota_Impressa, Cliente, Cli_For.Nome, ISNULL(plugin_BolImportada, 0) FROM Saidas INNER JOIN Cli_For ON Saidas.Cliente = Cli_For.Codigo 
                            WHERE     (Sequencia = @Sequencia) AND (Tipo_Operacao = @Tipo_Operacao) AND (Desfeita_Financ = @Desfaz) AND (Desfeita_Estoque = @Desfaz) ORDER BY Data, Sequencia";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    // Sequencia is passed as a long and is inferred as bigint by AddWithValue.
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    cmd.Parameters.AddWithValue("@Tipo_Operacao", "VND");
                    cmd.Parameters.AddWithValue("@Desfaz", false);
                    rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        BLL.Saidas obj = new BLL.Saidas();
                        obj.Data = DateTime.Parse(rdr[0].ToString());
                        obj.Sequencia = Int64.Parse(rdr[1].ToString());
                        obj.Total = decimal.Parse(rdr[2].ToString());
                        obj.Nota_Impressa = int.Parse(rdr[3].ToString());
                        obj.Cliente = Int64.Parse(rdr[4].ToString());
                        obj.ClienteNome = rdr[5].ToString();
                        obj.plugin_BolImportada = int.Parse(rdr[6].ToString());
                        lista.Add(obj);
                    }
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
            return lista;
        }

        /// <summary>
        /// The Dravezo counterpart of the Sequencia lookup. Because it also filters by Filial, it
        /// normally returns at most one sale, but it still returns a list so callers can treat it
        /// like the other overloads.
        /// </summary>
        public static List<BLL.Saidas> listSaidasDravezo(short filial, long sequencia)
        {
            List<BLL.Saidas> lista = new List<BLL.Saidas>();
            SqlDataReader rdr = null;
            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao_Dravezo))
            {
                try
                {
                    // Both key conditions are present here, unlike listSaidasPendBol(long), which
                    // filters on Sequencia only.
                    string strSql = @"SELECT Data, Sequencia, Total, Nota_Impressa, Cliente, Cli_For.Nome, ISNULL(plugin_BolImportada, 0) FROM Saidas 
                        INNER JOIN Cli_For ON Saidas.Cliente = Cli_For.Codigo 
                        WHERE (Sequencia = @Sequencia) AND (Tipo_Operacao = @Tipo_Operacao) AND 
                        (Desfeita_Financ = @Desfaz) AND (Desfeita_Estoque = @Desfaz) AND (Filial = @Filial) ORDER BY Data, Sequencia";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    cn.Open();
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    cmd.Parameters.AddWithValue("@Tipo_Operacao", "VND");
                    cmd.Parameters.AddWithValue("@Desfaz", false);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        BLL.Saidas obj = new BLL.Saidas();
                        obj.Data = DateTime.Parse(rdr[0].ToString());
                        obj.Sequencia = Int64.Parse(rdr[1].ToString());
                        obj.Total = decimal.Parse(rdr[2].ToString());
                        obj.Nota_Impressa = int.Parse(rdr[3].ToString());
                        obj.Cliente = Int64.Parse(rdr[4].ToString());
                        obj.ClienteNome = rdr[5].ToString();
                        obj.plugin_BolImportada = int.Parse(rdr[6].ToString());
                        lista.Add(obj);
                    }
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
            return lista;
        }

        /// <summary>
        /// Stores geracoes as the plugin_BolImportada value of one sale, replacing the previous
        /// value rather than adding to it. A caller that wants a running count reads the current
        /// value with getBolImportada first and writes back the new total.
        /// </summary>
        public static void upSaidaBolImportada(short filial, long sequencia, int geracoes)
        {
            var pool = Dados.StringDeConexao;
            SqlConnection oSqlconnection = new SqlConnection(pool);
            SqlCommand oSqlcommand = oSqlconnection.CreateCommand();
            string oSqlCmd;

            // The key is Filial plus Sequencia, which matches getBolImportada, so a write followed
            // by a read with the same arguments targets the same row.
            oSqlCmd = "UPDATE Saidas SET plugin_BolImportada = @plugin_BolImportada WHERE Filial = @Filial AND Sequencia = @Sequencia";
            try
            {
                oSqlconnection.Open();
                oSqlcommand.CommandText = oSqlCmd;
                oSqlcommand.Parameters.AddWithValue("@plugin_BolImportada", geracoes);
                oSqlcommand.Parameters.AddWithValue("@Filial", filial);
                oSqlcommand.Parameters.AddWithValue("@Sequencia", sequencia);
                // If no row matches the key, nothing is written and the caller gets no indication
                // of it.
                oSqlcommand.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                oSqlconnection.Close();
            }
        }

        /// <summary>
        /// Returns the plugin_BolImportada value of one sale, with 0 standing in both for a NULL
        /// column and for a missing row.
        /// </summary>
        public static int getBolImportada(short filial, long sequencia)
        {
            int geracoes = 0;
            var pool = Dados.StringDeConexao;
            SqlConnection oSqlconnection = new SqlConnection(pool);
            SqlCommand oSqlcommand = oSqlconnection.CreateCommand();
            string oSqlCmd;

            // ISNULL handles a row that exists but has never had the counter set, making it read
            // as 0.
            oSqlCmd = "SELECT ISNULL(plugin_BolImportada, 0) FROM Saidas WHERE Filial = @Filial AND Sequencia = @Sequencia";
            try
            {
                oSqlconnection.Open();
                oSqlcommand.CommandText = oSqlCmd;
                oSqlcommand.Parameters.AddWithValue("@Filial", filial);
                oSqlcommand.Parameters.AddWithValue("@Sequencia", sequencia);
                // Convert.ToInt32 turns the null that ExecuteScalar returns for no row into 0. So
                // a missing sale and a sale with a NULL counter both give 0, while a stored 3
                // gives 3.
                geracoes = Convert.ToInt32(oSqlcommand.ExecuteScalar());
            }
            catch
            {
                throw;
            }
            finally
            {
                oSqlconnection.Close();
            }
            // The connection here is created without a using block, so closing it depends on the
            // finally block above having run.
            return geracoes;
        }

        #endregion

    }
}
