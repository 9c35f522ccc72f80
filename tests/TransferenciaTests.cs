using System;
using System.Linq;
using System.Windows.Forms;
using DAL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class TransferenciaTests
    {
        public TransferenciaTests()
        {
            Ambiente.Modo(0);
            LoginUsuario.getInstance.Usuario = "1";
            foreach (var codigo in new[] { 1, 2 })
                if (Convert.ToInt32(Ambiente.Sql("SELECT COUNT(*) FROM Parametros_Filial WHERE Codigo = " + codigo)) == 0)
                    Ambiente.Sql("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ) VALUES (" + codigo + ", 'Filial " + codigo + "', '1111111100019" + codigo + "')");
        }

        static TransferenciaMaster Nova(params (string codigo, decimal qtde)[] linhas)
        {
            var t = new TransferenciaMaster { Filial_Origem = Filial.get(1), Filial_Destino = Filial.get(2), Data_Inicio = DateTime.Today };
            t.save();
            foreach (var (codigo, qtde) in linhas)
                new TransferenciaProduto(1, t.TransferenciaID) { Produto = new Produto().getProduto(codigo), Qtde = qtde }.save();
            return t;
        }

        static decimal Saldo(short filial, string produto) => new Estoque().getEstoqueAtual(filial, produto);

        [Fact]
        public void CriarListarERemoverLinhas()
        {
            Catalogo.Produto("T1", "Calça", 80m, 40m);
            var t = Nova(("T1", 2m), ("T1", 1m));
            Assert.True(t.TransferenciaID > 0);
            Assert.Equal("F-1 para F-2", TransferenciaMaster.get(t.TransferenciaID, 1).Descricao);
            var linhas = TransferenciaProduto.list(1, t.TransferenciaID);
            Assert.Equal(2, linhas.Count);
            Assert.Equal("Calça", linhas[0].Produto.Nome);
            TransferenciaProduto.del(linhas[1].Ordem);
            Assert.Single(TransferenciaProduto.list(1, t.TransferenciaID));
            Assert.Contains(TransferenciaMaster.findByFilialOrigem(1, "A"), x => x.TransferenciaID == t.TransferenciaID);
        }

        [Fact]
        public void EfetivarDeUmaVez()
        {
            Catalogo.Produto("T2", "Jaqueta", 200m, 90m);
            Estoque.setEstoque(1, "T2", 1, 1, 10m, DateTime.Today, true, 1, 1);
            var t = Nova(("T2", 4m));
            Assert.Empty(Janelas.Textos(() => t.efetivar(new ToolStripStatusLabel(), new ProgressBar())));
            Assert.Equal(6m, Saldo(1, "T2"));
            Assert.Equal(4m, Saldo(2, "T2"));
            Assert.True(t.validTransfEfetivada);
            Assert.Equal("TRS", Ambiente.Sql("SELECT Tipo_Movimento FROM Mov_Produtos WHERE Produto = 'T2' AND Filial = 1"));
            Assert.Equal(4m, Convert.ToDecimal(Ambiente.Sql("SELECT Entrada FROM Mov_Produtos WHERE Produto = 'T2' AND Filial = 2 AND Tipo_Movimento = 'TRE'")));
            Assert.Contains(TransferenciaMaster.findByFilialOrigem(1, "C"), x => x.TransferenciaID == t.TransferenciaID);
        }

        [Fact]
        public void EfetivarEmDuasEtapas()
        {
            Catalogo.Produto("T3", "Cinto", 30m, 12m);
            Estoque.setEstoque(1, "T3", 1, 1, 5m, DateTime.Today, true, 1, 1);
            var t = Nova(("T3", 2m));
            LoginUsuario.getInstance.Usuario = "";
            Assert.NotEmpty(Janelas.Textos(() => t.efetivarOrigem()));
            Assert.Equal(5m, Saldo(1, "T3"));
            LoginUsuario.getInstance.Usuario = "1";
            t.efetivarOrigem();
            Assert.Equal(3m, Saldo(1, "T3"));
            Assert.Equal(0m, Saldo(2, "T3"));
            Assert.Contains(TransferenciaMaster.findByReceber(2), x => x.TransferenciaID == t.TransferenciaID);
            Assert.Contains(TransferenciaMaster.findByFilialOrigem(1, "F"), x => x.TransferenciaID == t.TransferenciaID);
            TransferenciaMaster.get(t.TransferenciaID, 1).efetivarDestino();
            Assert.Equal(2m, Saldo(2, "T3"));
            Assert.DoesNotContain(TransferenciaMaster.findByReceber(2), x => x.TransferenciaID == t.TransferenciaID);
            Assert.Contains(TransferenciaMaster.findByFilialOrigem(1, "C"), x => x.TransferenciaID == t.TransferenciaID);
        }

        [Fact]
        public void ProdutoComSerieMoveOHistorico()
        {
            Catalogo.Produto("T4", "Celular", 1500m, 900m, "S");
            Estoque.setEstoque(1, "T4", 1, 1, 2m, DateTime.Today, true, 1, 1);
            foreach (var (serie, ordem) in new[] { ("IMEI-1", 1), ("IMEI-2", 2) })
                Ambiente.Sql("INSERT INTO Series (Filial, Produto, Serie, Ordem, Descricao, Disponivel, Data) VALUES (1, 'T4', '" + serie + "', " + ordem + ", 'Compra', 1, GETDATE())");
            var t = Nova(("T4", 2m));
            var seriais = new TransferenciaProdSeriais().setSerial("1", t.TransferenciaID.ToString(), "IMEI-1", "T4", new System.Collections.Generic.List<TransferenciaProdSeriais>());
            seriais = new TransferenciaProdSeriais().setSerial("1", t.TransferenciaID.ToString(), "IMEI-2", "T4", seriais);
            seriais = new TransferenciaProdSeriais().delSerial("1", t.TransferenciaID.ToString(), "IMEI-2", seriais);
            Assert.Equal("IMEI-1", Assert.Single(seriais).Serie);
            var recusada = new TransferenciaProdSeriais().setSerial("1", t.TransferenciaID.ToString(), "IMEI-9", "T4", new System.Collections.Generic.List<TransferenciaProdSeriais>());
            Assert.Empty(recusada);
            // a conferência dos seriais é gravada pelo programa principal
            var linha = TransferenciaProduto.list(1, t.TransferenciaID)[0];
            Ambiente.Sql("UPDATE Transferencia SET Linha = 1 WHERE Ordem = " + linha.Ordem);
            Ambiente.Sql("INSERT INTO Transferencia_Series (Filial, Sequencia, Linha, Serie) VALUES (1, " + t.TransferenciaID + ", 1, 'IMEI-1'), (1, " + t.TransferenciaID + ", 1, 'IMEI-2')");
            Assert.Empty(Janelas.Textos(() => t.efetivar(new ToolStripStatusLabel(), new ProgressBar())));
            var u = Assert.Single(new ProdutosSeries().getUltimaSerie("T4", "IMEI-1"));
            Assert.Equal(2, u.Filial.Codigo);
            Assert.True(u.Disponivel);
            Assert.Equal(0m, Saldo(1, "T4"));
            Assert.Equal(2m, Saldo(2, "T4"));
            // cada serial entra no destino pelo preço de uma unidade, como sai da origem
            Assert.Equal(3000m, Convert.ToDecimal(Ambiente.Sql("SELECT SUM(Valor_Entrada) FROM Mov_Produtos WHERE Produto = 'T4' AND Filial = 2 AND Tipo_Movimento = 'TRE'")));
        }
    }
}
