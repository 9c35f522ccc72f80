using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Testes
{
    /// <summary>
    /// Pasta de trabalho dos testes (ArqID.txt, C:/Shop8/ArqID.txt, C:/Shop8/ArqIDDravezo.txt e
    /// config.txt, que o MONO_IOMAP resolve) e os catálogos S8_Real e ETrade recriados de
    /// db/schema.sql nos stand-ins de SQL Server iniciados por stubs/iniciar.sh.
    /// </summary>
    public class Ambiente
    {
        public static readonly string Porta = Environment.GetEnvironmentVariable("SQLSTUB_PORTA") ?? "14330";
        public static readonly string Porta2 = Environment.GetEnvironmentVariable("SQLSTUB_PORTA2") ?? "14331";
        public static string Pasta;

        public Ambiente()
        {
            Janelas.Iniciar();
            Pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trabalho");
            Directory.CreateDirectory(Path.Combine(Pasta, "C:", "Shop8"));
            Environment.CurrentDirectory = Pasta;
            string arq = "127.0.0.1," + Porta + "\nsa\nsenha\n";
            File.WriteAllText(Path.Combine(Pasta, "ArqID.txt"), arq);
            File.WriteAllText(Path.Combine(Pasta, "C:", "Shop8", "ArqID.txt"), arq);
            File.WriteAllText(Path.Combine(Pasta, "C:", "Shop8", "ArqIDDravezo.txt"), "127.0.0.1," + Porta2 + "\nsa\nsenha\n");
            Modo(0);
            var schema = File.ReadAllText(Raiz("db/schema.sql"));
            Criar(Porta, "S8_Real", schema);
            Criar(Porta, "ETrade", schema);
            Criar(Porta2, "S8_Real", schema);
            Criar(Porta, "NorneVo", "");
            SqlConnection.ClearAllPools();
            Modo(1);
            Erros.AddRange(Janelas.Textos(Scripts));
            Modo(0);
            Erros.AddRange(Janelas.Textos(Scripts));
            // o segundo servidor recebe as mesmas colunas do plugin
            var shop = Path.Combine(Pasta, "C:", "Shop8", "ArqID.txt");
            File.WriteAllText(shop, "127.0.0.1," + Porta2 + "\nsa\nsenha\n");
            Erros.AddRange(Janelas.Textos(Scripts));
            File.WriteAllText(shop, arq);
            SqlConnection.ClearAllPools();
        }

        /// <summary>The texts the set-up's DAL.Scripts calls showed.</summary>
        public static readonly System.Collections.Generic.List<string> Erros = new System.Collections.Generic.List<string>();

        /// <summary>The add-on's own tables, columns and function, made as the add-on makes them.</summary>
        static void Scripts()
        {
            DAL.Scripts.setFuncaoSQLUltimoCodigo();
            DAL.Scripts.createMedicao();
            DAL.Scripts.createMedicao_Itens();
            DAL.Scripts.createMedicoesExtraFields();
            DAL.Scripts.createMedicoesItensExtraFields();
            DAL.Scripts.createBridgeTable();
            DAL.Scripts.upProdCxQt();
            DAL.Scripts.upProdCodFabricantes();
            DAL.Scripts.upProdDataBalanco();
            DAL.Scripts.setCampoTranspSaidas();
            DAL.Scripts.setCampoSaidasProd();
            DAL.Scripts.setCampoBolImportadaSaidas();
            DAL.Scripts.setCampoObseTotais();
        }

        public static void Modo(int integracao)
        {
            File.WriteAllText(Path.Combine(Pasta, "config.txt"), integracao + "\n");
        }

        public static string Raiz(string relativo)
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, relativo))) d = d.Parent;
            return Path.Combine(d.FullName, relativo);
        }

        static void Criar(string porta, string banco, string schema)
        {
            using (var c = new SqlConnection("Data Source=127.0.0.1," + porta + ";Initial Catalog=master;User ID=sa;Password=senha"))
            {
                c.Open();
                new SqlCommand("DROP DATABASE IF EXISTS " + banco, c).ExecuteNonQuery();
                new SqlCommand("CREATE DATABASE " + banco, c).ExecuteNonQuery();
            }
            using (var c = new SqlConnection("Data Source=127.0.0.1," + porta + ";Initial Catalog=" + banco + ";User ID=sa;Password=senha"))
            {
                c.Open();
                foreach (var lote in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline))
                    if (lote.Trim().Length > 0) new SqlCommand(lote, c).ExecuteNonQuery();
            }
        }

        /// <summary>Runs SQL on the current mode's database, as the host program would.</summary>
        public static object Sql(string sql)
        {
            using (var c = new SqlConnection(DAL.Dados.StringDeConexao))
            {
                c.Open();
                return new SqlCommand(sql, c).ExecuteScalar();
            }
        }
    }

    [CollectionDefinition("banco")]
    public class Banco : ICollectionFixture<Ambiente> { }
}
