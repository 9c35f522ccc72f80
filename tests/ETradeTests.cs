using System;
using System.IO;
using System.Linq;
using BLL;
using DAL;
using Xunit;

namespace Testes
{
    /// <summary>Integração 1: a venda dos arquivos do ADV vai para o banco do ETrade.</summary>
    [Collection("banco")]
    public class ETradeTests : IDisposable
    {
        readonly string cabecalho, itens;

        public ETradeTests()
        {
            Ambiente.Modo(1);
            cabecalho = Path.Combine(Ambiente.Pasta, "saidas.txt");
            itens = Path.Combine(Ambiente.Pasta, "saidas_p.txt");
            foreach (var (funcao, valor) in new[] { ("CamTxtSaidas", cabecalho), ("CamTxtSaidas_P", itens) })
                if (ConfiguracoesDAL.validIntegracao(funcao)) ConfiguracoesDAL.insertIntegracao(valor, funcao);
            if (Convert.ToInt32(Ambiente.Sql("SELECT COUNT(*) FROM Parametros_Filial WHERE Codigo = 1")) == 0)
            {
                Ambiente.Sql("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ, UF, Cidade) VALUES (1, 'Loja ETrade', '33333333000100', 'RJ', 'Niterói')");
                Ambiente.Sql("INSERT INTO Operacoes_Saida (Codigo, Nome, Nome_Nota, Tipo) VALUES (500, 'Venda', 'Venda de mercadoria', 'VND'), (510, 'Devolução', 'Devolução a fornecedor', 'DVF')");
                Ambiente.Sql("INSERT INTO Classes_Imposto_Operacao (Classe_Imposto, Operacao, CFOP, CST_ICMS, CST_ICMS_Simples, CST_PIS, Percentual_ICMS, Perc_Pis, Perc_Cofins) VALUES (1, 500, 5102, '00', '102', '99', 18, 1.65, 7.6)");
                Ambiente.Sql("INSERT INTO Classes_Imposto (Codigo, Nome) VALUES (1, 'Tributado'), (2, 'Substituição')");
                Ambiente.Sql("INSERT INTO Unidades_Medida (Sigla, Nome) VALUES ('UN', 'Unidade'), ('KG', 'Quilo')");
                Ambiente.Sql("INSERT INTO Administradoras_Cartao (Codigo, Nome, Pix) VALUES (1, 'Pix Banco', 1)");
                Ambiente.Sql("INSERT INTO Bancos (Codigo, Nome) VALUES (1, 'Banco do Brasil')");
                Ambiente.Sql("INSERT INTO Caixas (Filial, Codigo, Nome) VALUES (1, 1, 'Caixa 1')");
                Ambiente.Sql("INSERT INTO Cidades (Cidade, Estado, Ordem, Cod_UF, Cod_Cidade) VALUES ('Niterói', 'RJ', 1, 33, 3303302)");
            }
            Entity.Login.get.Filial = Filial.get(1);
            Entity.Login.get.User = 7;
        }

        public void Dispose() { Ambiente.Modo(0); }

        // Venda 900: 2 x 10,00 do A (desconto 1,00) e 1,5 kg x 20,00 do B; paga 20,00 em dinheiro e 20,00 em Pix.
        void Arquivos(int seq, string total = "49,00", string ncmB = "22021000", string dinheiro = "20,00", string pix = "20,00", string operacao = "500")
        {
            string cab = "44444444000155|" + seq + "|14/12/2026|50,00|1,00|" + total + "|" + dinheiro + "|" + pix + "|0|0|65|" + operacao + "|Mercado Bom Preço|J|44.444.444/0001-55|Rua A|10|Sala 1|Centro|Niterói|RJ|24000-000|ISENTO|2133330000";
            File.WriteAllLines(cabecalho, new[] { "* cabeçalhos", cab });
            File.WriteAllLines(itens, new[]
            {
                seq + "|1|A-1|2|10,00|20,00|1,00|19,00|Arroz 5kg|UND|10063021|00|A1FAB|7891234567895",
                seq + "|2|B-2|1,5|20,00|30,00|0,00|30,00|Queijo|KG|" + ncmB + "|60|B2FAB",
            });
        }

