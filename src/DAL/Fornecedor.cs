/*
 * Reads and writes supplier and customer rows of the SQL Server table Cli_For, and registers them
 * in the OLE DB table tabSacado, opened through Dados.getConnectionAccessCaixa. Every method opens
 * its own connection, runs one parameterized command and closes it again, so no state is kept
 * between calls. Methods without a connection string use Dados.StringDeConexao, while list, valid,
 * update and insert take one as conx, so a record read from one database can be checked and
 * written to another. set and up share their parameters through getParameters; the rest build them
 * inline. Readers map columns by position, so each SELECT list and its dr[index] lines must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BLL;

namespace DAL {
    /// <summary>
    /// Has no fields, so the instance methods getAll, listNome and getFornecedor work the same on
    /// any new instance.
    /// </summary>
    public class Fornecedor {

        /// <summary>
        /// Builds a fresh array on each call because an SqlParameter can belong to only one
        /// command's collection. SqlClient binds by name, so the order here need not follow the SQL
        /// text. A property left null becomes a parameter whose value is not sent, and the command
        /// then fails with an SqlException.
        /// </summary>
        private static SqlParameter[] getParameters(BLL.Fornecedor o) {

            SqlParameter[] parameters = { new SqlParameter("@Codigo", o.Codigo), 
                    new SqlParameter("@Nome", o.Nome), 
                    new SqlParameter("@Fisica_Juridica", o.Fisica_Juridica), 
                    new SqlParameter("@Endereco", o.Endereco), 
                    new SqlParameter("@Complemento", o.Complemento), 
                    new SqlParameter("@Bairro", o.Bairro),
                    new SqlParameter("@Cidade", o.Cidade), 
                    new SqlParameter("@Estado", o.Estado), 
                    new SqlParameter("@CEP", o.CEP), 
                    new SqlParameter("@CNPJ", o.CNPJ), 
                    new SqlParameter("@Inscricao", o.Inscricao), 
                    new SqlParameter("@Fone_1", o.Fone_1)
             
                    };

            return parameters;

        }

        /// <summary>
        /// Inserts only the twelve columns of getParameters; Tipo, Fantasia, email and the rest are
        /// left to the table's defaults.
        /// </summary>
        public static void set(BLL.Fornecedor o) {

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao)) {
                try {
                    SqlCommand cmm = new SqlCommand("INSERT INTO Cli_For (Codigo, Nome, Fisica_Juridica, " +
                        "Endereco, Complemento, Bairro, Cidade, Estado, CEP, CNPJ, Inscricao," +
                        "Fone_1) VALUES (@Codigo, @Nome, @Fisica_Juridica, " +
                        "@Endereco, @Complemento, @Bairro, @Cidade, @Estado, @CEP, @CNPJ, @Inscricao," +
                        "@Fone_1)", cn);
                    cmm.Parameters.AddRange(getParameters(o));
                    cn.Open();
                    cmm.ExecuteNonQuery();
                } catch {
                    // Rethrows the original exception unchanged; the finally block still closes
                    // the connection.
                    throw;
                } finally {
                    cn.Close();
                }
            }
        }

        /// <summary>
        /// Matches the row by Codigo, which getParameters supplies. If no row has that code,
        /// nothing changes and no error is raised. Columns outside getParameters keep their stored
        /// values.
        /// </summary>
        public static void up(BLL.Fornecedor o) {

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao)) {
                try {
                    SqlCommand cmm = new SqlCommand("UPDATE Cli_For SET Nome = @Nome, " +
                        "Fisica_Juridica = @Fisica_Juridica, " +
                        "Endereco = @Endereco, Complemento = @Complemento, Bairro = @Bairro, " +
                        "Cidade = @Cidade, Estado = @Estado, CEP = @CEP, CNPJ = @CNPJ, " +
                        "Inscricao = @Inscricao," +
                        "Fone_1 = @Fone_1 WHERE (Codigo = @Codigo)", cn);
                    cmm.Parameters.AddRange(getParameters(o));
                    cn.Open();
                    cmm.ExecuteNonQuery();
                } catch {
                    throw;
                } finally {
                    cn.Close();
                }
            }
        }

        /// <summary>
        /// Returns only Codigo and Nome for active rows of the given Tipo, excluding code 0, sorted
        /// by name. An unknown tipo gives an empty list.
        /// </summary>
        public List<BLL.Fornecedor> getAll(string tipo) {

            List<BLL.Fornecedor> l = new List<BLL.Fornecedor>();

            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao)) {
                try {
                    SqlCommand cmm = new SqlCommand("SELECT Codigo, Nome FROM Cli_For WHERE (Tipo = @Tipo) AND (Inativo = 'False') AND (Codigo <> 0) ORDER BY Nome", cn);
                    cmm.Parameters.AddWithValue("@Tipo", tipo);
                    cn.Open();
                    // With CloseConnection, closing the reader also closes the connection; here
                    // the using block ends it when the method leaves.
                    dr = cmm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read()) {
                        BLL.Fornecedor o = new BLL.Fornecedor();
                        // A NULL Codigo reads as empty text, and long.Parse throws
                        // FormatException.
                        o.Codigo = long.Parse(dr[0].ToString());
                        o.Nome = dr[1].ToString();
                        l.Add(o);
                    }
                } catch {
                    throw;
                }
            }
            return l;
        }

        /// <summary>
        /// Same filters as getAll, narrowed to names that start with the given text, and also fills
        /// Fone_1 and email.
        /// </summary>
        public List<BLL.Fornecedor> listNome(string nome, string tipo) {

            List<BLL.Fornecedor> l = new List<BLL.Fornecedor>();

            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao)) {
                try {
                    SqlCommand cmm = new SqlCommand("SELECT Codigo, Nome, Fone_1, email FROM Cli_For WHERE (Tipo = @Tipo) AND (Inativo = 'False') AND (Codigo <> 0) AND (Nome LIKE @Nome) ORDER BY Nome", cn);
                    cmm.Parameters.AddWithValue("@Tipo", tipo);
                    // Builds a prefix match: "Ana" becomes "Ana%", matching "Ana Paula" but not
                    // "Mariana". Empty or null nome gives "%", which matches every name. Any % or
                    // _ inside nome also acts as a LIKE wildcard.
                    cmm.Parameters.AddWithValue("@Nome", nome + "%");
                    cn.Open();
                    dr = cmm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read()) {
                        BLL.Fornecedor o = new BLL.Fornecedor();
                        o.Codigo = long.Parse(dr[0].ToString());
                        o.Nome = dr[1].ToString();
                        o.Fone_1 = dr[2].ToString();
                        o.email = dr[3].ToString();
                        l.Add(o);
                    }
                } catch {
                    throw;
                }
            }
            return l;
        }

        /// <summary>
        /// Loads one full record by code; Complemento is not read, so it keeps its default.
        /// </summary>
        public BLL.Fornecedor getFornecedor(long codigo) {

            SqlDataReader dr = null;

            BLL.Fornecedor o = new BLL.Fornecedor();

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao)) {
                try {
                    SqlCommand cmm = new SqlCommand("SELECT Codigo, Nome, Fisica_Juridica, Endereco, " +
                        "Bairro, Cidade, Estado, CEP, CNPJ, Fone_1, email, Fantasia," +
                        "Tipo, Inscricao, Comissao, Email_NFe FROM Cli_For WHERE " +
                        "(Codigo = @Codigo)", cn);
                    cmm.Parameters.AddWithValue("@Codigo", codigo);
                    cn.Open();
                    dr = cmm.ExecuteReader();
                    // The break makes this read at most the first row, even if several share the
                    // code.
                    while (dr.Read()) {
                        o.Codigo = long.Parse(dr[0].ToString());
                        o.Nome = dr[1].ToString();
                        o.Fisica_Juridica = dr[2].ToString();
                        o.Endereco = dr[3].ToString();
                        o.Bairro = dr[4].ToString();
                        o.Cidade = dr[5].ToString();
                        o.Estado = dr[6].ToString();
                        o.CEP = dr[7].ToString();
                        o.CNPJ = dr[8].ToString();
                        o.Fone_1 = dr[9].ToString();
                        o.email = dr[10].ToString();
                        o.Fantasia = dr[11].ToString();
                        o.Tipo = dr[12].ToString();
                        o.Inscricao = dr[13].ToString();
                        // A NULL Comissao reads as empty text and decimal.Parse throws
                        // FormatException. Both ToString and Parse use the current culture, so the
                        // text round-trip stays consistent.
                        o.Comissao = decimal.Parse(dr[14].ToString());
                        o.Email_NFe = dr[15].ToString();
                        break;
                    }
                } catch {
                    throw;
                } finally {
                    cn.Close();
                }
            }
            // When no row matches, this is the object as constructed, with nothing set from the
            // database.
            return o;
        }

        /// <summary>
        /// Counts tabSacado rows with the given code and returns true only when the count is zero.
        /// For example, a count of 0 returns true and a count of 2 returns false.
        /// </summary>
        public static bool valCaixaSacadoExiste(string id) {
            string conx = Dados.getConnectionAccessCaixa();
            System.Data.OleDb.OleDbConnection cn = new System.Data.OleDb.OleDbConnection(conx);
            bool valid = false;
            System.Data.OleDb.OleDbCommand cmm = cn.CreateCommand();
            string sql = "SELECT COUNT(ssacaCodSacado) FROM tabSacado WHERE (ssacaCodSacado = @ssacaCodSacado)";
            try {
                cn.Open();
                cmm.CommandText = sql;
                // OLE DB binds parameters by position, not by name, so this single parameter fills
                // the one placeholder in the SQL.
                cmm.Parameters.AddWithValue("@ssacaCodSacado", id);
                // ExecuteScalar's result is turned into text and parsed, so a non-numeric result
                // throws FormatException.
                int qnt = int.Parse(cmm.ExecuteScalar().ToString());
                if (qnt > 0)
                    valid = false;
                else
                    if (qnt == 0)
                    valid = true;
            } catch {
                throw;
            } finally {
                cn.Close();
            }
            return valid;
        }

        /// <summary>
        /// Adds one tabSacado row from a Cli_For record. It does not check whether the code is
        /// already there; valCaixaSacadoExiste performs that count separately.
        /// </summary>
        public static void setCaixaSacado(BLL.Fornecedor o) {
            string conx = Dados.getConnectionAccessCaixa();
            System.Data.OleDb.OleDbConnection cn = new System.Data.OleDb.OleDbConnection(conx);
            System.Data.OleDb.OleDbCommand cmm = cn.CreateCommand();
            // OLE DB binds by position, so the AddWithValue calls below must stay in the same
            // order as the columns listed here.
            string sql = "INSERT INTO tabSacado (lcedeSeqCedente, ssacaCodSacado, bsacaTpPessoa, ssacaCPFCNPJ, " +
                        "ssacaNome, ssacaNomFant, ssacaEnd, ssacaBairro, ssacaCidade, ssacaUF, ssacaCEP, ssacaCPFCNPJAval) " +
                        "VALUES (@lcedeSeqCedente, @ssacaCodSacado, @bsacaTpPessoa, @ssacaCPFCNPJ, " +
                        "@ssacaNome, @ssacaNomFant, @ssacaEnd, @ssacaBairro, @ssacaCidade, @ssacaUF, @ssacaCEP, @ssacaCPFCNPJAval)";
            try {
                cn.Open();
                cmm.CommandText = sql;
                // A fixed value sent for every row, not taken from o.
                cmm.Parameters.AddWithValue("@lcedeSeqCedente", "1");
                cmm.Parameters.AddWithValue("@ssacaCodSacado", o.Codigo);
                // Maps "J" to false and every other value, such as "F" or "j", to true, since
                // Equals is case-sensitive. A null Fisica_Juridica throws NullReferenceException.
                cmm.Parameters.AddWithValue("@bsacaTpPessoa", ((o.Fisica_Juridica.Equals("J")) ? false : true));
                cmm.Parameters.AddWithValue("@ssacaCPFCNPJ", o.CNPJ);
                cmm.Parameters.AddWithValue("@ssacaNome", o.Nome);
                // Nome fills both the name and the fantasy-name columns; o.Fantasia is not used.
                cmm.Parameters.AddWithValue("@ssacaNomFant", o.Nome);
                cmm.Parameters.AddWithValue("@ssacaEnd", o.Endereco);
                cmm.Parameters.AddWithValue("@ssacaBairro", o.Bairro);
                cmm.Parameters.AddWithValue("@ssacaCidade", o.Cidade);
                cmm.Parameters.AddWithValue("@ssacaUF", o.Estado);
                cmm.Parameters.AddWithValue("@ssacaCEP", o.CEP);
                // A constant string, the same for every row and not derived from o.
                cmm.Parameters.AddWithValue("@ssacaCPFCNPJAval", "00000000000000");
                cmm.ExecuteNonQuery();
            } catch {
                throw;
            } finally {
                cn.Close();
            }

        }

        /// <summary>
        /// Returns every row created or changed on or after the given moment, both bounds
        /// inclusive. Unlike getAll, it does not filter by Tipo, Inativo or code 0, and it reads
        /// through the caller's connection string.
        /// </summary>
        public static List<BLL.Fornecedor> list(DateTime data_alteracao, string conx) {

            List<BLL.Fornecedor> l = new List<BLL.Fornecedor>();

            SqlDataReader dr = null;

            using (SqlConnection cn = new SqlConnection(conx)) {
                try {
                    SqlCommand cmm = new SqlCommand("SELECT Codigo, Tipo, Fisica_Juridica, Nome, Fantasia, Endereco, " +
                        "Complemento, Bairro, Cidade, Estado, CEP, CNPJ, Inscricao, Fone_1, Fone_2, Fax, Bloqueado, Inativo, " +
                        "email, email_Financeiro, Data_Cadastro, Data_Alteracao, Email_NFe FROM Cli_For WHERE (Data_Alteracao >= @Data) OR (Data_Cadastro >= @Data)", cn);
                    cmm.Parameters.AddWithValue("@Data", data_alteracao);
                    cn.Open();
                    dr = cmm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read()) {
                        BLL.Fornecedor o = new BLL.Fornecedor();
                        o.Codigo = long.Parse(dr[0].ToString());
                        o.Tipo = dr[1].ToString();
                        o.Fisica_Juridica = dr[2].ToString();
                        o.Nome = dr[3].ToString();
                        o.Fantasia = dr[4].ToString();
                        o.Endereco = dr[5].ToString();
                        o.Complemento = dr[6].ToString();
                        o.Bairro = dr[7].ToString();
                        o.Cidade = dr[8].ToString();
                        o.Estado = dr[9].ToString();
                        o.CEP = dr[10].ToString();
                        o.CNPJ = dr[11].ToString();
                        o.Inscricao = dr[12].ToString();
                        o.Fone_1 = dr[13].ToString();
                        o.Fone_2 = dr[14].ToString();
                        o.Fax = dr[15].ToString();
                        // bool.Parse accepts the "True" and "False" text of a bit value. A NULL
                        // reads as empty text and throws FormatException, and the same holds for
                        // Inativo below.
                        o.Bloqueado = bool.Parse(dr[16].ToString());
                        o.Inativo = bool.Parse(dr[17].ToString());
                        o.email = dr[18].ToString();
                        o.email_Financeiro = dr[19].ToString();
                        // A NULL date reads as 1/1/1900, as in Contas_Pagar. The text round-trip
                        // depends on the current culture.
                        o.Data_Cadastro = dr[20] == DBNull.Value ? DateTime.Parse("1/1/1900") : DateTime.Parse(dr[20].ToString());
                        // Reads the same way as Data_Cadastro above.
                        o.Data_Alteracao = dr[21] == DBNull.Value ? DateTime.Parse("1/1/1900") : DateTime.Parse(dr[21].ToString());
                        o.Email_NFe = dr[22].ToString();
                        l.Add(o);

                    }
                } catch {
                    throw;
                } finally {
                    cn.Close();
                }
            }
            return l;

        }

        /// <summary>
        /// Returns true when at least one Cli_For row in the database named by conx has this code.
        /// </summary>
        public static bool valid(long codigo, string conx) {

            bool valid = false;

            using (SqlConnection cn = new SqlConnection(conx)) {
                try {
                    SqlCommand cmm = new SqlCommand("SELECT COUNT(Codigo) AS Expr1 FROM Cli_For WHERE (Codigo = @Codigo)", cn);
                    cmm.Parameters.AddWithValue("@Codigo", codigo);
                    cn.Open();
                    // COUNT arrives as an int and is parsed into a short, so a count above 32767
                    // would throw OverflowException; with one row per code the result is 0 or 1.
                    short qnt = short.Parse(cmm.ExecuteScalar().ToString());
                    if (qnt > 0)
                        valid = true;
                    else
                        valid = false;

                } catch {
                    throw;
                } finally {
                    cn.Close();
                }
            }

            return valid;

        }

        /// <summary>
        /// Writes every column that list reads, matching the row by Codigo through conx.
        /// Data_Cadastro and Data_Alteracao are taken from o exactly as given, not from the current
        /// time. If no row has the code, nothing changes and no error is raised.
        /// </summary>
        public static void update(BLL.Fornecedor o, string conx) {

            using (SqlConnection cn = new SqlConnection(conx)) {
                try {
                    string sql = "UPDATE Cli_For SET Tipo = @Tipo, Fisica_Juridica = @Fisica_Juridica, Nome = @Nome, Fantasia = @Fantasia, " +
                        "Endereco = @Endereco, Complemento = @Complemento, Bairro = @Bairro, " +
                        "Cidade = @Cidade, Estado = @Estado, CEP = @CEP, CNPJ = @CNPJ, Inscricao = @Inscricao, Fone_1 = @Fone_1, " +
                        "Fone_2 = @Fone_2, Fax = @Fax, Bloqueado = @Bloqueado, Inativo = @Inativo, " +
                        "email = @email, email_Financeiro = @email_Financeiro, Data_Cadastro = @Data_Cadastro, Data_Alteracao = @Data_Alteracao, " +
                        "Email_NFe = @Email_NFe WHERE (Codigo = @Codigo)";
                    SqlCommand cmm = new SqlCommand(sql, cn);
                    cmm.Parameters.AddWithValue("@Tipo", o.Tipo);
                    cmm.Parameters.AddWithValue("@Fisica_Juridica", o.Fisica_Juridica);
                    cmm.Parameters.AddWithValue("@Nome", o.Nome);
                    cmm.Parameters.AddWithValue("@Fantasia", o.Fantasia);
                    cmm.Parameters.AddWithValue("@Endereco", o.Endereco);
                    cmm.Parameters.AddWithValue("@Complemento", o.Complemento);
                    cmm.Parameters.AddWithValue("@Bairro", o.Bairro);
                    cmm.Parameters.AddWithValue("@Cidade", o.Cidade);
                    cmm.Parameters.AddWithValue("@Estado", o.Estado);
                    cmm.Parameters.AddWithValue("@CEP", o.CEP);
                    cmm.Parameters.AddWithValue("@CNPJ", o.CNPJ);
                    cmm.Parameters.AddWithValue("@Inscricao", o.Inscricao);
                    cmm.Parameters.AddWithValue("@Fone_1", o.Fone_1);
                    cmm.Parameters.AddWithValue("@Fone_2", o.Fone_2);
                    cmm.Parameters.AddWithValue("@Fax", o.Fax);
                    cmm.Parameters.AddWithValue("@Bloqueado", o.Bloqueado);
                    cmm.Parameters.AddWithValue("@Inativo", o.Inativo);
                    cmm.Parameters.AddWithValue("@email", o.email);
                    cmm.Parameters.AddWithValue("@email_Financeiro", o.email_Financeiro);
                    cmm.Parameters.AddWithValue("@Data_Cadastro", o.Data_Cadastro);
                    cmm.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);
                    cmm.Parameters.AddWithValue("@Email_NFe", o.Email_NFe);
                    // SqlClient binds by name, so @Codigo can be added last even though it appears
                    // only in the WHERE clause.
                    cmm.Parameters.AddWithValue("@Codigo", o.Codigo);
                    cn.Open();
                    cmm.ExecuteNonQuery();
                } catch {
                    throw;
                } finally {
                    cn.Close();
                }
            }
        }

        /// <summary>
        /// Inserts the same column set as update, with Codigo supplied by the caller rather than
        /// generated by the database.
        /// </summary>
        public static void insert(BLL.Fornecedor o, string conx) {

            using (SqlConnection cn = new SqlConnection(conx)) {
                try {
                    string sql = "INSERT INTO Cli_For (Codigo, Tipo, Fisica_Juridica, Nome, Fantasia, Endereco, " +
                        "Complemento, Bairro, Cidade, Estado, CEP, CNPJ, Inscricao, Fone_1, Fone_2, Fax, Bloqueado, Inativo, " +
                        "email, email_Financeiro, Data_Cadastro, Data_Alteracao, Email_NFe) VALUES (@Codigo, @Tipo, @Fisica_Juridica, @Nome, " +
                        "@Fantasia, @Endereco, @Complemento, @Bairro, @Cidade, @Estado, @CEP, @CNPJ, @Inscricao, @Fone_1, @Fone_2, " +
                        "@Fax, @Bloqueado, @Inativo, @email, @email_Financeiro, @Data_Cadastro, @Data_Alteracao, @Email_NFe)";
                    SqlCommand cmm = new SqlCommand(sql, cn);
                    cmm.Parameters.AddWithValue("@Codigo", o.Codigo);
                    cmm.Parameters.AddWithValue("@Tipo", o.Tipo);
                    cmm.Parameters.AddWithValue("@Fisica_Juridica", o.Fisica_Juridica);
                    cmm.Parameters.AddWithValue("@Nome", o.Nome);
                    cmm.Parameters.AddWithValue("@Fantasia", o.Fantasia);
                    cmm.Parameters.AddWithValue("@Endereco", o.Endereco);
                    cmm.Parameters.AddWithValue("@Complemento", o.Complemento);
                    cmm.Parameters.AddWithValue("@Bairro", o.Bairro);
                    cmm.Parameters.AddWithValue("@Cidade", o.Cidade);
                    cmm.Parameters.AddWithValue("@Estado", o.Estado);
                    cmm.Parameters.AddWithValue("@CEP", o.CEP);
                    cmm.Parameters.AddWithValue("@CNPJ", o.CNPJ);
                    cmm.Parameters.AddWithValue("@Inscricao", o.Inscricao);
                    cmm.Parameters.AddWithValue("@Fone_1", o.Fone_1);
                    cmm.Parameters.AddWithValue("@Fone_2", o.Fone_2);
                    cmm.Parameters.AddWithValue("@Fax", o.Fax);
                    cmm.Parameters.AddWithValue("@Bloqueado", o.Bloqueado);
                    cmm.Parameters.AddWithValue("@Inativo", o.Inativo);
                    cmm.Parameters.AddWithValue("@email", o.email);
                    cmm.Parameters.AddWithValue("@email_Financeiro", o.email_Financeiro);
                    cmm.Parameters.AddWithValue("@Data_Cadastro", o.Data_Cadastro);
                    cmm.Parameters.AddWithValue("@Data_Alteracao", o.Data_Alteracao);
                    cmm.Parameters.AddWithValue("@Email_NFe", o.Email_NFe);
                    cn.Open();
                    cmm.ExecuteNonQuery();
                } catch {
                    throw;
                } finally {
                    cn.Close();
                }
            }
        }
        /// <summary>
        /// Fills Tabela_Preco with "PRECO" on every row whose value is exactly an empty string.
        /// </summary>
        public static void upTabelaPrecoObrigatoria() {

            using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao)) {
                try {
                    string sql = "UPDATE Cli_For SET Tabela_Preco = @Tabela_Preco WHERE (Tabela_Preco = @TbVazio)";
                    SqlCommand cmm = new SqlCommand(sql, cn);
                    cmm.Parameters.AddWithValue("@Tabela_Preco", "PRECO");
                    // Rows where Tabela_Preco is NULL are not matched, because NULL = '' is not
                    // true in SQL, so they stay NULL.
                    cmm.Parameters.AddWithValue("@TbVazio", string.Empty);
                    cn.Open();
                    cmm.ExecuteNonQuery();
                } catch { 
                    throw;
                }finally {
                    cn.Close();
                }
            }
        }


    }

}
