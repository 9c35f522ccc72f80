/*
 * Holds one-off database maintenance routines: each static method opens its own SqlConnection,
 * runs one fixed T-SQL statement (CREATE FUNCTION, CREATE or DROP TABLE, ALTER TABLE ADD, or a
 * bulk UPDATE) and closes the connection in finally. Every method except createTableRecibo
 * connects through Dados.StringDeConexao. The methods share no state, and the only order between
 * them comes from the statements themselves: ALTER TABLE and DROP TABLE need their table to exist,
 * and CREATE fails if the object is already there. Errors raised inside the try blocks are shown
 * in a Windows Forms message box or swallowed rather than rethrown; valProduto is the only method
 * that returns a value.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace DAL
{
    public class Scripts
    {
        /// <summary>
        /// Installs the scalar SQL function dbo.getSomenteInt in the database, with no parameters
        /// on the C# side. Running it a second time fails because the function already exists, and
        /// that error text is shown in a message box.
        /// </summary>
        public static void setFuncaoSQLUltimoCodigo()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            // The function returns its VARCHAR(8000) argument at the same length, with every
            // character outside 0-9 replaced by '0'. PATINDEX finds the first non-digit and STUFF
            // overwrites that single character, repeating until PATINDEX returns 0. For 'A1-2' it
            // first replaces 'A' at position 1 to get '01-2', then '-' at position 3 to get
            // '0102'. A NULL argument makes PATINDEX NULL, so the loop never runs and NULL is
            // returned; an empty string comes back empty.
            String comando = "CREATE FUNCTION [dbo].[getSomenteInt]"
                           + " (@string VARCHAR(8000)) "
                           + "RETURNS VARCHAR(8000) "
                           + "AS "
                           + "BEGIN "
                           + "    DECLARE @IncorrectCharLoc SMALLINT "

                           + "    SET @IncorrectCharLoc = PATINDEX('%[^0-9]%', @string) "
                           + "    "
                           + "    WHILE @IncorrectCharLoc > 0 "
                           + "    BEGIN "
                           + "        SET @string =  "
                           + "            STUFF(@string, @IncorrectCharLoc, 1, '0') "

                           + "        SET @IncorrectCharLoc = PATINDEX('%[^0-9]%', @string) "
                           + "    END "
                           + "SET @string = @string "
                           + "RETURN @string "
                           + "END";

            // CREATE FUNCTION must be the only statement in its batch, so the command text holds
            // nothing else.
            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                // Any failure, including the function already existing, is reported only as the
                // server's message; the caller gets no exception and cannot tell success from
                // failure.
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                // Runs on both paths; calling Close on a connection that never opened has no
                // effect.
                conn.Close();
            }
        }

        /// <summary>
        /// Creates plugin_Medicoes with an identity ID starting at 1, a bigint Cliente, a DataIN to
        /// DataFN period and nullable invoice and payment fields, including Emitente and
        /// Encaminhada. createMedicao builds a different layout under the same table name, so only
        /// one of the two can exist at a time. Whichever runs second fails, and the server's error
        /// is shown in a message box.
        /// </summary>
        public static void setTabMedicoes()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            // IGNORE_DUP_KEY = OFF makes an insert that repeats an existing ID fail as a whole
            // instead of silently skipping that row.
            String comando = "CREATE TABLE [dbo].[plugin_Medicoes](" +
                              "[ID] [int] IDENTITY(1,1) NOT NULL," +
                              "[Cliente] [bigint] NOT NULL," +
                              "[DataIN] [datetime] NOT NULL," +
                              "[DataFN] [datetime] NOT NULL," +
                              "[DataCadastro] [datetime] NOT NULL," +
                              "[DataEmissao] [datetime] NULL," +
                              "[NumNF] [int] NULL," +
                              "[FormaPagamento] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                              "[Emitente] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                              "[Encaminhada] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                              "[Vencimento] [datetime] NULL," +
                              "CONSTRAINT [PK_plugin_Medicoes] PRIMARY KEY CLUSTERED " +
                              "(" +
                              "[ID] ASC" +
                              ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]" +
                              ") ON [PRIMARY]";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Creates plugin_Medicoes_Itens, whose rows refer to a measurement through MedicaoID; this
        /// script declares no foreign key, so the database does not enforce that link. Qtde is
        /// decimal(18,0), so fractional quantities lose their fraction when stored, while ValorUnit
        /// and ValorTotal keep two decimals. createMedicao_Itens creates the same table with an
        /// extra Pedido column.
        /// </summary>
        public static void setTabMedicoesItens()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "CREATE TABLE [dbo].[plugin_Medicoes_Itens](" +
                             "[ID] [int] IDENTITY(1,1) NOT NULL," +
                             "[MedicaoID] [int] NOT NULL," +
                             "[Item] [int] NOT NULL," +
                             "[Produto] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[Qtde] [decimal](18, 0) NOT NULL," +
                             "[Unidade] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[Equipamento] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[Contrato] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[DataIN] [datetime] NOT NULL," +
                             "[DataFN] [datetime] NOT NULL," +
                             "[ValorUnit] [decimal](18, 2) NOT NULL," +
                             "[ValorTotal] [decimal](18, 2) NOT NULL," +
                             "CONSTRAINT [PK_plugin_Medicoes_Itens] PRIMARY KEY CLUSTERED" +
                             "([ID] ASC)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, " +
                             "IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS" +
                             "= ON) ON [PRIMARY]) ON [PRIMARY]";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Writes senha into the Extra2 column of the Funcionarios row whose Codigo matches. If no
        /// row matches, the update affects nothing and no message is shown. The parameters are
        /// attached before Open because they only need to be in place before ExecuteNonQuery runs.
        /// </summary>
        public static void setSenha(short codigo, String senha)
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            cmd.Parameters.AddWithValue("@Extra2", senha);
            cmd.Parameters.AddWithValue("@Codigo", codigo);

            try
            {
                conn.Open();
                cmd.CommandText = "UPDATE Funcionarios SET Extra2" +
                                  " = @Extra2 WHERE (Codigo = @Codigo)";
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Moves every product of one Classe into the given Grupo. The success message appears
        /// whenever the statement runs, even if no product has that Classe, because the
        /// affected-row count returned by ExecuteNonQuery is not checked.
        /// </summary>
        public static void setGrupos(short classe, short grupo)
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "UPDATE Produtos SET Grupo = @Grupo WHERE Classe = @Classe";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.Parameters.AddWithValue("@Grupo", grupo);
                cmd.Parameters.AddWithValue("@Classe", classe);
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Produtos alteradas com sucesso.");
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show("Error: " + err.Message);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Reports whether a Produtos row with the given Codigo exists. COUNT always yields exactly
        /// one row, so ExecuteScalar returns a number: 0 gives false, and 1 or more gives true. If
        /// opening or querying throws, the catch leaves resp at 0, so a failure returns false just
        /// like a missing product.
        /// </summary>
        public static bool valProduto(string codigo)
        {
            int resp = 0;

            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "SELECT COUNT(Codigo) AS Expr1 " +
                             "FROM Produtos WHERE (Codigo = @Codigo)";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.Parameters.AddWithValue("@Codigo", codigo);
                // ExecuteScalar returns the count boxed as an object; ToString followed by
                // int.Parse turns it into the int that the check below compares with 0.
                resp = int.Parse(cmd.ExecuteScalar().ToString());
            }
            catch
            {
                conn.Close();
            }
            finally
            {
                conn.Close();
            }

            bool status;
            if (resp == 0)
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
        /// Strips the time of day from every Entradas.Data value. Casting a datetime to float gives
        /// whole days plus the time as a fraction; FLOOR drops the fraction, and casting back
        /// yields midnight of the same day, so 45000.75 (18:00) becomes 45000 (00:00). With no
        /// WHERE clause every row is rewritten, NULL values stay NULL, and running it again changes
        /// nothing further.
        /// </summary>
        public static void upHoraTabEntradas()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "UPDATE Entradas SET Data = " +
                             "CAST(FLOOR(CAST(Data AS float)) AS datetime)";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                // The message appears only after the update succeeds; on failure the bare catch
                // below closes the connection and shows nothing.
                System.Windows.Forms.MessageBox.Show("Hora retirada do campo Data com sucesso !");
            }
            catch
            {
                conn.Close();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Sets Classe_Imposto to 1 only on products where it is 0; rows that hold NULL or any
        /// other value are left unchanged.
        /// </summary>
        public static void upProdClasseImposto()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "UPDATE Produtos SET Classe_Imposto = 1 WHERE (Classe_Imposto = 0)";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                // Shown whenever the statement completes, including when no product had
                // Classe_Imposto 0.
                System.Windows.Forms.MessageBox.Show("Todas as classes de imposto que estavam zeradas foram " +
                                                     "modificadas para a classe 1 !");
            }
            catch
            {
                conn.Close();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Adds two nullable decimal(18,2) columns, plugin_CxQt and plugin_Cx, to Produtos in a
        /// single ALTER TABLE. If either column already exists the whole statement fails and
        /// neither is added. The bare catch hides that error, so a repeat run shows no message at
        /// all.
        /// </summary>
        public static void upProdCxQt()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE Produtos ADD" +
                             " [plugin_CxQt] [decimal](18, 2) NULL," +
                             " [plugin_Cx] [decimal](18, 2) NULL";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Foram adicionados na tabela cadastro de produtos os campos plugin_cxqt e plugin_cx");
            }
            catch
            {
                conn.Close();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Adds plugin_cod1 through plugin_cod4 as nullable varchar(50) columns using the case- and
        /// accent-insensitive Latin1_General_CI_AI collation. All four are added in one statement,
        /// so a single existing column stops every one of them from being added.
        /// </summary>
        public static void upProdCodFabricantes()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE Produtos ADD" +
                             " [plugin_cod1] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                             " [plugin_cod2] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                             " [plugin_cod3] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                             " [plugin_cod4] [varchar](50) COLLATE Latin1_General_CI_AI NULL";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Foram adicionados na tabela cadastro de produtos os campos plugin_cod do 1 ao 4.");
            }
            catch
            {
                conn.Close();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Adds the nullable datetime column plugin_data_balanco to Produtos; rows already in the
        /// table get NULL in it.
        /// </summary>
        public static void upProdDataBalanco()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE Produtos ADD [plugin_data_balanco] [datetime] NULL";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Foram adicionados na tabela cadastro de produtos o campo plugin_data_balanco.");
            }
            catch
            {
                conn.Close();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Adds three nullable varchar(50) carrier columns to Saidas. The statement is built by
        /// appending pieces, so every piece except the last must end with a comma to keep the
        /// column list valid.
        /// </summary>
        public static void setCampoTranspSaidas()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE Saidas ADD [plugin_TranspNome] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_TranspTel] [varchar](50) COLLATE Latin1_General_CI_AI NULL, ";
            comando += "[plugin_TranspContato] [varchar](50) COLLATE Latin1_General_CI_AI NULL";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Foram adicionados na tabela saidas os campos de transportadora");
            }
            catch
            {
                conn.Close();
                // Shown for every exception raised in the try, whatever its cause, after the
                // connection is closed.
                System.Windows.Forms.MessageBox.Show("Campos de transportadoras ja existe na tab saidas");
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Adds plugin_QtdeExata as decimal(18,2) and plugin_Obs as varchar(max) to Saidas_Produtos
        /// in one statement, so either both columns are added or neither is.
        /// </summary>
        public static void setCampoSaidasProd()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE Saidas_Produtos ADD [plugin_QtdeExata] [decimal](18, 2) NULL, ";
            comando += "[plugin_Obs] [varchar](max) COLLATE Latin1_General_CI_AI NULL";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Foram adicionados na tabela saidas produtos os campos de " +
                                                     "plugin_qtdeexata e obs");
            }
            catch
            {
                conn.Close();
                // Shown for every exception raised in the try, including errors that have nothing
                // to do with existing columns.
                System.Windows.Forms.MessageBox.Show("Campos de qtdeexata e obs ja existe na tab saidas produtos");
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Adds the nullable int column plugin_BolImportada to Saidas; rows already in the table
        /// hold NULL in it.
        /// </summary>
        public static void setCampoBolImportadaSaidas()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE Saidas ADD [plugin_BolImportada] [int] NULL";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Foram adicionados na tabela saidas os campos de plugin_BolImportada");
            }
            catch
            {
                conn.Close();
                System.Windows.Forms.MessageBox.Show("Campos de plugin_BolImportada existe na tab saidas");
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Adds nineteen nullable columns to Saidas in one ALTER TABLE: eleven varchar text fields,
        /// two of them varchar(max), and eight decimal(18,2) amounts. The statement succeeds or
        /// fails as a unit, so a single existing column means none of the nineteen is added.
        /// </summary>
        public static void setCampoObseTotais()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE Saidas ADD [plugin_ObsSubTotal] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_ObsFrete] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_ObsOutrosPlus] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_ObsOutros] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_ObsTotalPrazo] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_ObsDesc] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_ObsTotalAvista] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_Observacoes] [varchar](max) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_Observacoes2] [varchar](max) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_OutrosPlusDesc] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_OutrosDesc] [varchar](50) COLLATE Latin1_General_CI_AI NULL,";
            comando += "[plugin_SubTotal] [decimal](18, 2) NULL,";
            comando += "[plugin_Frete] [decimal](18, 2) NULL,";
            comando += "[plugin_OutrosPlus] [decimal](18, 2) NULL,";
            comando += "[plugin_Outros] [decimal](18, 2) NULL,";
            comando += "[plugin_TotalPrazo] [decimal](18, 2) NULL,";
            comando += "[plugin_DescValor] [decimal](18, 2) NULL,";
            comando += "[plugin_DescPerc] [decimal](18, 2) NULL,";
            // The last piece has no trailing comma, so adding a column after it means appending a
            // comma to this piece first.
            comando += "[plugin_TotalAvista] [decimal](18, 2) NULL";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
                System.Windows.Forms.MessageBox.Show("Foram adicionados na tabela saidas os campos de observacao e totais da tela de pedido");
            }
            catch
            {
                conn.Close();
                System.Windows.Forms.MessageBox.Show("Campos  de observacao e totais da tela de pedido ja existe na tab saidas");
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Fills produtos.nfe_ncm from the linked classif_fiscal row for every product whose
        /// classificacao_fiscal is not 0; NULL codes do not pass the &lt;&gt; test and are skipped.
        /// The correlated subquery takes that row's nome, removes every '.', and keeps the first 10
        /// characters, so 'AB.CD.EF' becomes 'ABCDEF'. A code that matches no classif_fiscal row
        /// sets nfe_ncm to NULL. A code matching several rows makes the subquery return more than
        /// one value, and the whole update fails with the server's message.
        /// </summary>
        public static void setTrocaClassifFiscal()
        {
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();
            String comando = "update produtos set " +
                                                "nfe_ncm = (select left(replace(classif_fiscal.nome,'.',''),10) from classif_fiscal " +
                                                "where classif_fiscal.codigo = produtos.classificacao_fiscal) " +
                        " where classificacao_fiscal <> 0";
            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        #region Difal Script's
        /// <summary>
        /// Exclui a tab plugin_Medicoes
        /// </summary>
        public static void dropMedicao()
        {
            // Fails if plugin_Medicoes does not exist, and the server's error is shown. On success
            // every row in the table is lost, and createMedicao can then build the table again
            // with its own layout.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "DROP TABLE plugin_Medicoes";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Exclui a tab plugin_Medicoes_Itens
        /// </summary>
        public static void dropMedicao_itens()
        {
            // Runs independently of dropMedicao; the CREATE scripts here declare no foreign key
            // between the two tables, so either one can be dropped first.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "DROP TABLE plugin_Medicoes_Itens";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Cria a tabela plugin_Medicoes
        /// </summary>
        public static void createMedicao()
        {
            // Uses IDENTITY(7001,1), so the first inserted row gets ID 7001 and each later row
            // gets the next higher number. Compared with setTabMedicoes, this layout adds
            // OutrasDespNome, OutrasDesp and Desconto and drops Emitente and Encaminhada. The
            // table must not exist yet, so dropMedicao has to run first when the older layout is
            // being replaced.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "CREATE TABLE [dbo].[plugin_Medicoes](" +
                             "[ID] [int] IDENTITY(7001,1) NOT NULL," +
                             "[Cliente] [bigint] NOT NULL," +
                             "[DataIN] [datetime] NOT NULL," +
                             "[DataFN] [datetime] NOT NULL," +
                             "[DataCadastro] [datetime] NOT NULL," +
                             "[DataEmissao] [datetime] NULL," +
                             "[NumNF] [int] NULL," +
                             "[FormaPagamento] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                             "[Vencimento] [datetime] NULL," +
                             "[OutrasDespNome] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                             "[OutrasDesp] [decimal](18, 2) NULL," +
                             "[Desconto] [decimal](18, 2) NULL," +
                           "CONSTRAINT [PK_plugin_Medicoes] PRIMARY KEY CLUSTERED" +
                            "(" +
                            "[ID] ASC" +
                            ")WITH (IGNORE_DUP_KEY = OFF) ON [PRIMARY]" +
                           ") ON [PRIMARY]";
            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Cria a tabela plugin_Medicoes_Itens
        /// </summary>
        public static void createMedicao_Itens()
        {
            // Same columns as setTabMedicoesItens plus a nullable Pedido. It fails while
            // plugin_Medicoes_Itens already exists, so dropMedicao_itens must run first when the
            // table is being replaced.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "CREATE TABLE [dbo].[plugin_Medicoes_Itens](" +
                             "[ID] [int] IDENTITY(1,1) NOT NULL," +
                             "[MedicaoID] [int] NOT NULL," +
                             "[Item] [int] NOT NULL," +
                             "[Produto] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[Qtde] [decimal](18, 0) NOT NULL," +
                             "[Unidade] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[Equipamento] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[Contrato] [varchar](50) COLLATE Latin1_General_CI_AI NOT NULL," +
                             "[DataIN] [datetime] NOT NULL," +
                             "[DataFN] [datetime] NOT NULL," +
                             "[ValorUnit] [decimal](18, 2) NOT NULL," +
                             "[ValorTotal] [decimal](18, 2) NOT NULL," +
                             "[Pedido] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                           "CONSTRAINT [PK_plugin_Medicoes_Itens] PRIMARY KEY CLUSTERED" +
                            "(" +
                            "[ID] ASC" +
                            ")WITH (IGNORE_DUP_KEY = OFF) ON [PRIMARY]" +
                           ") ON [PRIMARY]";
            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Cria a tabela plugin_Bridge com o campo UltimaAtu
        /// </summary>
        public static void createBridgeTable()
        {
            // The table has one non-null datetime column and no key or constraint, so nothing in
            // the table itself limits how many UltimaAtu rows it can hold.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "CREATE TABLE [dbo].[plugin_Bridge](" +
                             "[UltimaAtu] [datetime] NOT NULL" +
                             ") ON [PRIMARY]";
            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch(Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Cria os campos Extras: Obra e Observacoes
        /// </summary>
        public static void createMedicoesExtraFields()
        {
            // plugin_Medicoes must already exist. Obra and Observacoes are added in one statement,
            // so a repeat run fails on the existing columns, adds neither, and shows the server's
            // error.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE plugin_Medicoes ADD [Obra] [varchar](50) COLLATE Latin1_General_CI_AI NULL," +
                             "[Observacoes] [varchar](MAX) COLLATE Latin1_General_CI_AI NULL";
            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Cria campo TotalLocado
        /// </summary>
        public static void createMedicoesItensExtraFields()
        {
            // plugin_Medicoes_Itens must already exist. TotalLocado is nullable, so rows already
            // in the table keep NULL in it.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            String comando = "ALTER TABLE plugin_Medicoes_Itens ADD [TotalLocado] [decimal](18, 2) NULL";
            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }
        #endregion

        /// <summary>
        /// Cria a Tabela Recibo
        /// </summary>
        public static void createTableRecibo()
        {
            // Uses the NorneVo database connection and not Dados.StringDeConexao, so the Recibo
            // table is created in a different database from the other tables.
            String connStr = Dados.getConexaoBancoNorneVo();
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();

            // These columns carry no COLLATE clause, so they take the target database's default
            // collation, unlike the plugin tables, which force Latin1_General_CI_AI. UF holds at
            // most 2 characters and CEP at most 9, so inserting longer values raises a truncation
            // error under default settings.
            String comando = "CREATE TABLE [dbo].[Recibo](" +
                             "[ID] [int] IDENTITY(1,1) NOT NULL," +
                             "[Destinatario] [varchar](50) NOT NULL," +
                             "[CPF] [varchar](50) NOT NULL," +
                             "[RG] [varchar](50) NOT NULL," +
                             "[Endereco] [varchar](50) NOT NULL," +
                             "[Bairro] [varchar](50) NOT NULL," +
                             "[Cidade] [varchar](50) NOT NULL," +
                             "[UF] [varchar](2) NOT NULL," +
                             "[CEP] [varchar](9) NULL," +
                             "[Fone] [varchar](30) NULL," +
                             "[Emissao] [datetime] NOT NULL," +
                             "[Saida] [datetime] NULL," +
                             "[Hora] [varchar](8) NULL," +
                             "[Produto] [varchar](max) NOT NULL," +
                             "[Total] [decimal](18, 2) NOT NULL," +
                            " CONSTRAINT [PK_Recibo] PRIMARY KEY CLUSTERED" +
                            "(" +
                            "	[ID] ASC" +
                            ") )";

            try
            {
                conn.Open();
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Marca como ativos todos os Produtos que estavam inativos
        /// </summary>
        public static void setProdutosAtivos()
        {
            // Sets Inativo to false on every product where it is true. The two bool parameters are
            // sent to the server as bit values, and rows whose Inativo is NULL match neither
            // value, so they are not touched.
            String connStr = Dados.StringDeConexao;
            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand cmd = conn.CreateCommand();
            String comando = "UPDATE Produtos SET Inativo = @Inativo WHERE Inativo = @InativoAtual";

            try
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@Inativo", false);
                cmd.Parameters.AddWithValue("@InativoAtual", true);
                cmd.CommandText = comando;
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
