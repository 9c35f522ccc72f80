using System;
using DAL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class ScriptsTests
    {
        [Fact]
        public void TabelasEColunasDoPlugin()
        {
            Assert.Equal(new string[0], Ambiente.Erros.FindAll(t => !t.StartsWith("Foram adicionados")).ToArray());
        }
    
        [Fact]
        public void CorrecoesDeDados()
        {
            Ambiente.Modo(1);
            Ambiente.Sql("INSERT INTO Produtos (Codigo, Classe, Grupo, Classe_Imposto, Inativo, classificacao_fiscal) VALUES ('SCR1', 7, 1, 0, 1, 5)");
            Ambiente.Sql("INSERT INTO classif_fiscal (codigo, nome) VALUES (5, '1234.56.78.901')");
            Ambiente.Sql("INSERT INTO Entradas (Filial, Sequencia, Data) VALUES (1, 9001, '2026-05-06 13:14:15')");
            Ambiente.Sql("INSERT INTO Funcionarios (Codigo, Nome) VALUES (77, 'Ana')");
            var textos = Janelas.Textos(() =>
            {
                Scripts.setGrupos(7, 3);
                Scripts.upHoraTabEntradas();
                Scripts.upProdClasseImposto();
                Scripts.setTrocaClassifFiscal();
                Scripts.setProdutosAtivos();
                Scripts.setSenha(77, "segredo");
            });
            Assert.Equal(3, textos.Count);
            Assert.True(Scripts.valProduto("SCR1"));
            Assert.Equal("3|1|1234567890|False", Ambiente.Sql("SELECT CAST(Grupo AS varchar(5)) + '|' + CAST(Classe_Imposto AS varchar(5)) + '|' + NFe_NCM + '|' + CASE WHEN Inativo = 1 THEN 'True' ELSE 'False' END FROM Produtos WHERE Codigo = 'SCR1'"));
            Assert.Equal(new DateTime(2026, 5, 6), Ambiente.Sql("SELECT Data FROM Entradas WHERE Sequencia = 9001"));
            Assert.Equal("segredo", Ambiente.Sql("SELECT Extra2 FROM Funcionarios WHERE Codigo = 77"));
            Ambiente.Modo(0);
        }

        [Fact]
        public void ReciboNoBancoNorneVo()
        {
            Assert.Empty(Janelas.Textos(Scripts.createTableRecibo));
            using (var c = new System.Data.SqlClient.SqlConnection(Dados.getConexaoBancoNorneVo()))
            {
                c.Open();
                Assert.Equal(0, new System.Data.SqlClient.SqlCommand("SELECT COUNT(*) FROM Recibo", c).ExecuteScalar());
            }
        }
    }
}
