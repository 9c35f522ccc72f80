using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DAL;

/// <summary>
/// Cadastra dois produtos na filial 1, transfere-os para a filial 2 e mostra o estoque das duas
/// filiais antes e depois. Roda na pasta de trabalho com config.txt e C:\Shop8\ArqID.txt.
/// </summary>
class Exemplo
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = new System.Text.UTF8Encoding(false);
        PrepararBanco(args.Length > 0 ? args[0] : "db/schema.sql");
        LoginUsuario.getInstance.Usuario = "1";

        foreach (var (codigo, nome, qtde) in new[] { ("CAM-01", "Camiseta branca", 10m), ("BON-02", "Boné azul", 4m) })
        {
            var p = new Produto { Codigo = codigo, Codigo_Ordenacao = codigo, Tipo = "N", Nome = nome, Nome_Nota = nome, Unidade_Venda = "UN",
                Classe_Imposto = 1, Preco1 = 49.90m, Custo1 = 20m, Codigo_Fornecedor1 = "", Codigo_Fornecedor2 = "", NFe_NCM = "61091000",
                Data_Alteracao = DateTime.Now, Data_Alteracao_Preco = DateTime.Now, Data_Cadastro = DateTime.Now };
            p.Classe.Codigo = p.Subclasse.Codigo = p.Grupo.Codigo = p.Familia.Codigo = 1;
            Produtos.insert(p);
            Estoque.setEstoque(1, codigo, 1, 1, qtde, DateTime.Today, true, 1, 1);
        }

        Mostrar("Antes");
        var t = new TransferenciaMaster { Filial_Origem = Filial.get(1), Filial_Destino = Filial.get(2), Data_Inicio = DateTime.Today };
        t.save();
        new TransferenciaProduto(1, t.TransferenciaID) { Produto = new Produto().getProduto("CAM-01"), Qtde = 3m }.save();
        new TransferenciaProduto(1, t.TransferenciaID) { Produto = new Produto().getProduto("BON-02"), Qtde = 4m }.save();
        var status = new ToolStripStatusLabel();
        t.efetivar(status, new ProgressBar());
        Console.WriteLine("Transferência " + t.TransferenciaID + " (" + t.Descricao + "): " + status.Text + "; efetivada: " + t.validTransfEfetivada);
        Mostrar("Depois");
    }

    static void Mostrar(string quando)
    {
        var estoque = new Estoque();
        Console.WriteLine(quando + ":");
        foreach (var codigo in new[] { "CAM-01", "BON-02" })
            Console.WriteLine("  {0,-7} filial 1: {1,5:0.##}   filial 2: {2,5:0.##}", codigo, estoque.getEstoqueAtual(1, codigo), estoque.getEstoqueAtual(2, codigo));
    }

    /// <summary>Cria o banco S8_Real a partir de db/schema.sql, como a instalação do programa principal.</summary>
    static void PrepararBanco(string schema)
    {
        var b = new SqlConnectionStringBuilder(Dados.StringDeConexao);
        var banco = b.InitialCatalog;
        b.InitialCatalog = "master";
        using (var c = new SqlConnection(b.ConnectionString))
        {
            c.Open();
            new SqlCommand("DROP DATABASE IF EXISTS " + banco, c).ExecuteNonQuery();
            new SqlCommand("CREATE DATABASE " + banco, c).ExecuteNonQuery();
        }
        using (var c = new SqlConnection(Dados.StringDeConexao))
        {
            c.Open();
            foreach (var lote in Regex.Split(File.ReadAllText(schema), @"^\s*GO\s*$", RegexOptions.Multiline))
                if (lote.Trim().Length > 0) new SqlCommand(lote, c).ExecuteNonQuery();
            new SqlCommand("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ) VALUES (1, 'Matriz', '11111111000191'), (2, 'Centro', '11111111000272')", c).ExecuteNonQuery();
            new SqlCommand("INSERT INTO Classes (Codigo, Nome) VALUES (1, 'Geral'); INSERT INTO Subclasses (Codigo, Nome) VALUES (1, 'Geral')", c).ExecuteNonQuery();
        }
    }
}
