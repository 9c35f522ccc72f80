using System;
using System.IO;
using System.Linq;
using BLL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class FinancasTests
    {
        public FinancasTests() { Ambiente.Modo(0); Vendas.Fiscal(); }

        static void Parcela(int seq, short parcela, decimal valor, string nosso = "")
        {
            Ambiente.Sql("INSERT INTO Contas_Receber (Filial, Tipo, Sequencia, Cliente, Tipo_Parcelamento, Emissao, Vencimento, Valor, Nota, Parcela, Fatura, Descricao, Nosso_Numero) " +
                         "VALUES (1, 'P', " + seq + ", 5001, 'BOL', '2026-11-10', '2026-12-10', " + valor.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", 0, " + parcela + ", '0/" + parcela + "', 'Venda " + seq + "', '" + nosso + "')");
        }

        [Fact]
        public void ContasAReceberEBaixaDoBoleto()
        {
            Parcela(6101, 1, 50m);
            Parcela(6101, 2, 50m);
            var contas = DAL.Contas_Receber.listContasReceber(1, 6101);
            Assert.Equal(2, contas.Count);
            Assert.Equal("0", DAL.Contas_Receber.valContaExiste(1, 6101, 1));
            Assert.Equal("2", DAL.Contas_Receber.valContaExiste(1, 6101, 9));
            DAL.Contas_Receber.upBoleta("321", "14024390006101001", 1, 6101, 1);
            var c = DAL.Contas_Receber.get("1402439000610100");
            Assert.Equal(321, c.Nota);
            Assert.Equal("Cliente Nota SA", c.ClienteNome);
            c.Valor_Recebido = 50.5m;
            c.Juros = 0.5m;
            c.Data_Recebimento = DateTime.Today;
            DAL.Contas_Receber.setBaixaBoleta(c);
            Assert.Equal("1", DAL.Contas_Receber.valContaExiste(1, 6101, 1));
            Parcela(6101, 2, 50m);
            Assert.Equal("3", DAL.Contas_Receber.valContaExiste(1, 6101, 2));
        }

        [Fact]
        public void RemessaDoBancoDoBrasil()
        {
            // c:\BancoBrasil: sob o MONO_IOMAP a pasta "c:" precisa ser um link para a "C:" que já existe
            Directory.CreateDirectory(Path.Combine(Ambiente.Pasta, "C:", "BancoBrasil"));
            if (!Directory.Exists(Path.Combine(Ambiente.Pasta, "c:")))
                System.Diagnostics.Process.Start("ln", "-s C: " + Path.Combine(Ambiente.Pasta, "c:")).WaitForExit();
            Parcela(6201, 1, 1234.5m);
            Parcela(6201, 2, 80m);
            var cliente = Fornecedor.getFornecedor("5001");
            pluginv3.BLL.Cnab_BB.iniciarHeader();
            pluginv3.BLL.Cnab_BB.setCliente(cliente);
            foreach (var conta in DAL.Contas_Receber.listContasReceber(1, 6201))
                pluginv3.BLL.Cnab_BB.setBoleta(conta);
            pluginv3.BLL.Cnab_BB.fecharTrailer(3);
            var linhas = File.ReadAllLines(Path.Combine(Ambiente.Pasta, "C:", "BancoBrasil", "bb.txt"));
            Assert.Equal(5, linhas.Length);
            Assert.All(linhas, l => Assert.Equal(500, l.Length));
            Assert.StartsWith("000211111111000191", linhas[0]);
            var boleto = linhas[2];
            Assert.Equal("01", boleto.Substring(0, 2));
            Assert.Equal("17019", boleto.Substring(8, 5));
            Assert.Equal("00014024390006201001", boleto.Substring(23, 20));
            Assert.Equal("10112026", boleto.Substring(73, 8));
            Assert.Equal("0000000123450", boleto.Substring(89, 13));
            Assert.Equal("02", boleto.Substring(304, 2));
            Assert.Equal("99000005", linhas[4].Substring(0, 8));
            Assert.Equal("14024390006201001", Ambiente.Sql("SELECT Nosso_Numero FROM Contas_Receber WHERE Sequencia = 6201 AND Parcela = 1"));
        }

        [Fact]
        public void MedicaoDeLocacaoMensalEDiaria()
        {
            Catalogo.Produto("LOC1", "Betoneira", 10m, 5m);
            Catalogo.Produto("LOC2", "Andaime", 10m, 5m);
            Ambiente.Sql("UPDATE Produtos SET Preco5 = 300 WHERE Codigo IN ('LOC1', 'LOC2')");
            Ambiente.Sql("INSERT INTO Emprestimo_Saida (Ordem, Sequencia, Produto, Cliente, Preco_Unitario, Data_Inicial, Data_Proximo_Acerto, Devolucao, Saldo, Concluido) VALUES (1, 41, 'LOC1', 5001, 300, '2026-10-01', '2026-11-30', 0, 1, 0)");
            Ambiente.Sql("INSERT INTO Emprestimo_Saida (Ordem, Sequencia, Produto, Cliente, Preco_Unitario, Data_Inicial, Data_Proximo_Acerto, Data_Ultimo_Acerto, Devolucao, Saldo, Concluido) VALUES (2, 42, 'LOC2', 5001, 300, '2026-11-01', '2026-11-10 18:00', '2026-11-10 18:00', 1, 0, 1)");
            var m = new Medicoes { Cliente = 5001, DataIN = new DateTime(2026, 11, 1), DataFN = new DateTime(2026, 11, 30), DataCadastro = DateTime.Today,
                DataEmissao = DateTime.Today, FormaPagamento = "Boleto", Vencimento = DateTime.Today.AddDays(10), OutrasDespNome = "", Obra = "Obra A", Observacoes = "" };
            m.ID = Medicoes.set(m);
            Assert.True(m.ID >= 7001);
            Assert.Equal(0m, Medicoes.getTotal(m.ID));
            var itens = MedicoesItens.listMedicoes(5001, m.ID, m.DataIN, m.DataFN);
            var mensal = itens.Single(i => i.Produto == "LOC1");
            Assert.Equal("MES", mensal.Unidade);
            Assert.Equal(300m, mensal.ValorTotal);
            var diaria = itens.Single(i => i.Produto == "LOC2");
            Assert.Equal("DIA", diaria.Unidade);
            Assert.Equal(10m, diaria.Qtde);
            Assert.Equal(100m, diaria.ValorTotal);
            Assert.Equal(400m, Medicoes.getTotal(m.ID));
            MedicoesItens.upMedicaoItem(m.ID, diaria.ID, 12m, 120m, "PED-9", 10, "DIA");
            Assert.Equal(420m, Medicoes.getTotal(m.ID));
            MedicoesItens.delMedicaoItens(m.ID, mensal.ID);
            Assert.Equal(1, Assert.Single(MedicoesItens.listMedicoesItens(m.ID)).Item);
            m.Obra = "Obra B";
            Medicoes.up(m);
            Assert.Equal("Obra B", Medicoes.get(m.ID).Obra);
            Assert.Contains(Medicoes.list(5001, m.DataIN, m.DataFN), x => x.ID == m.ID);
            Medicoes.del(m.ID);
            Assert.Equal(0, Medicoes.get(m.ID).ID);
        }

        [Fact]
        public void FechamentoDoCaixaComLetrasDePagamento()
        {
            var dia = new DateTime(2026, 12, 1);
            Ambiente.Sql("INSERT INTO Saidas (Filial, Sequencia, Data, Caixa, Cliente, Vendedor1, Tipo_Operacao, Produtos, Total, Recebe_Dinheiro, Recebe_Parcelamento, Data_Efetiva_Financ, Desfeita_Financ) " +
                         "VALUES (1, 6301, '2026-12-01', 4, 5001, 12, 'VND', 100, 100, 30, 70, '2026-12-01', 0)");
            Ambiente.Sql("INSERT INTO Caixas_Dia (Ordem, Ordem_Det, Filial, Caixa, Data, Hora, Turno, Funcionario, Tipo, Descricao, Dinheiro, Outros) VALUES (9, 1, 1, 4, '2026-12-01', '11:00', 1, 12, 'REC', 'Recebimento de conta', 20, 5)");
            var lista = FechamentoCaixa.listVendas(4, dia);
            var venda = lista.Single(v => v.Sequencia == 6301);
            Assert.Equal(" D  P ", venda.TipoRecebimento);
            var rec = lista.Single(v => v.Sequencia == 0);
            Assert.Equal(" D  O ", rec.TipoRecebimento);
            Assert.Equal(25m, rec.ValorRecebido);
        }
    }
}
