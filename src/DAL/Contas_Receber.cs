/*
 * Reads and updates receivable instalments in the SQL Server Contas_Receber table, and reads and
 * writes bank-slip titles and return batches in an Access database reached through OLE DB. The SQL
 * Server methods open a new connection from Dados.StringDeConexao on every call. The Access
 * methods build a Jet connection from Dados.getConnectionAccessCaixa. On the SQL side an
 * instalment is found by branch, sequence and instalment number, or by its slip number
 * (Nosso_Numero). On the Access side a title is found by stituNumDoc or stituNossoNum. The methods
 * share no state, pass database errors on unchanged, and close their connection in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using BLL;
using System.Data;
using System.Data.OleDb;

namespace DAL
{
    public class Contas_Receber
    {
        /// <summary>
        /// Returns every instalment of one sale, picked out by branch and sequence number, in
        /// whatever order the server returns them, or an empty list when nothing matches. Each
        /// column is read with a typed getter. A NULL in any of the twelve columns, or a column
        /// whose SQL type does not match its getter, throws, and the partial list is lost.
        /// </summary>
        public static List<BLL.Contas_Receber> listContasReceber(short filial, long sequencia)
        {
            SqlDataReader dr = null;
            List<BLL.Contas_Receber> lst = new List<BLL.Contas_Receber>();

            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // The reader loop below reads columns by position, 0 to 11, so this column
                    // order and the getter indexes must change together.
                    SqlCommand cmd = new SqlCommand("SELECT ID, Filial, Tipo, Sequencia, Cliente, " +
                        " Tipo_Parcelamento, Emissao, Vencimento, Valor, Nota, Parcela, Descricao " +
                        "FROM Contas_Receber WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)", conx);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    conx.Open();
                    dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        BLL.Contas_Receber p = new BLL.Contas_Receber();
                        p.ID = dr.GetInt32(0);
                        p.Filial = dr.GetInt16(1);
                        p.Tipo = dr.GetString(2);
                        p.Sequencia = dr.GetInt64(3);
                        p.Cliente = dr.GetInt64(4);
                        p.Tipo_Parcelamento = dr.GetString(5);
                        p.Emissao = dr.GetDateTime(6);
                        p.Vencimento = dr.GetDateTime(7);
                        p.Valor = dr.GetDecimal(8);
                        p.Nota = dr.GetInt32(9);
                        p.Parcela = dr.GetInt16(10);
                        p.Descricao = dr.GetString(11);

                        lst.Add(p);
                    }
                }
                catch
                {
                    // The rethrow keeps the original stack trace, and the finally below still
                    // closes the connection.
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }

            return lst;
        }

        /// <summary>
        /// Looks up one instalment by slip number, together with its customer's name from Cli_For.
        /// When no row matches, a new blank object is returned, not null. When several rows match,
        /// each one overwrites p, so the last row read wins.
        /// </summary>
        public static BLL.Contas_Receber get(string nosso_numero)
        {
            SqlDataReader dr = null;
            BLL.Contas_Receber p = new BLL.Contas_Receber();

            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    // In SQL Server, SUBSTRING from position 0 with length 17 returns the first 16
                    // characters. The argument must therefore equal the first 16 characters of the
                    // stored value: a stored 12345678901234567 matches 1234567890123456. The INNER
                    // JOIN drops instalments whose Cliente has no Cli_For row.
                    SqlCommand cmd = new SqlCommand("SELECT Contas_Receber.ID, Contas_Receber.Filial, " +
                        "Contas_Receber.Tipo, Contas_Receber.Sequencia, Contas_Receber.Cliente, " +
                        "Contas_Receber.Tipo_Parcelamento, Contas_Receber.Emissao, " +
                        "Contas_Receber.Vencimento, Contas_Receber.Valor, Contas_Receber.Nota, " +
                        "Contas_Receber.Parcela, Contas_Receber.Descricao, Contas_Receber.Nosso_Numero,\r\n" +
                        "Cli_For.Nome\r\n" +
                        "FROM Contas_Receber INNER JOIN\r\n" +
                        "Cli_For ON Contas_Receber.Cliente = Cli_For.Codigo\r\n" +
                        "WHERE (SUBSTRING(Contas_Receber.Nosso_Numero, 0, 17) = @Nosso_Numero)", conx);
                    cmd.Parameters.AddWithValue("@Nosso_Numero", nosso_numero);
                    conx.Open();
                    dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {                        
                        p.ID = dr.GetInt32(0);
                        p.Filial = dr.GetInt16(1);
                        p.Tipo = dr.GetString(2);
                        p.Sequencia = dr.GetInt64(3);
                        p.Cliente = dr.GetInt64(4);
                        p.Tipo_Parcelamento = dr.GetString(5);
                        p.Emissao = dr.GetDateTime(6);
                        p.Vencimento = dr.GetDateTime(7);
                        p.Valor = dr.GetDecimal(8);
                        // Nota and Parcela go through ToString and Parse, so any numeric column
                        // type is accepted. A NULL becomes an empty string, and Parse then throws
                        // FormatException.
                        p.Nota = int.Parse(dr[9].ToString());
                        p.Parcela = short.Parse(dr[10].ToString());
                        p.Descricao = dr.GetString(11);
                        p.Nosso_Numero = dr.GetString(12);
                        p.ClienteNome = dr.GetString(13);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }

            return p;
        }

        /// <summary>
        /// Writes the invoice number and slip number onto the one instalment given by branch,
        /// sequence and instalment number. If no row matches, nothing changes and no error is
        /// raised.
        /// </summary>
        public static void upBoleta(string nota, string nosso_num, short filial,
            long sequencia, short parcela)
        {
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("UPDATE Contas_Receber SET Nota = @Nota, " +
                        "Nosso_Numero = @Nosso_Numero " +
                        "WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND" +
                        "(Parcela = @Parcela)", conx);
                    cmd.Parameters.AddWithValue("@Nota", nota);
                    cmd.Parameters.AddWithValue("@Nosso_Numero", nosso_num);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    cmd.Parameters.AddWithValue("@Parcela", parcela);
                    conx.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
        }

        /// <summary>
        /// Records a payment on every row whose Nosso_Numero equals o.Nosso_Numero in full, unlike
        /// the 16-character prefix match in get. It sets the received amount, interest and receipt
        /// date, marks the row effected with the receipt date as its effective date, and stores the
        /// fixed text INDETERMINADO in Link_Tipo.
        /// </summary>
        public static void setBaixaBoleta(BLL.Contas_Receber o)
        {
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("UPDATE Contas_Receber SET Valor_Recebido = @Valor_Recebido, " +
                        "Juros = @Juros, Data_Recebimento = @Data_Recebimento, " +
                        "Link_Tipo = @Link_Tipo, Efetivado = @Efetivado, " +
                        "Dt_Efetivado = @Dt_Efetivado " +
                        "WHERE (Nosso_Numero = @Nosso_Numero)", conx);
                    cmd.Parameters.AddWithValue("@Valor_Recebido", o.Valor_Recebido);
                    cmd.Parameters.AddWithValue("@Juros", o.Juros);
                    cmd.Parameters.AddWithValue("@Data_Recebimento", o.Data_Recebimento);
                    cmd.Parameters.AddWithValue("@Link_Tipo", "INDETERMINADO");
                    cmd.Parameters.AddWithValue("@Efetivado", true);
                    cmd.Parameters.AddWithValue("@Dt_Efetivado", o.Data_Recebimento);
                    cmd.Parameters.AddWithValue("@Nosso_Numero", o.Nosso_Numero);
                    conx.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
        }

        /// <summary>
        /// Records a payment taken from an Access title, such as the object getCaixaTitulo returns.
        /// The instalment is found by sequence and instalment number, with the branch always set to
        /// 1 whatever the object holds. The values written are the same as in the other overload.
        /// </summary>
        public static void setBaixaBoleta(Contas_Receber_Caixa o)
        {
            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("UPDATE Contas_Receber SET Valor_Recebido = @Valor_Recebido, Juros = @Juros, Data_Recebimento = @Data_Recebimento, Link_Tipo = @Link_Tipo, Efetivado = @Efetivado, Dt_Efetivado = @Dt_Efetivado WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND (Parcela = @Parcela)", conx);

                    cmd.Parameters.AddWithValue("@Valor_Recebido", o.Valor_Recebido);
                    cmd.Parameters.AddWithValue("@Juros", o.Juros);
                    cmd.Parameters.AddWithValue("@Data_Recebimento", o.Data_Recebimento);
                    cmd.Parameters.AddWithValue("@Link_Tipo", "INDETERMINADO");
                    cmd.Parameters.AddWithValue("@Efetivado", true);
                    cmd.Parameters.AddWithValue("@Dt_Efetivado", o.Data_Recebimento);

                    // The literal 1 is bound here instead of a field of o, so instalments on any
                    // other branch are never matched by this overload.
                    cmd.Parameters.AddWithValue("@Filial", 1);
                    cmd.Parameters.AddWithValue("@Sequencia", o.Sequencia);
                    cmd.Parameters.AddWithValue("@Parcela", o.Parcela);

                    conx.Open();
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }
        }

        /// <summary>
        /// Reports the state of one instalment as a code string. It returns 2 when no row exists, 0
        /// when one row exists with no receipt date, 1 when that row has a receipt date, and 3 when
        /// more than one row shares the same receipt date. GROUP BY gives one result row per
        /// distinct receipt date, so rows with different dates each count 1 and the last group read
        /// decides the code.
        /// </summary>
        public static string valContaExiste(short filial, long sequencia, short parcela)
        {
            SqlDataReader dr = null;
            // The value 2 survives only when the reader yields no rows, which is how a missing
            // instalment is reported.
            string x = "2";

            using (SqlConnection conx = new SqlConnection(Dados.StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT COUNT(*) AS total, Data_Recebimento FROM " +
                        "Contas_Receber WHERE (Filial = @Filial) AND (Sequencia = @Sequencia) AND " +
                        "(Parcela = @Parcela) GROUP BY Data_Recebimento", conx);
                    cmd.Parameters.AddWithValue("@Filial", filial);
                    cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                    cmd.Parameters.AddWithValue("@Parcela", parcela);
                    conx.Open();

                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        x = "0";
                        // dr[1] for a NULL receipt date gives an empty string, so a group with a
                        // count of 1 and no date keeps 0.
                        if (short.Parse(dr[0].ToString()) > 1)
                            x = "3";
                        else
                            if (!string.IsNullOrEmpty(dr[1].ToString()))
                                x = "1";
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    conx.Close();
                }
            }

            return x;
        }
       
        /// <summary>
        /// Counts tabTitulos rows with the given document number. It returns true only when the
        /// count is zero, meaning no title with that number is stored yet, and false when one or
        /// more exist.
        /// </summary>
        public static bool valCaixaBoletaExiste(string id)
        {
            string x = Dados.getConnectionAccessCaixa();
            OleDbConnection conx = new OleDbConnection(x);                       
            bool rt = false;

            OleDbCommand cmd = conx.CreateCommand();
            string SQL = "SELECT COUNT(stituNumDoc) FROM tabTitulos WHERE (stituNumDoc = @stituNumDoc)";
         
            try
            {                
                conx.Open();
                cmd.CommandText = SQL;
                cmd.Parameters.AddWithValue("@stituNumDoc", id);

                // COUNT always yields exactly one row, so ExecuteScalar has a value to convert
                // here.
                int i = int.Parse(cmd.ExecuteScalar().ToString());
                

                if (i > 0)
                    rt = false;
                else if (i == 0)
                    rt = true;

            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }

            return rt;
        }

        /// <summary>
        /// Reads the first tabTitulos row whose stituNossoNum matches, and the break stops after
        /// that row. No match returns a blank object. Every column is converted through its text
        /// form, with dates and amounts parsed under the current culture. A NULL date or amount
        /// turns into an empty string and makes Parse throw.
        /// </summary>
        public static Contas_Receber_Caixa getCaixaTitulo(string nossonum)
        {
            OleDbDataReader dr = null;
            Contas_Receber_Caixa x = new Contas_Receber_Caixa();

            string caminho = Dados.getConnectionAccessCaixa();
            OleDbConnection conx = new OleDbConnection(caminho);
            OleDbCommand cmd = conx.CreateCommand();

            string SQL = "SELECT stituNumDoc, ssacaCodSacado, ttituDtVcto, dtituValDoc, " +
                "dtituValCredEf, ttituDtOco, dtituValAcrEf " +
                "FROM tabTitulos WHERE (stituNossoNum = @stituNossoNum)";

            try
            {
                conx.Open();
                cmd.CommandText = SQL;
                cmd.Parameters.AddWithValue("@stituNossoNum", nossonum);

                dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    x.NumDoc = dr[0].ToString();
                    x.Cliente = long.Parse(dr[1].ToString());
                    x.Vencimento = DateTime.Parse(dr[2].ToString());
                    x.Valor = decimal.Parse(dr[3].ToString());
                    x.Valor_Recebido = decimal.Parse(dr[4].ToString());
                    x.Data_Recebimento = DateTime.Parse(dr[5].ToString());
                    x.Juros = decimal.Parse(dr[6].ToString());

                    break;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }

            return x;
        }

        /// <summary>
        /// Inserts one title into tabTitulos from the fields of o. The cedente sequence is always
        /// 1, and o.Emissao is stored as both the document date and the processing date.
        /// </summary>
        public static void setCaixaTitulo(Contas_Receber_Caixa o)
        {
            string conx = Dados.getConnectionAccessCaixa();
            OleDbConnection cnx = new OleDbConnection(conx);
            OleDbCommand cmd = cnx.CreateCommand();

            string SQL = "INSERT INTO tabTitulos (" +
                                "lcedeSeqCedente, " +
                                "stituNumDoc, " +
                                "ssacaCodSacado, " +
                                "itituOpcVcto, " +
                                "ttituDtVcto, " +
                                "ttituDtDoc, " +
                                "stituEspecie, " +
                                "ttituDtProc, " +
                                "stituNossoNum, " +
                                "ytituTpCart, " +
                                "stituMoeda, " +
                                "dtituValDoc, " +
                                "dtituValMulta, " +
                                "ttituDtMulta, " +
                                "dtituValJuros, " +
                                "ytituPzProtDev, " +
                                "stituMensRec1, " +
                                "stituMensRec2, " +
                                "stituMensRec3, " +
                                "stituMensRec4, " +
                                "stituFicComp1, " +
                                "stituFicComp2, " +
                                "itituTotParc, " +
                                "stituCodRem, " +
                                "stituCodRet, " +
                                "Modelo, " +
                                "dtituValDesc2, " +
                                "dtituValDesc3, " +
                                "ytituImpressao " +
                        ") VALUES (" +
                                "@lcedeSeqCedente, " +
                                "@stituNumDoc, " +
                                "@ssacaCodSacado, " +
                                "@itituOpcVcto, " +
                                "@ttituDtVcto, " +
                                "@ttituDtDoc, " +
                                "@stituEspecie, " +
                                "@ttituDtProc, " +
                                "@stituNossoNum, " +
                                "@ytituTpCart, " +
                                "@stituMoeda, " +
                                "@dtituValDoc, " +
                                "@dtituValMulta, " +
                                "@ttituDtMulta, " +
                                "@dtituValJuros, " +                                
                                "@ytituPzProtDev, " +
                                "@stituMensRec1, " +
                                "@stituMensRec2, " +
                                "@stituMensRec3, " +
                                "@stituMensRec4, " +
                                "@stituFicComp1, " +
                                "@stituFicComp2, " +
                                "@itituTotParc, " +
                                "@stituCodRem, " +
                                "@stituCodRet, " +
                                "@Modelo, " +
                                "@dtituValDesc2, " +
                                "@dtituValDesc3, " +
                                "@ytituImpressao)";

            try
            {
                cnx.Open();
                cmd.CommandText = SQL;
                // OLE DB binds parameters by position, not by name. These AddWithValue calls must
                // stay in the same order as the placeholders in the INSERT, or values shift into
                // the wrong columns without any error.
                cmd.Parameters.AddWithValue("@lcedeSeqCedente", 1);
                cmd.Parameters.AddWithValue("@stituNumDoc", o.NumDoc);
                cmd.Parameters.AddWithValue("@ssacaCodSacado", o.Cliente);
                cmd.Parameters.AddWithValue("@itituOpcVcto", o.OpcVcto);
                cmd.Parameters.AddWithValue("@ttituDtVcto", o.Vencimento);
                cmd.Parameters.AddWithValue("@ttituDtDoc", o.Emissao);
                cmd.Parameters.AddWithValue("@stituEspecie", o.Especie);
                cmd.Parameters.AddWithValue("@ttituDtProc", o.Emissao);
                cmd.Parameters.AddWithValue("@stituNossoNum", o.NossoNum);
                cmd.Parameters.AddWithValue("@ytituTpCart", o.TpCart);
                cmd.Parameters.AddWithValue("@stituMoeda", o.Moeda);
                // The three amounts are sent as text in the n format, which uses the current
                // culture's separators and two decimals. For example, 1234.5 becomes 1,234.50
                // under en-US, so the Access column has to accept that text.
                cmd.Parameters.AddWithValue("@dtituValDoc", o.Valor.ToString("n"));
                cmd.Parameters.AddWithValue("@dtituValMulta", o.ValMulta.ToString("n"));
                cmd.Parameters.AddWithValue("@ttituDtMulta", o.DtMulta);
                cmd.Parameters.AddWithValue("@dtituValJuros", o.ValJuros.ToString("n"));
                cmd.Parameters.AddWithValue("@ytituPzProtDev", o.PzProtDev);
                cmd.Parameters.AddWithValue("@stituMensRec1", o.MensRec1);
                cmd.Parameters.AddWithValue("@stituMensRec2", o.MensRec2);
                cmd.Parameters.AddWithValue("@stituMensRec3", o.MensRec3);
                cmd.Parameters.AddWithValue("@stituMensRec4", o.MensRec4);
                cmd.Parameters.AddWithValue("@stituFicComp1", o.FicComp1);
                cmd.Parameters.AddWithValue("@stituFicComp2", o.Ficcomp2);
                cmd.Parameters.AddWithValue("@itituTotParc", o.TotParc);
                cmd.Parameters.AddWithValue("@stituCodRem", o.CodRem);
                cmd.Parameters.AddWithValue("@stituCodRet", o.CodRet);
                cmd.Parameters.AddWithValue("@Modelo", o.Modelo);
                cmd.Parameters.AddWithValue("@dtituValDesc2", o.ValDesc2);
                cmd.Parameters.AddWithValue("@dtituValDesc3", o.ValDesc3);
                cmd.Parameters.AddWithValue("@ytituImpressao", o.Impressao);
                
                cmd.ExecuteNonQuery();

            }
            catch
            {
                throw;
            }
            finally {
                cnx.Close();
            }  
        }

        /// <summary>
        /// Lists each distinct return batch, number and date, whose date lies in the inclusive
        /// range from datain to datafn, ordered by date and then number. If stored dates carry a
        /// time, a datafn at midnight leaves out later returns from that day.
        /// </summary>
        public static List<Contas_Receber_Retornos> listRetornoCaixa(DateTime datain, DateTime datafn)
        {
            OleDbDataReader dr = null;
            List<Contas_Receber_Retornos> x = new List<Contas_Receber_Retornos>();

            string caminho = Dados.getConnectionAccessCaixa();
            OleDbConnection conx = new OleDbConnection(caminho);
            OleDbCommand cmd = conx.CreateCommand();
            // The HAVING clause filters on a grouped column, so it works as a WHERE here, and
            // GROUP BY removes the detail lines that share the same batch.
            string SQL = "SELECT sretoNumRetorno, tretoDataRet FROM tabRetorno " +
                "GROUP BY sretoNumRetorno, tretoDataRet HAVING (tretoDataRet BETWEEN @DataIN AND @DataFN) " +
                "ORDER BY tretoDataRet, sretoNumRetorno";

            try
            {
                conx.Open();
                cmd.CommandText = SQL;
                cmd.Parameters.AddWithValue("@DataIN", datain);
                cmd.Parameters.AddWithValue("@DataFN", datafn);

                dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    Contas_Receber_Retornos ret = new Contas_Receber_Retornos();

                    // The batch number is kept as text, so it can be passed unchanged to
                    // listNossoNumRetorno.
                    ret.NumRetorno = dr[0].ToString();
                    ret.Data = DateTime.Parse(dr[1].ToString());

                    x.Add(ret);
                }

                return x;
            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }
        }

        /// <summary>
        /// Pulls slip numbers out of the fixed-width detail lines of one return batch. Character
        /// index 13 holds the segment code, and only T lines are kept. From those, the 14
        /// characters starting at index 42 are taken and prefixed with 1, giving a 15-character
        /// result. A detail line shorter than 56 characters throws ArgumentOutOfRangeException,
        /// which aborts the whole call.
        /// </summary>
        public static List<string> listNossoNumRetorno(string numret)
        {
            OleDbDataReader dr = null;
            List<string> x = new List<string>();

            string caminho = Dados.getConnectionAccessCaixa();
            OleDbConnection conx = new OleDbConnection(caminho);
            OleDbCommand cmd = conx.CreateCommand();

            string SQL = "SELECT sretoDetalhe FROM tabRetorno WHERE (sretoNumRetorno = @sretoNumRetorno)";

            try
            {
                conx.Open();
                cmd.CommandText = SQL;
                cmd.Parameters.AddWithValue("@sretoNumRetorno", numret);

                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    string segmentoT, nossonum;

                    string detalhe = dr[0].ToString();
                    segmentoT = detalhe.Substring(13, 1);
                    nossonum = detalhe.Substring(42, 14);

                    if (segmentoT.Equals("T"))
                        x.Add("1" + nossonum);
                }

                return x;
            }
            catch
            {
                throw;
            }
            finally
            {
                conx.Close();
            }
        }
    }
}
