/*
 * Builds connection strings for the application's databases from small text files, and keeps a
 * last-update marker in plugin_Bridge. Each SQL Server string takes the first three lines of a
 * credentials file (server, user, password) and adds a catalogue chosen in code. The Access string
 * takes its file path from the first line of cam_cobcaixa.txt. The static properties create a new
 * Dados on every read, so each access reads the file again and picks up edits without a restart. A
 * reflection helper also turns typed lists into DataTables.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using System.Reflection;

namespace DAL
{
    public class Dados
    {
        public Dados()
        {
            
        }

        /// <summary>
        /// Contas_Receber and Cor read this once per query, so the credentials file is opened each
        /// time.
        /// </summary>
        public static string StringDeConexao
        {
            get {
                return new Dados().getConexaoBanco();
            }
        }

        public static string StringDeConexaoShop
        {
            get
            {
                return new Dados().getConexaoBancoShop();
            }
        }

        /// <summary>
        /// Picks the credentials file and catalogue from BLL.ConfiguracaoPluginBLL.Integracao. A
        /// value of 0 selects C:\Shop8\ArqID.txt with S8_Real. Any other value selects ArqID.txt in
        /// the process's current directory with ETrade, and that directory can differ from the
        /// executable's folder. A missing file throws FileNotFoundException, fewer than three lines
        /// throw ArgumentOutOfRangeException, and extra lines are ignored.
        /// </summary>
        public string getConexaoBanco()
        {
            List<string> arquivoID = new List<string>();
            string linha = "";
            
            //caminho da raiz onde ficam as configurações de acesso ao arquivo ArqID.txt
            string caminho = Environment.CurrentDirectory + "\\ArqID.txt";
            string database = "ETrade";

            //verificar se não está na pasta c:\shop8
            if (BLL.ConfiguracaoPluginBLL.Integracao == 0)
            {
                 caminho = "C:\\Shop8\\ArqID.txt";
                 database = "S8_Real";

            }
            else {
                caminho = Environment.CurrentDirectory + "\\ArqID.txt";
                database = "ETrade";
            }
            

            FileStream arquivo = new FileStream(caminho, FileMode.Open, FileAccess.Read);
            StreamReader leitura = new StreamReader(arquivo);

            while ((linha = leitura.ReadLine()) != null)
            {
                arquivoID.Add(linha);
            }

            leitura.Close();
            arquivo.Close();

            // The lines are inserted verbatim, so none of them may contain a semicolon, which
            // would split the connection string into extra keys.
            return "Data Source=" + arquivoID[0].ToString() + ";Initial Catalog=" + database + ";User ID=" 
                + arquivoID[1].ToString() + ";Password=" + arquivoID[2].ToString();
        }

        /// <summary>
        /// Always reads C:\Shop8\ArqID.txt and uses S8_Real, whatever Integracao says, because the
        /// first assignments are overwritten before use.
        /// </summary>
        public string getConexaoBancoShop()
        {
            List<string> arquivoID = new List<string>();
            string linha = "";


            string caminho = Environment.CurrentDirectory + "\\ArqID.txt";
            string database = "ETrade";

                caminho = "C:\\Shop8\\ArqID.txt";
                database = "S8_Real";

            FileStream arquivo = new FileStream(caminho, FileMode.Open, FileAccess.Read);
            StreamReader leitura = new StreamReader(arquivo);

            while ((linha = leitura.ReadLine()) != null)
            {
                arquivoID.Add(linha);
            }

            leitura.Close();
            arquivo.Close();

            return "Data Source=" + arquivoID[0].ToString() + ";Initial Catalog=" + database + ";User ID="
                + arquivoID[1].ToString() + ";Password=" + arquivoID[2].ToString();
        }

        public static string StringDeConexao_Dravezo
        {
            get
            {
                return new Dados().getConexaoDravezo();
            }
        }

        /// <summary>
        /// Reads the same three-line layout from C:\Shop8\ArqIDDravezo.txt, with the S8_Real
        /// catalogue.
        /// </summary>
        public string getConexaoDravezo()
        {
            List<string> arquivoID = new List<string>();
            string linha = "";

            string caminho = "C:\\Shop8\\ArqIDDravezo.txt";
            string database = "S8_Real";

            FileStream arquivo = new FileStream(caminho, FileMode.Open, FileAccess.Read);
            StreamReader leitura = new StreamReader(arquivo);

            while ((linha = leitura.ReadLine()) != null)
            {
                arquivoID.Add(linha);
            }

            leitura.Close();
            arquivo.Close();

            return "Data Source=" + arquivoID[0].ToString() + ";Initial Catalog=" + database + ";User ID="
                + arquivoID[1].ToString() + ";Password=" + arquivoID[2].ToString();
        }

        /// <summary>
        /// Reads the ArqID.txt in the current directory and always targets the autofacil catalogue.
        /// </summary>
        public static string getConexaoBancoAutoFacil()
        {
            List<string> arquivoID = new List<string>();
            string linha = "";

            //caminho da raiz onde ficam as configurações de acesso ao arquivo ArqID.txt
            string caminho = Environment.CurrentDirectory + "\\ArqID.txt";
            

            FileStream arquivo = new FileStream(caminho, FileMode.Open, FileAccess.Read);
            StreamReader leitura = new StreamReader(arquivo);

            while ((linha = leitura.ReadLine()) != null)
            {
                arquivoID.Add(linha);
            }

            leitura.Close();
            arquivo.Close();

            return "Data Source=" + arquivoID[0].ToString() + ";Initial Catalog=" + "autofacil" + ";User ID="
                + arquivoID[1].ToString() + ";Password=" + arquivoID[2].ToString();
        }

        /// <summary>
        /// Same file layout as ArqID.txt, but always targets the NorneVo catalogue.
        /// </summary>
        public static string getConexaoBancoNorneVo()
        {
            // File.ReadAllLines reads and closes the file in one call. The line layout and the
            // failure cases match the methods above.
            List<string> arquivoID = new List<string>(File.ReadAllLines(Environment.CurrentDirectory + "\\ArqID.txt"));

            return "Data Source=" + arquivoID[0] + ";Initial Catalog=" + "NorneVo" + ";User ID="
                + arquivoID[1] + ";Password=" + arquivoID[2];
        }

        /// <summary>
        /// The Jet 4.0 OLE DB provider exists only as 32-bit, so the process has to run as 32-bit
        /// to open the Access file.
        /// </summary>
        public static string getConnectionAccessCaixa()
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;" +
                                "Data Source=" + getCaminho() + ";" +
                                "Persist Security Info=True;Jet OLEDB:Database Password=<DB_PASSWORD>";
        }

        /// <summary>
        /// Returns the first line of cam_cobcaixa.txt as the Access file path. An empty file throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string getCaminho()
        {
            List<string> lst = new List<string>();
            string linha = "";

            string path = Environment.CurrentDirectory + "\\cam_cobcaixa.txt";

            FileStream arquivo = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader leitura = new StreamReader(arquivo);

            while ((linha = leitura.ReadLine()) != null)
            {
                lst.Add(linha);
            }

            leitura.Close();
            arquivo.Close();

            return lst[0];
        }

        /// <summary>
        /// Produces the same string as StringDeConexao, including the choice that depends on
        /// Integracao.
        /// </summary>
        public static string conCliente()
        {
            return new Dados().getConexaoBanco();
        }

        /// <summary>
        /// Takes its credentials from ArqIDServidor.txt in the current directory and always uses
        /// the S8_Real catalogue.
        /// </summary>
        public static string conServidor()
        {
            List<string> arquivoID = new List<string>();
            string linha = "";

            string caminho = Environment.CurrentDirectory + "\\ArqIDServidor.txt";



            FileStream arquivo = new FileStream(caminho, FileMode.Open, FileAccess.Read);
            StreamReader leitura = new StreamReader(arquivo);

            while ((linha = leitura.ReadLine()) != null)
            {
                arquivoID.Add(linha);
            }

            leitura.Close();
            arquivo.Close();

            return "Data Source=" + arquivoID[0].ToString() + ";Initial Catalog=" + "S8_Real" + ";User ID="
                + arquivoID[1].ToString() + ";Password=" + arquivoID[2].ToString();
        }

        /// <summary>
        /// Returns the first line of config.txt as a short, or 0 when that line is empty.
        /// Non-numeric text throws FormatException, and a file with no lines throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static short getConfig()
        {
            short x = 0;
            List<string> arquivoID = new List<string>();
            string linha = "";

            string caminho = Environment.CurrentDirectory + "\\config.txt";

            FileStream arquivo = new FileStream(caminho, FileMode.Open, FileAccess.Read);
            StreamReader leitura = new StreamReader(arquivo);

            while ((linha = leitura.ReadLine()) != null)
            {
                arquivoID.Add(linha);
            }

            leitura.Close();
            arquivo.Close();

            if (arquivoID[0].ToString().Length > 0)
                x = short.Parse(arquivoID[0].ToString());
            return x;
        }

        /// <summary>
        /// Returns the marker stored in plugin_Bridge. When the table has no rows, ExecuteScalar
        /// returns null and the result is today's date at midnight. With several rows, only the
        /// first value returned is used. The value is parsed from its text form under the current
        /// culture.
        /// </summary>
        public static DateTime getUltimaAtu()
        {
            DateTime dt;
            using (SqlConnection conx = new SqlConnection(StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("SELECT UltimaAtu FROM plugin_Bridge", conx);
                    conx.Open();
                    object d = cmd.ExecuteScalar();
                    if (d == null)
                        dt = DateTime.Now.Date;
                    else
                        dt = DateTime.Parse(d.ToString());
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

            return dt;
        }

        /// <summary>
        /// Removes every marker, so getUltimaAtu falls back to today's date until a new one is
        /// inserted.
        /// </summary>
        public static void delUltimaAtu()
        {
            using (SqlConnection conx = new SqlConnection(StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("DELETE FROM plugin_Bridge", conx);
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
        /// Adds a row without removing existing ones. Calling it twice leaves two markers, and
        /// getUltimaAtu reads only one of them.
        /// </summary>
        public static void setUltimaAtu(DateTime atu)
        {
            using (SqlConnection conx = new SqlConnection(StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("INSERT INTO plugin_Bridge (UltimaAtu) VALUES (@UltimaAtu)", conx);
                    cmd.Parameters.AddWithValue("@UltimaAtu", atu);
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
        /// The UPDATE has no WHERE, so it changes every row. On an empty table it does nothing, so
        /// the first marker has to be written with setUltimaAtu.
        /// </summary>
        public static void upUltimaAtu(DateTime atu)
        {
            using (SqlConnection conx = new SqlConnection(StringDeConexao))
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("UPDATE plugin_Bridge SET UltimaAtu = @UltimaAtu", conx);
                    cmd.Parameters.AddWithValue("@UltimaAtu", atu);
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
        /// Creates one column per public instance property of T, named and typed after that
        /// property. It then adds one row per list item, with the values copied by reflection. An
        /// empty list gives the columns with no rows. Column order follows GetProperties, whose
        /// order is not guaranteed.
        /// </summary>
        public static DataTable ConverteListParaDataTable<T>(List<T> list)
        {
            DataTable table = new DataTable();

            foreach (PropertyInfo info in typeof(T).GetProperties())
            {
                table.Columns.Add(new DataColumn(info.Name, info.PropertyType));
            }

            foreach (T t in list)
            {
                DataRow row = table.NewRow();
                foreach (PropertyInfo info in typeof(T).GetProperties())
                {
                    row[info.Name] = info.GetValue(t, null);
                }

                table.Rows.Add(row);
            }

            return table;
        }


    }
}
