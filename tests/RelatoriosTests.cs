using System;
using System.Globalization;
using System.Linq;
using BLL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class RelatoriosTests
    {
        public RelatoriosTests() { Ambiente.Modo(0); Vendas.Fiscal(); }

        static void Mov(int seq, string data, string produto, string tipo, decimal qtde, decimal valor, long cliFor = 5001, short vendedor = 12,
                        long comissionado = 0, decimal percComissao = 0, decimal custo = 0, short filial = 1)
        {
            var c = CultureInfo.InvariantCulture;
            bool saida = tipo == "VND";
            Ambiente.Sql("INSERT INTO Mov_Produtos (Filial, Data, Produto, Tipo_Movimento, Sequencia, Saida, Valor_Saida, Entrada, Valor_Entrada, Cli_For, Vendedor1, Comissionado, Comissionado_Perc, Custo) VALUES (" +
                filial + ", '" + data + "', '" + produto + "', '" + tipo + "', " + seq + ", " + (saida ? qtde : 0).ToString(c) + ", " + (saida ? valor : 0).ToString(c) + ", " +
                (saida ? 0 : qtde).ToString(c) + ", " + (saida ? 0 : valor).ToString(c) + ", " + cliFor + ", " + vendedor + ", " + comissionado + ", " + percComissao.ToString(c) + ", " + custo.ToString(c) + ")");
        }

        [Fact]
        public void FechamentoDoComissionado()
        {
            Ambiente.Sql("INSERT INTO Cli_For (Codigo, Tipo, Nome, Comissao, Inativo) VALUES (303, 'A', 'Agente Lia', 5, 0)");
            Mov(6401, "2026-08-03", "NF1", "VND", 2, 100, comissionado: 303, percComissao: 5);
            Mov(6402, "2026-08-04", "NF2", "VND", 1, 40, comissionado: 303, percComissao: 10);
            Ambiente.Sql("INSERT INTO Saidas (Filial, Sequencia, Data, Cliente, Comissionado, Tipo_Operacao) VALUES (1, 6401, '2026-08-03', 5001, 303, 'VND')");
            Ambiente.Sql("INSERT INTO Entradas (Filial, Sequencia, Data, Tipo_Operacao, Pedido, Troca_Da_Saida) VALUES (1, 9401, '2026-08-05', 'DEV', '6401', 0)");
            Mov(9401, "2026-08-05", "NF1", "DEV", 1, 50);
            var vendas = Rel_Fechamento_Comissionado.listVendas(new DateTime(2026, 8, 1), new DateTime(2026, 8, 31), 303);
            Assert.Equal(2, vendas.Count);
            Assert.Equal(9m, vendas.Sum(v => v.Comissao));
            var devolucoes = Rel_Fechamento_Comissionado.listDevolucoes(new DateTime(2026, 8, 1), new DateTime(2026, 8, 31), 303);
            var dev = Assert.Single(devolucoes);
            Assert.Equal(50m, dev.Valor);
            Assert.Equal(2.5m, dev.Comissao);
        }

        [Fact]
        public void FaixasDeComissaoESobreposicao()
        {
            Catalogo.Produto("FX1", "Tenis Corrida", 100m, 50m);
            var faixa = new ProdutoFaixaComissao { Produto = new Produto { Codigo = "FX1" }, Preco_Minimo = 50, Preco_Maximo = 99.99m, Comissao = 2, DataIN = new DateTime(2026, 1, 1), DataFN = new DateTime(2026, 12, 31) };
            ProdutoFaixaComissao.set(faixa);
            ProdutoFaixaComissao.set(new ProdutoFaixaComissao { Produto = new Produto { Codigo = "FX1" }, Preco_Minimo = 100, Preco_Maximo = 200, Comissao = 5, DataIN = new DateTime(2026, 1, 1), DataFN = new DateTime(2026, 12, 31) });
            var e = Assert.ThrowsAny<Exception>(() => ProdutoFaixaComissao.set(new ProdutoFaixaComissao { Produto = new Produto { Codigo = "FX1" }, Preco_Minimo = 150, Preco_Maximo = 300, Comissao = 7, DataIN = new DateTime(2026, 1, 1), DataFN = new DateTime(2026, 12, 31) }));
            Assert.Contains("Faixa", e.Message);
            // faixas que contêm uma faixa existente, no preço ou nas datas
            Assert.ThrowsAny<Exception>(() => ProdutoFaixaComissao.set(new ProdutoFaixaComissao { Produto = new Produto { Codigo = "FX1" }, Preco_Minimo = 10, Preco_Maximo = 500, Comissao = 1, DataIN = new DateTime(2026, 1, 1), DataFN = new DateTime(2026, 12, 31) }));
            Assert.ThrowsAny<Exception>(() => ProdutoFaixaComissao.set(new ProdutoFaixaComissao { Produto = new Produto { Codigo = "FX1" }, Preco_Minimo = 60, Preco_Maximo = 70, Comissao = 1, DataIN = new DateTime(2025, 1, 1), DataFN = new DateTime(2027, 12, 31) }));
            Assert.Equal(2, ProdutoFaixaComissao.list("FX1").Count);

            // venda de 2 pares a 100,00 (faixa de 5%) e devolução de 1 par a 100,00 com outro produto a 80,00 (faixa de 2%)
            Mov(6501, "2026-09-10", "FX1", "VND", 2, 200, vendedor: 13);
            Mov(6502, "2026-09-11", "FX1", "DEV", 1, 100, vendedor: 13);
            Mov(6502, "2026-09-11", "FX1", "DEV", 1, 80, vendedor: 13);
            var lista = Relatorio_Comissao.list(new DateTime(2026, 9, 1), new DateTime(2026, 9, 30), 1, 13);
            Assert.Equal(10m, lista.Single(x => x.Sequencia == 6501).Comissao);
            Assert.Equal(-6.6m, lista.Single(x => x.Sequencia == 6502).Comissao);

            var atual = ProdutoFaixaComissao.list("FX1").First(f => f.Comissao == 2);
            atual.DataFN = new DateTime(2026, 6, 30);
            ProdutoFaixaComissao.upDataFN(atual);
            Assert.Equal(new DateTime(2026, 6, 30), ProdutoFaixaComissao.list("FX1").First(f => f.Comissao == 2).DataFN);
            ProdutoFaixaComissao.del(atual.ID);
            Assert.Single(ProdutoFaixaComissao.list("FX1"));
        }

        [Fact]
        public void LucratividadeAcumuladaPorFornecedorEPorClasse()
        {
            Ambiente.Sql("INSERT INTO Cli_For (Codigo, Tipo, Nome, Comissao) VALUES (7701, 'F', 'Fornecedor A', 0), (7702, 'F', 'Fornecedor B', 0), (7703, 'F', 'Fornecedor C', 0)");
            Ambiente.Sql("INSERT INTO Pesquisa_1 (Codigo, Nome) VALUES (1, 'Linha Verão'), (2, 'Linha Inverno')");
            Catalogo.Produto("LA1", "Produto A", 10m, 6m);
            Catalogo.Produto("LB1", "Produto B", 10m, 4m);
            Ambiente.Sql("UPDATE Produtos SET Fornecedor1 = 7701, Pesquisa_1 = 1 WHERE Codigo = 'LA1'");
            Ambiente.Sql("UPDATE Produtos SET Fornecedor1 = 7702, Pesquisa_1 = 2 WHERE Codigo = 'LB1'");
            Catalogo.Produto("LC1", "Queijo a granel", 10m, 4m);
            Ambiente.Sql("UPDATE Produtos SET Fornecedor1 = 7703, Pesquisa_1 = 1 WHERE Codigo = 'LC1'");
            Mov(6601, "2026-10-01", "LA1", "VND", 10, 100, custo: 6, filial: 3);
            Mov(6602, "2026-10-02", "LA1", "DEV", 2, 20, custo: 6, filial: 3);
            Mov(6603, "2026-10-02", "LB1", "VND", 5, 50, custo: 4, filial: 3);
            Mov(6604, "2026-10-03", "LC1", "VND", 0.25m, 2.5m, custo: 1, filial: 3);
            var porFornecedor = RelLucratividadeAcumulada.listLucratividadeAcumulada(3, new DateTime(2026, 10, 1), new DateTime(2026, 10, 31), "F");
            var a = porFornecedor.Single(x => x.CodigoGrupo == 7701);
            Assert.Equal(80m, a.Vendas);
            Assert.Equal(48m, a.Custo);
            Assert.Equal(32m, a.RentMes);
            Assert.Equal(40m, a.Margem);
            Assert.Equal(7701, porFornecedor[0].CodigoGrupo);
            Assert.Equal(0, porFornecedor.Single(x => x.CodigoGrupo == 7703).Qtde);
            Assert.Equal(100m, porFornecedor.Last().PercRentAcum);
            var porClasse = RelLucratividadeAcumulada.listLucratividadeAcumulada(3, new DateTime(2026, 10, 1), new DateTime(2026, 10, 31), "C");
            Assert.Equal(30m, porClasse.Single(x => x.CodigoGrupo == 2).RentMes);
        }

        [Fact]
        public void ResumoDoVendedorNoMesENoDia()
        {
            Ambiente.Sql("DELETE FROM Funcionarios WHERE Codigo IN (21, 22)");
            Ambiente.Sql("INSERT INTO Funcionarios (Codigo, Nome, Apelido) VALUES (21, 'Bia', 'Bia'), (22, 'Caio', 'Caio')");
            string hoje = DateTime.Today.ToString("yyyy-MM-dd");
            Mov(6701, hoje, "NF1", "VND", 1, 70, vendedor: 21);
            Mov(6702, hoje, "NF1", "VND", 1, 90, vendedor: 22);
            Mov(6703, DateTime.Today.AddDays(1 - DateTime.Today.Day).ToString("yyyy-MM-dd"), "NF1", "VND", 1, 50, vendedor: 21);
            var mes = ResumoVendedor.listResumoVendedor();
            Assert.Equal(120m, mes.Single(x => x.CodigoVendedor == 21).TotalVendas);
            var dia = ResumoVendedor.listResumoVendedorDia();
            Assert.True(dia.FindIndex(x => x.CodigoVendedor == 22) < dia.FindIndex(x => x.CodigoVendedor == 21));
        }

        [Fact]
        public void ProdutosEnviadosParaAssistencia()
        {
            Catalogo.Produto("AS1", "Liquidificador", 150m, 80m);
            Ambiente.Sql("UPDATE Produtos SET Grupo = 7 WHERE Codigo = 'AS1'");
            Ambiente.Sql("INSERT INTO Ordem_Servico (Sequencia, Filial, Data, Codigo_Produto, Fechada, Tipo, Problema1, Problema2, Problema3, Valor_Total) VALUES (88, 1, '2026-11-03', 'AS1', 1, 'Manut Dalritix', 'Não liga', ' ', ' ', 35)");
            var produtos = Rel_Prod_Assistencia.listProdAssistencia(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), 7, "");
            Assert.Contains(produtos, p => p.CodProduto == "AS1");
            var os = Assert.Single(Rel_Prod_Assistencia.listOSProd(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), "AS1"));
            Assert.Equal(88, os.NumOS);
            Assert.Equal(35m, os.Valor);
        }
    }
}
