using System;
using System.Data.SqlClient;
using System.Transactions;
using DAL;
using Xunit;

namespace Testes
{
    /// <summary>The SQL Server stand-in as the project's DAL classes use it.</summary>
    [Collection("banco")]
    public class SqlServerStubTests
    {
        [Fact]
        public void CorIdaEVolta()
        {
            Ambiente.Modo(0);
            DAL.Cor.insert(new BLL.Cor { Codigo = 71, Nome = "Azul" });
            Assert.True(DAL.Cor.valid(71));
            DAL.Cor.update(new BLL.Cor { Codigo = 71, Nome = "Azul Marinho" });
            Assert.Equal("Azul Marinho", DAL.Cor.get(71).Nome);
            Ambiente.Sql("UPDATE Cores SET Data_Alteracao = GETDATE() WHERE Codigo = 71");
            Assert.Contains(DAL.Cor.list(DateTime.Today, Dados.StringDeConexao), c => c.Codigo == 71 && c.Nome == "Azul Marinho");
        }

        [Fact]
        public void TransacaoComprometivelDesfeitaEConfirmada()
        {
            Ambiente.Modo(0);
            foreach (bool confirmar in new[] { false, true })
            {
                var t = new CommittableTransaction();
                using (var c = new SqlConnection(Dados.StringDeConexao))
                {
                    c.Open();
                    new EtiquetasImprimir().setEtiquetas(1, 2, "ETQ-" + confirmar, 3m, 4, c, t);
                    if (confirmar) t.Commit(); else t.Rollback();
                }
            }
            Assert.Equal(0, Ambiente.Sql("SELECT COUNT(*) FROM Etiquetas_Imprimir WHERE Produto = 'ETQ-False'"));
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Etiquetas_Imprimir WHERE Produto = 'ETQ-True'"));
        }

        [Fact]
        public void XpCmdShellRecusadoChegaComoSqlException()
        {
            Ambiente.Modo(0);
            var e = Assert.Throws<SqlException>(() => ConfiguracoesDAL.getMAC_Address_PT());
            Assert.Equal(15247, e.Number);
        }
    }
}
