using System;
using System.Linq;
using BLL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class VendasTests
    {
        public VendasTests() { Ambiente.Modo(0); }

        [Fact]
        public void NotaModelo55ComImpostosPorItem()
        {
            int seq = Vendas.Criar(7001);
            // a venda já gravada com os totais de PIS/COFINS: a nota soma só os itens
            Ambiente.Sql("UPDATE Saidas SET Valor_PIS = 1.65, Valor_Cofins = 7.6 WHERE Sequencia = " + seq);
            var o = NFe_Saida.getNFe(1, seq, 1, 55);
            Assert.Equal(seq, o.Sequencia);
            Assert.Equal("Loja Teste Ltda", o.Filial.Razao_Social);
            Assert.Equal("Cliente Nota SA", o.Fornecedor.Nome);
            Assert.Equal(2, o.Produtos.Count);
            var polo = o.Produtos.Single(p => p.Produto.Codigo == "NF1");
            Assert.Equal("5102", polo.Produto__CFOP);
            Assert.Equal(1.65m * 100m / 100m, polo.Valor_PIS);
            Assert.Equal(7.6m, polo.Valor_COFINS);
            Assert.Equal(1.65m, o.Valor_PIS);
            Assert.Equal(7.6m, o.Valor_COFINS);
            var refri = o.Produtos.Single(p => p.Produto.Codigo == "NF2");
            // CSOSN 900 com CST 10: ICMS 18% de 30,00 e ST sobre 140% da base
            Assert.Equal(5.4m, refri.Valor_ICMS);
            Assert.Equal(42m, refri.Base_ICMS_ST);
            Assert.Equal(7.56m, refri.Valor_ICMS_ST);
            Assert.Equal(2, o.Recebimentos.Count);
            Assert.Equal(120m, o.Recebe_Dinheiro + o.Recebe_Parcelamento);
        }
    
        static NFe_Saida_Dados Autorizada(string chave, int numero)
        {
            return new NFe_Saida_Dados
            {
                Chave_NFe = chave, Num_NFe = numero, Num_Lote = "1", Num_Recibo = "331000000000001", Data_Recebimento = DateTime.Today,
                Hora_Recebimento = "10:00:00", Tipo_Ambiente = 2, Versao_Aplicativo_RF = "SVRS", CStatus = 100, Descricao_Status = "Autorizado o uso da NF-e",
                UF_Enviada = "33", XML_NFe = "<NFe/>", Protocolo_Autorizacao = "333260000000001", Data_Cancelamento = new DateTime(1900, 1, 1),
                Hora_Cancelamento = "", Protocolo_Cancelamento = "", Xml_cancNFe = "", XML_retCancNFe = "", Xml_Autorizacao = "<protNFe/>",
                Digest_Value = "abc=", Data_Saida = DateTime.Today,
            };
        }

        [Fact]
        public void GuardarAutorizacaoEListar()
        {
            int seq = Vendas.Criar(7002);
            var o = NFe_Saida.getNFe(1, seq, 1, 55);
            string chave = "3326121111111100019155001000000121" + "1000070024";
            o.NFe = chave;
            o.NFe_Num = 121;
            o.Dados_NFe = Autorizada(chave, 121);
            o.NFCe_Data_Nota = DateTime.Now;
            NFe_Saida.saveNFe(o);
            Assert.Equal(chave, Ambiente.Sql("SELECT NFe FROM Saidas WHERE Sequencia = " + seq));
            var d = NFe_Saida_Dados.getNFe(chave, 1);
            Assert.Equal(100, d.CStatus);
            Assert.Equal("333260000000001", d.Protocolo_Autorizacao);
            var lista = NFe_Saida.listSaidas_NFeAutorizadas(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), 1, 1, 0);
            Assert.Contains(lista, x => x.Sequencia == seq && x.NFe_Situacao == "A");
            Assert.Equal(seq, Assert.Single(NFe_Saida.listSaidasNFe(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), 1, seq, 1, 5001)).Sequencia);
            Assert.Contains(NFe_Saida.listRelatorioSaidas_NFe(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), 1, 1, 5001, true), x => x.Sequencia == seq);
        }

        [Fact]
        public void NfceComChaveTrocadaELista()
        {
            string chave = "33261211111111000191650010000000451000070031";
            int seq = Vendas.Criar(7003, chave);
            var o = NFe_Saida.getNFe(1, seq, 1, 65);
            Assert.Equal(65, o.NF_Modelo);
            o.Dados_NFe = Autorizada(chave, 45);
            o.NFCe_Data_Nota = DateTime.Now;
            NFe_Saida.saveNFe(o);
            Assert.Contains(NFe_Saida.listSaidas_NFCeAutorizadas(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), 1, 1, 0), x => x.Sequencia == seq);
            string nova = chave.Substring(0, 43) + "9";
            NFe_Saida.updateChaveAcesso(chave, nova);
            Assert.Equal(nova, Ambiente.Sql("SELECT NFCe FROM Saidas WHERE Sequencia = " + seq));
            Assert.Equal(100, NFe_Saida_Dados.getNFCe(nova, 1).CStatus);
            var porDia = NFe_Saida.listVendas_PorRecebimento(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), 1, true);
            Assert.Contains(porDia, x => x.Recebe_Dinheiro >= 40m);
        }

        [Fact]
        public void AjudantesDaVendaEBoletos()
        {
            int seq = Vendas.Criar(7004);
            Assert.Equal(302, BLL.Saidas.getComissionadoSaida(1, seq));
            Assert.Equal(5001, BLL.Saidas.getClienteSaida(1, seq));
            Assert.Contains(BLL.Saidas.listSaidas(DateTime.Today, DateTime.Today.AddDays(1), 1), x => x.Sequencia == seq);
            Assert.Contains(BLL.Saidas.listSaidasPendBol(DateTime.Today, DateTime.Today.AddDays(1), false, ""), x => x.Sequencia == seq);
            BLL.Saidas.upSaidaBolImportada(1, seq);
            BLL.Saidas.upSaidaBolImportada(1, seq);
            Assert.Equal(2, Ambiente.Sql("SELECT plugin_BolImportada FROM Saidas WHERE Sequencia = " + seq));
            Assert.DoesNotContain(BLL.Saidas.listSaidasPendBol(DateTime.Today, DateTime.Today.AddDays(1), false, ""), x => x.Sequencia == seq);
            Assert.Equal(11, BLL.Saidas.getSaidaNFe(1, seq).NumNFe);
            DAL.Saidas_Produtos.setSaidas_Produtos(new BLL.Saidas_Produtos { Filial = 1, Sequencia = seq, Linha = 3, Codigo = "NF1", Tabela_Preco = "PRECO", Qtde = 1, Preco_Unit = 50, Preco_Total = 50, Preco_Final = 50, Tipo_ICMS = "T", Custo_Unitario = 20, Custo_Total = 20 });
            Assert.Equal(50m, Convert.ToDecimal(Ambiente.Sql("SELECT Preco_Unitario FROM Saidas_Produtos WHERE Linha = 3 AND Sequencia = " + seq)));
            var receber = DAL.Saidas_Recebimento.listContasReceber(1, seq);
            Assert.Equal(3, receber.Count);
            Assert.All(receber, r => Assert.Equal(2, r.getPlugin_BolImportada));
        }
    
        [Fact]
        public void CopiaDaVendaDoSegundoServidor()
        {
            string origem = DAL.Dados.StringDeConexao_Dravezo;
            Func<string, object> sql = c => { using (var cn = new System.Data.SqlClient.SqlConnection(origem)) { cn.Open(); return new System.Data.SqlClient.SqlCommand(c, cn).ExecuteScalar(); } };
            sql("INSERT INTO Cli_For (Codigo, Tipo, Nome, Comissao) VALUES (5001, 'C', 'Cliente Nota SA', 0)");
            sql("INSERT INTO Saidas (Filial, Sequencia, Data, Cod_Operacao, Tipo_Operacao, Cliente, Comissionado, Vendedor1, Produtos, Total, Recebe_Dinheiro, Tabela, Hora_Gravado, Referencia_Interna) VALUES (1, 8801, GETDATE(), 500, 'VND', 5001, 0, 2, 60, 60, 60, 'PRECO', GETDATE(), '')");
            sql("INSERT INTO Saidas_Produtos (Filial, Sequencia, Linha, Codigo, Tabela_Preco, Vendedor, Vendedor2, Qtde, Preco_Unit, Preco_Total, Preco_Final, Codigo_Sem_Grade, Classe_Imposto) VALUES (1, 8801, 1, 'NF1', 'PRECO', 2, 0, 1, 60, 60, 60, 'NF1', 1)");
            sql("INSERT INTO Saidas_Recebimento (Filial, Sequencia, Tipo, Ordem, Bom_Para, Valor, Parcelas, Banco, Cheque, Nome, Agencia, Conta, Descricao_Geral, Tipo_Parcela) VALUES (1, 8801, 'D', 1, GETDATE(), 60, 1, 0, '', '', '', '', 'Dinheiro', '')");
            Assert.Contains(BLL.Saidas.listSaidasDravezo(DateTime.Today, DateTime.Today.AddDays(1), "", 1), x => x.Sequencia == 8801);
            var venda = BLL.Saidas.getDravezo(1, 8801);
            Assert.Single(venda.Lista_Produtos);
            Assert.Single(venda.Lista_Recebimento);
            BLL.Saidas.setDravezo(venda);
            Assert.Equal(60m, Convert.ToDecimal(Ambiente.Sql("SELECT Total FROM Saidas WHERE Sequencia = 8801")));
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Saidas_Produtos WHERE Sequencia = 8801"));
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Saidas_Recebimento WHERE Sequencia = 8801"));
        }

        [Fact]
        public void NotaDeEntradaPelaOperacaoDeEntrada()
        {
            Vendas.Fiscal();
            Ambiente.Sql("INSERT INTO Entradas (Filial, Sequencia, Data, Cod_Operacao, Tipo_Operacao, Fornecedor, Produtos, Total, NFe, Nota_Impressa) VALUES (1, 9301, GETDATE(), 70, 'DEV', 5001, 100, 100, '', 0)");
            Ambiente.Sql("INSERT INTO Entradas_Produtos (Filial, Sequencia, Linha, Codigo, Qtde, Preco_Unit, Preco_Total, Preco_Final) VALUES (1, 9301, 1, 'NF1', 2, 50, 100, 100)");
            var o = NFe_Saida.getNFe(1, 9301, 2, 55);
            Assert.Equal(4, o.Finalidade_NFe);
            Assert.Equal(18m, Assert.Single(o.Produtos).Valor_ICMS);
            Assert.Equal(9301, Assert.Single(NFe_Saida.listSaidasNFe(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), 1, 9301, 2, 5001)).Sequencia);
        }

        [Fact]
        public void GravarVendaPeloCaminhoDoAdv()
        {
            int seq = Vendas.Criar(7005);
            var o = NFe_Saida.getNFe(1, seq, 1, 55);
            Ambiente.Sql("DELETE FROM Saidas_Produtos WHERE Sequencia = " + seq);
            Ambiente.Sql("DELETE FROM Saidas WHERE Sequencia = " + seq);
            o.Obs1 = "copiada";
            NFe_Saida.setSaida(o);
            Assert.Equal(2, Ambiente.Sql("SELECT COUNT(*) FROM Saidas_Produtos WHERE Sequencia = " + seq));
            Assert.Equal(90m, Convert.ToDecimal(Ambiente.Sql("SELECT Preco_Final FROM Saidas_Produtos WHERE Linha = 1 AND Sequencia = " + seq)));
            o.Produtos[0].Qtde = 5;
            NFe_Saida.setSaida(o);
            Assert.Equal(5m, Convert.ToDecimal(Ambiente.Sql("SELECT Qtde FROM Saidas_Produtos WHERE Linha = 1 AND Sequencia = " + seq)));
        }
    
        [Fact]
        public void RelatorioSoDeAutorizadasDeixaDeForaAsEnviadas()
        {
            int seq = Vendas.Criar(7006);
            var o = NFe_Saida.getNFe(1, seq, 1, 55);
            string chave = "33261211111111000191550010000001261000070069";
            o.NFe = chave;
            o.NFCe_Data_Nota = DateTime.Now;
            o.Dados_NFe = Autorizada(chave, 126);
            o.Dados_NFe.CStatus = 0;
            NFe_Saida.saveNFe(o);
            var periodo = new[] { DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1) };
            Assert.DoesNotContain(NFe_Saida.listRelatorioSaidas_NFe(periodo[0], periodo[1], 1, 1, 0, true), x => x.Sequencia == seq);
            Assert.Contains(NFe_Saida.listRelatorioSaidas_NFe(periodo[0], periodo[1], 1, 1, 0, false), x => x.Sequencia == seq);
            Assert.DoesNotContain(NFe_Saida.listSaidas_NFeAutorizadas(periodo[0], periodo[1], 1, 1, 0), x => x.Sequencia == seq);
            // uma NFC-e só enviada não soma no resumo por recebimento das autorizadas
            string nfce = "33261211111111000191650010000001271000070079";
            var n = NFe_Saida.getNFe(1, Vendas.Criar(7007, nfce), 1, 65);
            n.NFCe_Data_Nota = DateTime.Now;
            n.Dados_NFe = Autorizada(nfce, 127);
            n.Dados_NFe.CStatus = 0;
            NFe_Saida.saveNFe(n);
            Func<bool, decimal> dinheiro = s => NFe_Saida.listVendas_PorRecebimento(periodo[0], periodo[1], 1, s).Sum(x => x.Recebe_Dinheiro);
            Assert.Equal(40m, dinheiro(false) - dinheiro(true));
        }
    }
}
