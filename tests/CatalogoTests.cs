using System;
using System.Linq;
using System.Transactions;
using System.Data.SqlClient;
using DAL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class CatalogoTests
    {
        public CatalogoTests() { Ambiente.Modo(0); }

        [Fact]
        public void ProdutoCadastroBuscaEAlteracoes()
        {
            Catalogo.Produto("C100", "Camiseta Lisa", 39.90m, 20m);
            Assert.True(Produtos.valid("C100"));
            var p = new Produto().getProduto("C100");
            Assert.Equal("Camiseta Lisa", p.Nome);
            Assert.Equal("N", p.Tipo);
            Assert.Equal(39.90m, p.Preco1);
            Assert.Equal("N", Produtos.getTipoProduto("C100"));
            Assert.Equal(39.90m, Produtos.getPreco("C100", "Preco1"));
            Assert.Contains(Produtos.listProdutoPorNome("Camis", "Lisa"), x => x.Codigo == "C100");
            Produtos.upProdutoPreco("C100", 45m);
            Produtos.upNCM("C100", "61099000", 2);
            p = new Produto().getProduto("C100");
            Assert.Equal(45m, p.Preco1);
            Assert.Equal("61099000", p.NFe_NCM);
            Assert.Equal(2, p.Classe_Imposto);
            p.Nome = "Camiseta Gola V";
            p.Data_Alteracao = DateTime.Now;
            Produtos.update(p);
            Assert.Equal("Camiseta Gola V", new Produto().getProduto("C100").Nome);
            Ambiente.Sql("UPDATE Produtos SET Fornecedor2 = NULL WHERE Codigo = 'C100'");
            Assert.ThrowsAny<FormatException>(() => new Produto().getProduto("C100"));
            Ambiente.Sql("UPDATE Produtos SET Fornecedor2 = 0 WHERE Codigo = 'C100'");
            Produtos.upQtporCaixa("C100", 12m, 6m);
            var cx = new Produtos().getProdutoCxQt("C100");
            Assert.Equal(12m, cx.pluginCx + cx.pluginCxQt - 6m);
            Produtos.del("C100");
            Assert.False(Produtos.valid("C100"));
        }

        [Fact]
        public void GeradoresDeCodigo()
        {
            Catalogo.Produto("9G-97", "Gerador A", 1m, 1m);
            Catalogo.Produto("9G-99", "Gerador B", 1m, 1m);
            var dal = new Produtos();
            Assert.Equal("90099", dal.getUltimoCodigo());
            var livre = decimal.Parse(dal.getUltimoCodigoCantinho());
            Assert.Equal(0, Ambiente.Sql("SELECT COUNT(*) FROM Produtos WHERE dbo.getSomenteInt(Codigo_Ordenacao) = " + livre));
            Ambiente.Sql("UPDATE Produtos SET Codigo_Fornecedor1 = '41' WHERE Codigo = '9G-97'");
            Assert.Equal("41", dal.getUltimoCodigoFornecedor());
            Ambiente.Sql("UPDATE Produtos SET Codigo_Fornecedor1 = 'F-41' WHERE Codigo = '9G-99'");
            Assert.ThrowsAny<SqlException>(() => dal.getUltimoCodigoFornecedor());
            Ambiente.Sql("UPDATE Produtos SET Codigo_Fornecedor1 = '' WHERE Codigo = '9G-99'");
        }

        [Fact]
        public void Classificadores()
        {
            Classes.insert(new Classe { Codigo = 201, Nome = "Calçados" });
            Classes.update(new Classe { Codigo = 201, Nome = "Calçado" });
            Assert.Contains(new Classes().getAll(), c => c.Codigo == 201 && c.Nome == "Calçado");
            Subclasses.insert(new Subclasse { Codigo = 202, Nome = "Tênis" });
            Assert.True(Subclasses.valid(202));
            Assert.Contains(new Subclasses().getAll(), c => c.Codigo == 202);
            Grupos.insert(new Grupo { Codigo = 203, Nome = "Esporte" });
            Assert.Equal("Esporte", Grupos.get(203).Nome);
            Assert.True(Grupos.getMaxCodigo() >= 203);
            Familias.insert(new Familia { Codigo = 204, Nome = "Verão" });
            Familias.update(new Familia { Codigo = 204, Nome = "Inverno" });
            Assert.Equal("Inverno", Familias.get(204).Nome);
            Assert.True(Familias.getMaxCodigo() >= 204);
            Tamanho.insert(new BLL.Tamanho { Codigo = 205, Nome = "GG" });
            Assert.True(Tamanho.valid(205));
            Ambiente.Sql("UPDATE Tamanhos SET Data_Alteracao = GETDATE() WHERE Codigo = 205");
            Assert.Contains(Tamanho.list(DateTime.Today, Dados.StringDeConexao), t => t.Nome == "GG");
            Ambiente.Sql("UPDATE Classes SET Data_Alteracao = GETDATE() WHERE Codigo = 201");
            Assert.Contains(Classes.list(DateTime.Today, Dados.StringDeConexao), t => t.Codigo == 201);
            DAL.Cor.insert(new BLL.Cor { Codigo = 95, Nome = "Azul" });
            Assert.True(DAL.Cor.valid(95));
            DAL.Cor.update(new BLL.Cor { Codigo = 95, Nome = "Azul Marinho" });
            Assert.Equal("Azul Marinho", DAL.Cor.get(95).Nome);
            Assert.Equal(0, DAL.Cor.get(94).Codigo);
            Ambiente.Sql("UPDATE Cores SET Data_Alteracao = GETDATE() WHERE Codigo = 95");
            Assert.Contains(DAL.Cor.list(DateTime.Today, Dados.StringDeConexao), c => c.Codigo == 95 && c.Nome == "Azul Marinho");
        }

        [Fact]
        public void GradeDeTamanhoECor()
        {
            Catalogo.Produto("GR1", "Tenis", 100m, 50m);
            new BLL.ProdutosGrade { Codigo = "GR1002003", Codigo_Original = "GR1", Tamanho = 2, Cor = 3, Codigo_Fornecedor1 = "F1", Codigo_Fornecedor2 = "" }.save();
            new BLL.ProdutosGrade { Codigo = "GR1002003", Codigo_Original = "GR1", Tamanho = 2, Cor = 3, Codigo_Fornecedor1 = "F9", Codigo_Fornecedor2 = "" }.save();
            var g = BLL.ProdutosGrade.list("GR1", Dados.StringDeConexao);
            Assert.Equal("F9", Assert.Single(g).Codigo_Fornecedor1);
            Tamanho.insert(new BLL.Tamanho { Codigo = 2, Nome = "M" });
            DAL.Cor.insert(new BLL.Cor { Codigo = 3, Nome = "Preto" });
            Ambiente.Sql("INSERT INTO Estoque_Atual (Filial, Produto, Tamanho, Cor, Estoque_Atual, Ultima_Data) VALUES (1, 'GR1', 2, 3, 7, GETDATE())");
            var e = Assert.Single(BLL.ProdutosGrade.listProdutosGradeEstoque(1, "GR1"));
            Assert.Equal("GR1002003", e.Codigo);
            Assert.Equal(7m, e.Estoque_Atual);
        }

        [Fact]
        public void EstoqueSaldoEMovimento()
        {
            Catalogo.Produto("E1", "Meia", 10m, 4m);
            var est = new Estoque();
            Assert.Equal(0m, est.getEstoqueAtual(1, "E1"));
            Assert.False(Estoque.valEstoque_Atual(1, "E1"));
            Assert.StartsWith("Dados Salvos", Estoque.setEstoque(1, "E1", 1, 1, 5m, DateTime.Today, true, 1, 1));
            Assert.True(Estoque.valEstoque_Atual(1, "E1"));
            Assert.StartsWith("Dados Salvos", est.upEstoque(1, "E1", 8m, DateTime.Today));
            Assert.Equal(8m, est.getEstoqueAtual(1, "E1"));
            est.setMovProduto(1, DateTime.Today, "10:00", "E1", 1, 1, 5m, "ENT", "Ajuste", true, 3m, 12m, 0m, 0m, 8m, DateTime.Now, "10:00", 0, 1, 1);
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Mov_Produtos WHERE Produto = 'E1' AND Tipo_Movimento = 'ENT'"));
            Assert.Contains(Estoque.listEstoqueByProduto("E1", Dados.StringDeConexao), x => x.Estoque_Atual == 8m);
            Assert.Contains(Estoque.listAllEstoqueFilial(1, Dados.StringDeConexao), x => x.Codigo == "E1");
        }

        [Fact]
        public void FilaDeEtiquetas()
        {
            var t = new CommittableTransaction();
            using (var c = new SqlConnection(Dados.StringDeConexao))
            {
                c.Open();
                new EtiquetasImprimir().setEtiquetas(1, 2, "ETQ-1", 3m, 4, c, t);
                t.Commit();
            }
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Etiquetas_Imprimir WHERE Produto = 'ETQ-1'"));
        }

        [Fact]
        public void HistoricoDeSerie()
        {
            var series = new ProdutosSeries();
            var t = new CommittableTransaction();
            using (var c = new SqlConnection(Dados.StringDeConexao))
            {
                c.Open();
                Assert.Equal(0, series.getUltimaOrdem("S1", "SN-0", c));
                series.setSerieMov(1, "S1", "SN-1", 1, "Entrada", true, DateTime.Today, c, t);
                series.setSerieMov(2, "S1", "SN-1", series.getUltimaOrdem("S1", "SN-1", c) + 1, "Transf", false, DateTime.Today, c, t);
                t.Commit();
            }
            Assert.Equal(2, series.getUltimaOrdem("S1", "SN-1"));
            Assert.Equal(0, series.getUltimaOrdem("S1", "SN-0"));
            var u = Assert.Single(series.getUltimaSerie("S1", "SN-1"));
            Assert.Equal(2, u.Filial.Codigo);
            Assert.False(u.Disponivel);
        }

        [Fact]
        public void PedidoDeCompra()
        {
            Catalogo.Produto("P1", "Bermuda", 60m, 30m);
            Catalogo.Produto("P2", "Boné", 25m, 10m);
            Ambiente.Sql("INSERT INTO Cli_For (Codigo, Tipo, Nome, Estado) VALUES (900, 'F', 'Fornecedor Sul', 'RS')");
            new Entradas().setEntrada(5001, DateTime.Today, "09:00", 1, 900);
            var linhas = new EntradaProdutos();
            linhas.setEntrada(5001, 1, "P1", 3, 30m, 90m);
            linhas.setEntrada(5001, 2, "P2", 2, 10m, 20m);
            EntradaProdutos.upEntradaProdutos(5001, "P2", 4, 10m, 40m);
            Assert.Equal(130m, EntradaProdutos.getTotalProdutos(1, 5001));
            Entradas.upEntradaTotal(1, 5001, 130m);
            Entradas.upNumPedido(1, 5001, "PED-77");
            Assert.Equal(4m, EntradaProdutos.getEntradaProduto(1, 5001, "P2").Qtde);
            Assert.Equal(2, EntradaProdutos.listProdutosEntrada(5001, 1).Count);
            EntradaProdutos.delEntradaProdutos(5001, "P1");
            Assert.Equal(2, EntradaProdutos.getUltimaLinha(1, 5001));
            var e = new Entradas().getEntradas(1, 5001);
            Assert.Equal(900, e.Fornecedor);
            Assert.Equal("PED", e.Tipo_Operacao);
            Assert.Equal(130m, Convert.ToDecimal(Ambiente.Sql("SELECT Total FROM Entradas WHERE Sequencia = 5001")));
            Assert.Single(EntradaProdutos.listUltimaCompra("P2", "PED", "5"));
        }

        [Fact]
        public void AnaliseDeEstoqueESugestaoDeCompra()
        {
            Catalogo.Produto("A1", "Analise", 10m, 4m, "N", 31);
            Ambiente.Sql("INSERT INTO Estoque_Atual (Filial, Produto, Estoque_Atual, Ultima_Data) VALUES (1, 'A1', 2, GETDATE())");
            Ambiente.Sql("INSERT INTO Estoque_Atual (Filial, Produto, Estoque_Atual, Ultima_Data) VALUES (2, 'A1', 1, GETDATE())");
            var ini = new DateTime(2026, 6, 1);
            foreach (var (data, qt) in new[] { (ini.AddDays(3), 6m), (ini.AddMonths(-1).AddDays(2), 4m), (ini.AddMonths(-2), 2m), (ini.AddMonths(-3), 50m) })
                Ambiente.Sql("INSERT INTO Mov_Produtos (Filial, Data, Produto, Tipo_Movimento, Saida) VALUES (1, '" + data.ToString("yyyy-MM-dd") + "', 'A1', 'VND', " + qt + ")");
            var r = Assert.Single(BLL.Rel_Analise_Estoque.list(ini, new Classe { Codigo = 31 }, new Subclasse(), new Grupo(), new Familia(), 0));
            Assert.Equal(3m, r.Estoque_Total);
            Assert.Equal(4m, r.Vendas_Media);
            Assert.Equal(9m, r.Sugestao_Compra);
            Assert.Equal(36m, r.Total_Custo);
            Assert.Equal(1m, r.Sugestao_Compra1);
        }
    
        [Fact]
        public void BuscasPorFornecedorFabricanteEFiltros()
        {
            Catalogo.Produto("B1", "Bolsa Couro", 120m, 60m, "N", 41);
            Catalogo.Produto("B2", "Bolsa Lona", 80m, 30m, "N", 41);
            Ambiente.Sql("UPDATE Produtos SET Fornecedor1 = 4100, Codigo_Fornecedor1 = '777', plugin_cod1 = 'FAB-B1' WHERE Codigo = 'B1'");
            Ambiente.Sql("UPDATE Produtos SET Fornecedor1 = 4100, Codigo_Fornecedor1 = '777' WHERE Codigo = 'B2'");
            Ambiente.Sql("INSERT INTO Estoque_Atual (Filial, Produto, Tamanho, Cor, Estoque_Atual, Estoque_Minimo, Estoque_Ideal, Ultima_Data) VALUES (1, 'B1', 0, 0, 1, 3, 5, GETDATE()), (1, 'B2', 0, 0, 9, 3, 5, GETDATE())");
            var dal = new Produtos();
            Assert.Equal(2, dal.listProdutosPorFornecedor(4100, true).Count);
            Assert.Equal("B1", Assert.Single(dal.listProdutosPorFornecedor(4100, false)).Codigo);
            Assert.Equal("B1", Assert.Single(dal.listProdutoPorFabricante("FAB-B1")).Codigo);
            Assert.Equal(2, dal.listProdutosPorFiltros("(Produtos.Classe = 41)").Count);
            Assert.Equal(2, dal.listProdutosClassificador("(Produtos.Classe = 41)").Count);
            Assert.Contains(dal.listProduto("Bolsa", true), p => p.Codigo == "B2");
            Assert.Contains(dal.listProdCodFornDuplicados(), p => p.Codigo == "B1");
            Catalogo.Produto("1050", "Bolsa Numerada", 10m, 5m, "N", 41);
            Assert.Equal(1050, Produtos.getMaxCodigo());
            Assert.Contains(Estoque.listProdEstoqueByDate(DateTime.Today, 9, Dados.StringDeConexao), p => p.Codigo == "B2");
            Assert.Contains(Estoque.listAllProdEstoque(), p => p.Codigo == "B2");
        }

        [Fact]
        public void HistoricoDeComprasVendasEDevolucoes()
        {
            Catalogo.Produto("H1", "Relogio", 300m, 150m);
            Ambiente.Sql("INSERT INTO Cli_For (Codigo, Tipo, Nome, Estado, Comissao) VALUES (4200, 'F', 'Relojoaria', 'SP', 0), (4201, 'C', 'Cliente H', 'RJ', 0)");
            Ambiente.Sql("INSERT INTO Entradas (Filial, Sequencia, Data, Tipo_Operacao, Fornecedor, Troca_Da_Saida) VALUES (1, 5101, '2026-03-01', 'DEV', 4201, 0)");
            Ambiente.Sql("INSERT INTO Saidas (Filial, Sequencia, Data, Cliente, Tipo_Operacao) VALUES (1, 5102, '2026-03-02', 4201, 'VND')");
            Ambiente.Sql("INSERT INTO Saidas_Produtos (Filial, Sequencia, Linha, Codigo, Qtde, Preco_Unit) VALUES (1, 5102, 1, 'H1', 2, 300)");
            Ambiente.Sql("INSERT INTO Mov_Produtos (Filial, Data, Produto, Tipo_Movimento, Entrada, Saida) VALUES (1, '2026-03-02', 'H1', 'VND', 0, 2), (1, '2026-03-05', 'H1', 'VND', 0, 1)");
            Assert.Contains(Entradas.listDevolucoes(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)), e => e.Sequencia == 5101);
            var saida = Assert.Single(EntradaProdutos.listUltimaSaida("H1", "VND", "3"));
            Assert.Equal(2m, saida.Qtde);
            Assert.Equal(3m, EntradaProdutos.getTotalMov("H1", new DateTime(2026, 3, 1), new DateTime(2026, 3, 31), 1, "VND"));
        }
    }
}