        [Fact]
        public void ImportarVendaDoAdv()
        {
            Arquivos(900);
            var lista = NFe_ADV.listTxt(0, 0);
            var cab = Assert.Single(lista);
            Assert.Equal(900, cab.Sequencia);
            Assert.Equal(49m, cab.Total_Final);
            Assert.Equal("Mercado Bom Preço", cab.Cli_For.Nome);

            var m = NFe_ADV.getVendaTxt(900, 1, 1);
            Assert.True(m.Efetivado);
            var gravado = MovimentoBLL.get(1, 900);
            Assert.Equal(2, gravado.Produtos.Count);
            Assert.Equal("UN", gravado.Produtos[0].Produto.Unidade);
            Assert.Equal(2, gravado.Produtos[1].Produto.ClasseImposto.Codigo);
            Assert.Equal(new[] { "D", "T", "O" }, gravado.Financeiro.Select(f => f.Tipo).ToArray());
            Assert.Equal(9m, gravado.Financeiro.Last().Valor);
            Assert.Equal(9m, gravado.Recebido_Outro);
            Assert.Equal("2", Cli_ForBLL.get(44444444000155).Tipo_IE);
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Movimento WHERE Sequencia = 900 AND Efetivado = 1 AND EfetivadoFinanceiro = 1"));

            // nota fiscal do movimento, e a fornecedora no modo ETrade
            var nota = NFe_Saida.getNFe(1, 900, 1, 65);
            Assert.Equal(49m, nota.Total_Final);
            Assert.Equal("Mercado Bom Preço", nota.Fornecedor.Nome);
            Assert.Equal(3, nota.Recebimentos.Count);
            Assert.Equal(2, nota.Produtos.Count);
            Assert.Equal(new[] { 20m, 30m }, nota.Produtos.Select(p => p.Valor_Total).ToArray());
            Assert.Equal(1m, nota.Produtos[0].Desconto);
            Assert.Equal("Arroz 5kg", nota.Produtos[0].Produto__Nome);
            Assert.Equal(3.6m, nota.Produtos[0].Valor_ICMS);
            Assert.Equal(33, NFe_Cidades.get("RJ", "Niterói").Cod_UF);
            Assert.Single(NFe_Saida.listSaidasEtradeNFCe(DateTime.Today, DateTime.Today, 1, 0, 1));
            Assert.Empty(NFe_Saida.listSaidasEtradeNFe(DateTime.Today, DateTime.Today, 1, 0, 1, 0));
        }

        [Fact]
        public void DevolucaoDoAdvSaiComFinalidadeDeDevolucao()
        {
            Arquivos(904, operacao: "510");
            NFe_ADV.getVendaTxt(904, 1, 1);
            Assert.Equal(4, NFe_Saida.getNFe(1, 904, 1, 55).Finalidade_NFe);
        }

        [Fact]
        public void ArquivoComVendasDeOutraFilial()
        {
            Arquivos(905);
            if (Convert.ToInt32(Ambiente.Sql("SELECT COUNT(*) FROM Parametros_Filial WHERE Codigo = 2")) == 0)
                Ambiente.Sql("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ, UF, Cidade) VALUES (2, 'Loja 2', '33333333000281', 'RJ', 'Niterói')");
            // coluna 49: filial 2, filial 1 e vazia; os itens da 906 vêm antes dos da 905, com as mesmas linhas
            var cab = File.ReadAllLines(cabecalho)[1] + new string('|', 26);
            File.WriteAllLines(cabecalho, new[] { cab + "2", cab.Replace("|905|", "|906|") + "1", cab.Replace("|905|", "|907|") });
            var linhas = File.ReadAllLines(itens);
            File.WriteAllLines(itens, linhas.Select(l => l.Replace("905|", "906|")).Concat(linhas).Concat(linhas.Select(l => l.Replace("905|", "907|"))));
            Assert.Contains(NFe_ADV.listTxt(0, 1), c => c.Sequencia == 906);
            NFe_ADV.getVendaTxt(906, 1, 1);
            Assert.Equal(2, MovimentoBLL.get(1, 906).Produtos.Count);
            NFe_ADV.getVendaTxt(907, 1, 2);
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Movimento WHERE Sequencia = 907 AND Filial = 2"));
        }

        [Fact]
        public void ArquivoComTotaisErradosEhRecusado()
        {
            Arquivos(901, total: "48,00");
            var e = Assert.Throws<Exception>(() => NFe_ADV.getVendaTxt(901, 1, 1));
            Assert.Equal("O valor de Desconto declarado na venda não confere com o Valor Final da venda. Verifique com o suporte do Sistema Integrado.", e.Message);
            Assert.Equal(0, Ambiente.Sql("SELECT COUNT(*) FROM Movimento WHERE Sequencia = 901"));
        }

        [Fact]
        public void ItemSemNcmEPagamentoAMaisSaoRecusados()
        {
            Arquivos(902, ncmB: "");
            Assert.Contains("não possui NCM", Assert.Throws<Exception>(() => NFe_ADV.getVendaTxt(902, 1, 1)).Message);
            Arquivos(903, dinheiro: "40,00");
            Assert.StartsWith("A soma dos valores recebidos é maior", Assert.Throws<Exception>(() => NFe_ADV.getVendaTxt(903, 1, 1)).Message);
        }

        [Fact]
        public void ClienteDoETradeNoFornecedor()
        {
            var c = BLL.Fornecedor.getOrSet(new Entity.Cli_For { Codigo = 5501, Nome = "Cliente ETrade", FisicaJuridica = "F", UF = "RJ", EmailNFe = "nfe@x.com" });
            Assert.Equal("Cliente ETrade", c.Nome);
            var f = BLL.Fornecedor.getFornecedor("5501");
            Assert.Equal("RJ", f.Estado);
            Assert.Equal("nfe@x.com", f.getEmail_NFe);
        }
    }
}
