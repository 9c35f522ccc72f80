/*
 * Reads and writes transfer headers in Transferencia_Master and their serial numbers in
 * Transferencia_Series. A header is created by setTransferenciaMaster, which hands back the
 * database-generated number; later updates either run alone or on a caller-supplied open
 * connection enlisted in a CommittableTransaction, where a failure rolls the whole transaction
 * back and rethrows. The finder methods map result columns by position into TransferenciaMaster,
 * turning stored branch codes into Filial objects through Filial.get. Error handling differs by
 * method: the standalone header update and the header readers show a message box and return
 * normally, while insert, serial and transactional methods let the exception reach the caller.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using BLL;
using Util;
using System.Transactions;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DAL
{
    /// <summary>
    /// All members are static; the empty public constructor makes an instance with no state.
    /// </summary>
    public class Transferencias
    {
        public Transferencias()
        {

        }

        /// <summary>
        /// Filial_Origem and Filial_Destino are dereferenced for their Codigo, so a null on either
        /// throws before the connection opens. Data_Transferencia, Data_Confirmacao and the
        /// confirmation user are not written here.
        /// </summary>
        public static int setTransferenciaMaster(TransferenciaMaster o)
        {
            int id = 0;
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // INSERT and SELECT @@Identity run as one batch, so ExecuteScalar returns the
                    // last identity value generated in this connection's session, after the
                    // insert.
                    SqlCommand command = new SqlCommand("INSERT INTO" +
                            " Transferencia_Master (Filial, Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao," +
                            " Transferir_Sem_Estoque, Mostrar_Preco, Tabela_Preco) VALUES (@Filial, @Tipo_Transferencia, @Descricao, @Data_Inicio, @Filial_Destino, @Situacao, @Transferir_Sem_Estoque, @Mostrar_Preco, @Tabela_Preco) SELECT @@Identity", con);

                    command.Parameters.AddWithValue("@Filial", o.Filial_Origem.Codigo);
                    command.Parameters.AddWithValue("@Tipo_Transferencia", o.Tipo);
                    command.Parameters.AddWithValue("@Descricao", o.Descricao);
                    command.Parameters.AddWithValue("@Data_Inicio", o.Data_Inicio);
                    command.Parameters.AddWithValue("@Filial_Destino", o.Filial_Destino.Codigo);
                    command.Parameters.AddWithValue("@Situacao", o.Situacao);
                    command.Parameters.AddWithValue("@Transferir_Sem_Estoque", o.Transferir_Sem_Estoque);
                    command.Parameters.AddWithValue("@Mostrar_Preco", o.Mostrar_Preco);
                    command.Parameters.AddWithValue("@Tabela_Preco", o.Tabela_Preco);
                    con.Open();
                    // @@Identity arrives as a numeric value whose text is parsed into an int, e.g.
                    // 42 becomes 42. Any failure is rethrown after the connection closes, so the
                    // initial 0 is never returned on error.
                    id = int.Parse(command.ExecuteScalar().ToString());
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

        /// <summary>
        /// Runs on its own connection outside any transaction. Unlike the transactional overload
        /// below, it leaves Usuario_Confirmacao unchanged.
        /// </summary>
        public static void upTransferenciaMaster(TransferenciaMaster o)
        {

            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlCommand command = con.CreateCommand();
            string query = "UPDATE Transferencia_Master SET Descricao = @Descricao, Situacao = @Situacao" +
                ", Data_Transferencia = @Data_Transferencia, Hora_Transferencia = @Hora_Transferencia" +
                " WHERE (Filial = @Filial) AND (Transferencia = @Transferencia)";
            try
            {
                con.Open();
                command.CommandText = query;

                command.Parameters.AddWithValue("@Descricao", o.Descricao);
                command.Parameters.AddWithValue("@Situacao", o.Situacao);
                command.Parameters.AddWithValue("@Data_Transferencia", o.Data_Transferencia);
                command.Parameters.AddWithValue("@Hora_Transferencia", o.Hora_Transferencia);

                command.Parameters.AddWithValue("@Filial", o.Filial_Origem.Codigo);
                // The row is found by origin branch code plus transfer number, the same pair every
                // update in this class uses.
                command.Parameters.AddWithValue("@Transferencia", o.TransferenciaID);

                command.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                // The error is shown and swallowed, so the caller returns normally and cannot tell
                // whether the row changed. Closing here and again in finally does no harm, since
                // Close on a closed SqlConnection does nothing.
                con.Close();
                MessageBox.Show("Error encontrado! " + err.Message.ToString());
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Runs on the caller's open connection inside TRANS and neither commits nor closes; the
        /// caller does that once all its steps succeed. On any failure it rolls TRANS back, undoing
        /// every earlier step in it, and rethrows so the caller still sees the error.
        /// </summary>
        public static void upTransferenciaMaster(TransferenciaMaster o, SqlConnection conn, CommittableTransaction TRANS)
        {
            try
            {
                
                // Enlisting requires conn to be open and places the command below inside TRANS.
                conn.EnlistTransaction(TRANS);
                string query = "UPDATE Transferencia_Master SET Descricao = @Descricao, Situacao = @Situacao" +
                    ", Data_Transferencia = @Data_Transferencia, Hora_Transferencia = @Hora_Transferencia, Usuario_Confirmacao = @Usuario_Confirmacao" +
                    " WHERE (Filial = @Filial) AND (Transferencia = @Transferencia)";

                SqlCommand command = new SqlCommand(query, conn);
                command.Parameters.AddWithValue("@Descricao", o.Descricao);
                command.Parameters.AddWithValue("@Situacao", o.Situacao);
                command.Parameters.AddWithValue("@Data_Transferencia", o.Data_Transferencia);
                command.Parameters.AddWithValue("@Hora_Transferencia", o.Hora_Transferencia);
                // This overload also stores the confirming user, which
                // upTransferenciaMaster(TransferenciaMaster) does not.
                command.Parameters.AddWithValue("@Usuario_Confirmacao", o.Usuario_Confirmacao);
                command.Parameters.AddWithValue("@Filial", o.Filial_Origem.Codigo);
                command.Parameters.AddWithValue("@Transferencia", o.TransferenciaID);

                command.ExecuteNonQuery();
            }
            catch(Exception)
            {
                TRANS.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Same kind of transactional update, built from plain values instead of a
        /// TransferenciaMaster, and Descricao is left as it was. Rollback and rethrow follow the
        /// overload above.
        /// </summary>
        public static void upTransfEfetiva(DateTime data, string hora, short usuario, short filial, int transferencia, SqlConnection conn, CommittableTransaction TRANS)
        {
            try
            {
                conn.EnlistTransaction(TRANS);
                string query = "UPDATE Transferencia_Master SET Situacao = @Situacao, Data_Transferencia = @Data_Transferencia, Hora_Transferencia = @Hora_Transferencia, Usuario_Confirmacao = @Usuario_Confirmacao" +
                    " WHERE (Filial = @Filial) AND (Transferencia = @Transferencia)";
                SqlCommand command = new SqlCommand(query, conn);
                // Situacao is fixed to "C", the value findByAguardConf, findByConcluido and
                // findByReceber filter on, so the row becomes visible to those queries.
                command.Parameters.AddWithValue("@Situacao", "C");
                command.Parameters.AddWithValue("@Data_Transferencia", data);
                command.Parameters.AddWithValue("@Hora_Transferencia", hora);
                command.Parameters.AddWithValue("@Usuario_Confirmacao", usuario);
                command.Parameters.AddWithValue("@Filial", filial);
                command.Parameters.AddWithValue("@Transferencia", transferencia);
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                TRANS.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Writes the confirmation date, time and user within TRANS. Once a non-null
        /// Data_Confirmacao is stored, a row with Situacao "C" and Tipo_Transferencia 3 leaves the
        /// results of findByAguardConf and findByReceber and appears in findByConcluido. Failures
        /// roll TRANS back and rethrow.
        /// </summary>
        public static void upRecebido(TransferenciaMaster o, SqlConnection conn, CommittableTransaction TRANS)
        {
            try
            {
                conn.EnlistTransaction(TRANS);
                string query = "UPDATE Transferencia_Master SET Data_Confirmacao = @Data_Confirmacao, Hora_Confirmacao = @Hora_Confirmacao, Usuario_Confirmacao = @Usuario_Confirmacao" +
                    " WHERE (Filial = @Filial) AND (Transferencia = @Transferencia)";
                SqlCommand command = new SqlCommand(query, conn);
                command.Parameters.AddWithValue("@Data_Confirmacao", o.Data_Confirmacao);
                command.Parameters.AddWithValue("@Hora_Confirmacao", o.Hora_Confirmacao);
                command.Parameters.AddWithValue("@Usuario_Confirmacao", o.Usuario_Confirmacao);
                command.Parameters.AddWithValue("@Filial", o.Filial_Origem.Codigo);
                command.Parameters.AddWithValue("@Transferencia", o.TransferenciaID);
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                TRANS.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Returns every header whose origin is filial, of any type and Situacao, with the earliest
        /// Data_Inicio first.
        /// </summary>
        public static List<TransferenciaMaster> findByFilialOrigem(short filial)
        {
            List<TransferenciaMaster> lista = new List<TransferenciaMaster>();
            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlDataReader dr = null;
            SqlCommand command = con.CreateCommand();

            string query =
                "SELECT Filial, Transferencia,Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao, Transferir_Sem_Estoque," +
                " Mostrar_Preco, Tabela_Preco FROM Transferencia_Master WHERE (Filial = @Filial) ORDER BY Data_Inicio";

            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Filial", filial);
                // The reader is not closed explicitly; closing con in finally ends it.
                dr = command.ExecuteReader();

                while (dr.Read())
                {
                    TransferenciaMaster c = new TransferenciaMaster();
                    // Indices follow the SELECT list order, so a column added or moved in the
                    // query must be matched here. Each row calls Filial.get twice, once for origin
                    // and once for destination.
                    c.Filial_Origem = Filial.get(short.Parse(dr[0].ToString()));
                    c.TransferenciaID = int.Parse(dr[1].ToString());
                    c.Tipo = dr[2].ToString();
                    c.Descricao = dr[3].ToString();
                    c.Data_Inicio = DateTime.Parse(dr[4].ToString());
                    c.Filial_Destino = Filial.get(short.Parse(dr[5].ToString()));
                    c.Situacao = dr[6].ToString();
                    // bool.Parse works on the column text because a bit column reads back as a
                    // bool whose text is "True" or "False"; a NULL gives empty text and throws.
                    c.Transferir_Sem_Estoque = bool.Parse(dr[7].ToString());
                    c.Mostrar_Preco = bool.Parse(dr[8].ToString());
                    c.Tabela_Preco = dr[9].ToString();
                    lista.Add(c);
                }
            }
            catch (Exception err)
            {
                // The error is shown and swallowed, and the list is still returned with whatever
                // rows were read before the failure, possibly none.
                MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return lista;
        }

        /// <summary>
        /// Loads one header by origin branch and number. When no row matches, or an error is shown
        /// and swallowed, the result is a freshly constructed TransferenciaMaster rather than null,
        /// so callers must inspect its fields to tell a miss from a hit.
        /// </summary>
        public static TransferenciaMaster get(short filial, int transferencia)
        {
            TransferenciaMaster c = new TransferenciaMaster();

            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlDataReader dr = null;
            SqlCommand command = con.CreateCommand();

            string query =
                "SELECT Filial, Transferencia,Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao, Transferir_Sem_Estoque," +
                " Mostrar_Preco, Tabela_Preco, Data_Transferencia, Data_Confirmacao FROM Transferencia_Master WHERE (Filial = @Filial) AND (Transferencia = @Transferencia)";

            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Filial", filial);
                command.Parameters.AddWithValue("@Transferencia", transferencia);
                dr = command.ExecuteReader();

                // The loop runs at most once because of the break below, so only the first
                // returned row is used.
                while (dr.Read())
                {
                    c.Filial_Origem = Filial.get(short.Parse(dr[0].ToString()));
                    c.TransferenciaID = int.Parse(dr[1].ToString());
                    c.Tipo = dr[2].ToString();
                    c.Descricao = dr[3].ToString();
                    c.Data_Inicio = DateTime.Parse(dr[4].ToString());
                    c.Filial_Destino = Filial.get(short.Parse(dr[5].ToString()));
                    c.Situacao = dr[6].ToString();
                    c.Transferir_Sem_Estoque = bool.Parse(dr[7].ToString());
                    c.Mostrar_Preco = bool.Parse(dr[8].ToString());
                    c.Tabela_Preco = dr[9].ToString();
                    // A NULL column reads as empty text and becomes 1 January of year 1,
                    // DateTime.MinValue, because "01/01/0001" reads the same whether the culture
                    // puts day or month first. A stored date is parsed from its text in the
                    // current culture.
                    c.Data_Transferencia = dr[10].ToString().Length > 0 ? DateTime.Parse(dr[10].ToString()) : DateTime.Parse("01/01/0001");
                    c.Data_Confirmacao = dr[11].ToString().Length > 0 ? DateTime.Parse(dr[11].ToString()) : DateTime.Parse("01/01/0001");
                    break;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return c;
        }

        /// <summary>
        /// Same mapping as the overload above, but filtered on the number alone. There is no ORDER
        /// BY, so if several branches hold the same number, which row comes first and is kept is up
        /// to the database.
        /// </summary>
        public static TransferenciaMaster get(int transferencia)
        {
            TransferenciaMaster c = new TransferenciaMaster();

            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlDataReader dr = null;
            SqlCommand command = con.CreateCommand();

            string query =
                "SELECT Filial, Transferencia,Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao, Transferir_Sem_Estoque," +
                " Mostrar_Preco, Tabela_Preco, Data_Transferencia, Data_Confirmacao FROM Transferencia_Master WHERE (Transferencia = @Transferencia)";

            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Transferencia", transferencia);
                dr = command.ExecuteReader();

                while (dr.Read())
                {
                    c.Filial_Origem = Filial.get(short.Parse(dr[0].ToString()));
                    c.TransferenciaID = int.Parse(dr[1].ToString());
                    c.Tipo = dr[2].ToString();
                    c.Descricao = dr[3].ToString();
                    c.Data_Inicio = DateTime.Parse(dr[4].ToString());
                    c.Filial_Destino = Filial.get(short.Parse(dr[5].ToString()));
                    c.Situacao = dr[6].ToString();
                    c.Transferir_Sem_Estoque = bool.Parse(dr[7].ToString());
                    c.Mostrar_Preco = bool.Parse(dr[8].ToString());
                    c.Tabela_Preco = dr[9].ToString();
                    c.Data_Transferencia = dr[10].ToString().Length > 0 ? DateTime.Parse(dr[10].ToString()) : DateTime.Parse("01/01/0001");
                    // Same NULL-to-DateTime.MinValue rule as in get(short, int).
                    c.Data_Confirmacao = dr[11].ToString().Length > 0 ? DateTime.Parse(dr[11].ToString()) : DateTime.Parse("01/01/0001");
                    break;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return c;
        }

        /// <summary>
        /// Same result as findByFilialOrigem(short), narrowed to one Situacao and to
        /// Tipo_Transferencia 3.
        /// </summary>
        public static List<TransferenciaMaster> findByFilialOrigem(short filial, string situacao)
        {
            List<TransferenciaMaster> lista = new List<TransferenciaMaster>();
            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlDataReader dr = null;
            SqlCommand command = con.CreateCommand();

            string query =
                "SELECT Filial, Transferencia,Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao, Transferir_Sem_Estoque," +
                " Mostrar_Preco, Tabela_Preco FROM Transferencia_Master WHERE" +
                " (Filial = @Filial) AND (Situacao = @Situacao) AND (Tipo_Transferencia = @Tipo) ORDER BY Data_Inicio";

            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Filial", filial);
                command.Parameters.AddWithValue("@Situacao", situacao);
                // The type filter is always 3, the same fixed value findByAguardConf,
                // findByConcluido and findByReceber use; the rows still read Tipo back as text.
                command.Parameters.AddWithValue("@Tipo", 3);
                dr = command.ExecuteReader();

                while (dr.Read())
                {
                    TransferenciaMaster c = new TransferenciaMaster();
                    c.Filial_Origem = Filial.get(short.Parse(dr[0].ToString()));
                    c.TransferenciaID = int.Parse(dr[1].ToString());
                    c.Tipo = dr[2].ToString();
                    c.Descricao = dr[3].ToString();
                    c.Data_Inicio = DateTime.Parse(dr[4].ToString());
                    c.Filial_Destino = Filial.get(short.Parse(dr[5].ToString()));
                    c.Situacao = dr[6].ToString();
                    c.Transferir_Sem_Estoque = bool.Parse(dr[7].ToString());
                    c.Mostrar_Preco = bool.Parse(dr[8].ToString());
                    c.Tabela_Preco = dr[9].ToString();
                    lista.Add(c);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return lista;
        }

        /// <summary>
        /// Reads the serial numbers of one transfer line on the caller's connection, which must
        /// already be open; it neither opens nor closes it. The transfer number is matched against
        /// the Sequencia column. There is no try block, so any error goes straight to the caller.
        /// </summary>
        public static List<TransferenciaProdSeriais> listProdutosTransfSeriais(short filial, int transferencia, int linha, SqlConnection con)
        {
            List<TransferenciaProdSeriais> lista = new List<TransferenciaProdSeriais>();

            SqlDataReader dr = null;
            string query =
                "SELECT Serie, Conferido FROM Transferencia_Series WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND (Linha = @Linha)";

            SqlCommand command = new SqlCommand(query, con);

            command.Parameters.AddWithValue("@Filial", filial);
            command.Parameters.AddWithValue("@Sequencia", transferencia);
            command.Parameters.AddWithValue("@Linha", linha);

            dr = command.ExecuteReader();

            while (dr.Read())
            {
                TransferenciaProdSeriais c = new TransferenciaProdSeriais();
                // Filial, Sequencia and Linha are copied from the arguments, since the query
                // selects only Serie and Conferido.
                c.Filial = filial;
                c.Sequencia = transferencia;
                c.Linha = linha;
                c.Serie = dr[0].ToString();
                // A NULL Conferido reads as empty text and counts as false; any other value must
                // be "True" or "False" for bool.Parse.
                if (dr[1].ToString().Equals(""))
                    c.Conferido = false;
                else
                    c.Conferido = bool.Parse(dr[1].ToString());
                lista.Add(c);
            }
            // Closing the reader frees the caller's connection for its next command, since a
            // connection without multiple active result sets allows only one open reader.
            dr.Close();
            return lista;
        }

        /// <summary>
        /// Lists the serial numbers of one product across all lines of a transfer, joining each
        /// serial to its line on branch, sequence and line number. Only Serie is filled; the other
        /// fields keep their defaults.
        /// </summary>
        public static List<TransferenciaProdSeriais> listProdutosTransfSeriais(short filial, int transferencia, string produto)
        {
            List<TransferenciaProdSeriais> lista = new List<TransferenciaProdSeriais>();
            SqlDataReader dr = null;
            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            using (con)
            {
                try
                {
                    string query =
                    "SELECT Transferencia_Series.Serie FROM Transferencia_Series INNER JOIN Transferencia" +
                            " ON Transferencia_Series.Filial = Transferencia.Filial AND Transferencia_Series.Sequencia = Transferencia.Transferencia AND" +
                            " Transferencia_Series.Linha = Transferencia.Linha" +
                            " WHERE (Transferencia_Series.Filial = @Filial) AND (Transferencia_Series.Sequencia = @Sequencia)" +
                            " AND (Transferencia.Produto = @Produto)";

                    SqlCommand command = new SqlCommand(query, con);

                    command.Parameters.AddWithValue("@Filial", filial);
                    command.Parameters.AddWithValue("@Sequencia", transferencia);
                    command.Parameters.AddWithValue("@Produto", produto);

                    con.Open();
                    // CloseConnection closes con when the reader closes, and the using disposes
                    // con on exit, including after the catch rethrows.
                    dr = command.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        TransferenciaProdSeriais c = new TransferenciaProdSeriais();
                        c.Serie = dr[0].ToString();
                        lista.Add(c);
                    }
                }
                catch
                {
                    con.Close();
                    throw;
                }
            }
            return lista;
        }

        /// <summary>
        /// Same join as the overload above, narrowed to one line of the transfer. It also reads the
        /// checked flag.
        /// </summary>
        public static List<TransferenciaProdSeriais> listProdutosTransfSeriais(short filial, int transferencia, string produto, int linha)
        {
            List<TransferenciaProdSeriais> lista = new List<TransferenciaProdSeriais>();

            SqlDataReader dr = null;
            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            using (con)
            {
                try
                {
                    string query =
                    "SELECT Transferencia_Series.Serie, Transferencia_Series.Conferido FROM Transferencia_Series INNER JOIN Transferencia" +
                            " ON Transferencia_Series.Filial = Transferencia.Filial AND Transferencia_Series.Sequencia = Transferencia.Transferencia AND" +
                            " Transferencia_Series.Linha = Transferencia.Linha" +
                            " WHERE (Transferencia_Series.Filial = @Filial) AND (Transferencia_Series.Sequencia = @Sequencia)" +
                            " AND (Transferencia.Produto = @Produto) AND (Transferencia.Linha = @Linha)";

                    SqlCommand command = new SqlCommand(query, con);

                    command.Parameters.AddWithValue("@Filial", filial);
                    command.Parameters.AddWithValue("@Sequencia", transferencia);
                    command.Parameters.AddWithValue("@Produto", produto);
                    command.Parameters.AddWithValue("@Linha", linha);

                    con.Open();

                    // No CloseConnection here; the finally block and the using close con instead.
                    dr = command.ExecuteReader();

                    while (dr.Read())
                    {
                        TransferenciaProdSeriais c = new TransferenciaProdSeriais();
                        c.Serie = dr[0].ToString();
                        // Same empty-text-means-false rule as the connection-sharing overload.
                        if (dr[1].ToString().Equals(""))
                            c.Conferido = false;
                        else
                            c.Conferido = bool.Parse(dr[1].ToString());
                        lista.Add(c);
                    }
                }
                catch
                {
                    con.Close();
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
        /// Origin-side list of headers with Situacao "C" and type 3 that have no Data_Confirmacao
        /// yet, earliest Data_Inicio first.
        /// </summary>
        public static List<TransferenciaMaster> findByAguardConf(short filial)
        {
            List<TransferenciaMaster> lista = new List<TransferenciaMaster>();
            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlDataReader dr = null;
            SqlCommand command = con.CreateCommand();

            string query =
                "SELECT Filial, Transferencia,Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao, Transferir_Sem_Estoque," +
                " Mostrar_Preco, Tabela_Preco FROM Transferencia_Master WHERE" +
                " (Filial = @Filial) AND (Situacao = @Situacao) AND (Tipo_Transferencia = @Tipo) AND (Data_Confirmacao Is Null) ORDER BY Data_Inicio";

            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Filial", filial);
                // Situacao and type are fixed here, so only filial varies between calls.
                command.Parameters.AddWithValue("@Situacao", "C");
                command.Parameters.AddWithValue("@Tipo", 3);
                dr = command.ExecuteReader();

                while (dr.Read())
                {
                    TransferenciaMaster c = new TransferenciaMaster();
                    c.Filial_Origem = Filial.get(short.Parse(dr[0].ToString()));
                    c.TransferenciaID = int.Parse(dr[1].ToString());
                    c.Tipo = dr[2].ToString();
                    c.Descricao = dr[3].ToString();
                    c.Data_Inicio = DateTime.Parse(dr[4].ToString());
                    c.Filial_Destino = Filial.get(short.Parse(dr[5].ToString()));
                    c.Situacao = dr[6].ToString();
                    c.Transferir_Sem_Estoque = bool.Parse(dr[7].ToString());
                    c.Mostrar_Preco = bool.Parse(dr[8].ToString());
                    c.Tabela_Preco = dr[9].ToString();
                    lista.Add(c);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return lista;
        }

        /// <summary>
        /// Complement of findByAguardConf: same branch, Situacao and type filters, but only rows
        /// whose Data_Confirmacao is set, such as after upRecebido stored a date.
        /// </summary>
        public static List<TransferenciaMaster> findByConcluido(short filial)
        {
            List<TransferenciaMaster> lista = new List<TransferenciaMaster>();
            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlDataReader dr = null;
            SqlCommand command = con.CreateCommand();

            string query =
                "SELECT Filial, Transferencia,Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao, Transferir_Sem_Estoque," +
                " Mostrar_Preco, Tabela_Preco FROM Transferencia_Master WHERE" +
                " (Filial = @Filial) AND (Situacao = @Situacao) AND (Tipo_Transferencia = @Tipo) AND (Data_Confirmacao Is Not Null) ORDER BY Data_Inicio";

            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Filial", filial);
                command.Parameters.AddWithValue("@Situacao", "C");
                command.Parameters.AddWithValue("@Tipo", 3);
                dr = command.ExecuteReader();

                while (dr.Read())
                {
                    TransferenciaMaster c = new TransferenciaMaster();
                    c.Filial_Origem = Filial.get(short.Parse(dr[0].ToString()));
                    c.TransferenciaID = int.Parse(dr[1].ToString());
                    c.Tipo = dr[2].ToString();
                    c.Descricao = dr[3].ToString();
                    c.Data_Inicio = DateTime.Parse(dr[4].ToString());
                    c.Filial_Destino = Filial.get(short.Parse(dr[5].ToString()));
                    c.Situacao = dr[6].ToString();
                    c.Transferir_Sem_Estoque = bool.Parse(dr[7].ToString());
                    c.Mostrar_Preco = bool.Parse(dr[8].ToString());
                    c.Tabela_Preco = dr[9].ToString();
                    lista.Add(c);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return lista;
        }

        /// <summary>
        /// Destination-side counterpart of findByAguardConf: it matches Filial_Destino instead of
        /// Filial, so a branch sees headers sent to it that have Situacao "C", type 3 and no
        /// Data_Confirmacao yet.
        /// </summary>
        public static List<TransferenciaMaster> findByReceber(short filial_destino)
        {
            List<TransferenciaMaster> lista = new List<TransferenciaMaster>();
            string connString = Dados.StringDeConexao;
            SqlConnection con = new SqlConnection(connString);
            SqlDataReader dr = null;
            SqlCommand command = con.CreateCommand();

            string query =
                "SELECT Filial, Transferencia,Tipo_Transferencia, Descricao, Data_Inicio, Filial_Destino, Situacao, Transferir_Sem_Estoque," +
                " Mostrar_Preco, Tabela_Preco FROM Transferencia_Master WHERE" +
                " (Filial_Destino = @Filial_Destino) AND (Situacao = @Situacao) AND (Tipo_Transferencia = @Tipo) AND (Data_Confirmacao Is Null) ORDER BY Data_Inicio";

            try
            {
                con.Open();
                command.CommandText = query;
                command.Parameters.AddWithValue("@Filial_Destino", filial_destino);
                command.Parameters.AddWithValue("@Situacao", "C");
                command.Parameters.AddWithValue("@Tipo", 3);
                dr = command.ExecuteReader();

                while (dr.Read())
                {
                    TransferenciaMaster c = new TransferenciaMaster();
                    c.Filial_Origem = Filial.get(short.Parse(dr[0].ToString()));
                    c.TransferenciaID = int.Parse(dr[1].ToString());
                    c.Tipo = dr[2].ToString();
                    c.Descricao = dr[3].ToString();
                    c.Data_Inicio = DateTime.Parse(dr[4].ToString());
                    c.Filial_Destino = Filial.get(short.Parse(dr[5].ToString()));
                    c.Situacao = dr[6].ToString();
                    c.Transferir_Sem_Estoque = bool.Parse(dr[7].ToString());
                    c.Mostrar_Preco = bool.Parse(dr[8].ToString());
                    c.Tabela_Preco = dr[9].ToString();
                    lista.Add(c);
                }
            }
            catch (Exception err)
            {
                // As in the other finders, the error is shown and swallowed, and the rows read so
                // far are returned.
                MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                con.Close();
            }

            return lista;
        }
    }
}
