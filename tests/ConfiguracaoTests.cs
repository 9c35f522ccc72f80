using System;
using System.Data.SqlClient;
using DAL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class ConfiguracaoTests
    {
        [Fact]
        public void ConexaoSegueIntegracao()
        {
            Ambiente.Modo(0);
            Assert.Contains("Initial Catalog=S8_Real", Dados.StringDeConexao);
            Assert.Equal(0, BLL.ConfiguracaoPluginBLL.Integracao);
            Ambiente.Modo(1);
            Assert.Contains("Initial Catalog=ETrade", Dados.StringDeConexao);
            Assert.Contains("Initial Catalog=S8_Real", Dados.StringDeConexaoShop);
            Assert.Contains("," + Ambiente.Porta2 + ";", Dados.StringDeConexao_Dravezo);
            Ambiente.Modo(0);
        }
    
        [Fact]
        public void ConfiguracoesDoPlugin()
        {
            foreach (int modo in new[] { 1, 0 })
            {
                Ambiente.Modo(modo);
                Ambiente.Sql("DELETE FROM Configuracoes WHERE Funcao = 'CamTxtSaidas'");
                Assert.True(ConfiguracoesDAL.validIntegracao("CamTxtSaidas"));
                Assert.Equal("", ConfiguracoesDAL.getValor("CamTxtSaidas"));
                ConfiguracoesDAL.insertIntegracao("/tmp/saidas" + modo + ".txt", "CamTxtSaidas");
                Assert.False(ConfiguracoesDAL.validIntegracao("CamTxtSaidas"));
                ConfiguracoesDAL.updateIntegracao("/tmp/vendas" + modo + ".txt", "CamTxtSaidas");
                Assert.Equal("/tmp/vendas" + modo + ".txt", BLL.ConfiguracaoPluginBLL.getCamTxtSaidas);
                Assert.Equal(modo == 0 ? "/tmp/vendas0.txt" : "", ConfiguracoesDAL.getValorShop("CamTxtSaidas"));
                Ambiente.Sql("INSERT INTO Usuarios_Ativos (Funcionario) VALUES (1)");
                ConfiguracoesDAL.delUsuariosLogados();
                Assert.Equal(0, Ambiente.Sql("SELECT COUNT(*) FROM Usuarios_Ativos"));
                UpdateDAL.runCommandDB("DELETE FROM Configuracoes WHERE Funcao = 'CamTxtSaidas'");
                Assert.True(ConfiguracoesDAL.validIntegracao("CamTxtSaidas"));
            }
            Ambiente.Modo(0);
        }

        [Fact]
        public void MarcadorDeSincronizacao()
        {
            Ambiente.Modo(0);
            Dados.delUltimaAtu();
            Assert.Equal(DateTime.Today, Dados.getUltimaAtu());
            var d = new DateTime(2026, 3, 4, 5, 6, 7);
            Dados.setUltimaAtu(d);
            Assert.Equal(d, Dados.getUltimaAtu());
            Dados.upUltimaAtu(d.AddDays(1));
            Assert.Equal(d.AddDays(1), Dados.getUltimaAtu());
            Dados.delUltimaAtu();
        }

        [Fact]
        public void LicencasGuardadasELidas()
        {
            Ambiente.Modo(0);
            Assert.False(Licencas.validLiberacao());
            Licencas.setLiberacao("a", "b", "c", "d", "e", new DateTime(2027, 1, 1));
            Licencas.upLiberacao("A", "B", "C", "D", "E", new DateTime(2028, 1, 1));
            Assert.True(Licencas.validLiberacao());
            Assert.Equal("E", Ambiente.Sql("SELECT Lib5 FROM XLiberacao WHERE Ordem = 1"));
            Ambiente.Sql("INSERT INTO Configuracoes (Filial, Tela, Funcao) VALUES (0, 'Liberacao', 'DU')");
            Licencas.upConfiguracao("chave", "x");
            Assert.Equal("chave", Licencas.getLicencaKey());
            Ambiente.Sql("INSERT INTO Geral (Ordem, Nome_Empresa) VALUES (1, 'Loja')");
            Licencas.upGeral("s1", "s2", "s3", "lib");
            Assert.Equal("lib", Licencas.getSenhaLiberacao());
            Assert.Equal("Loja", Licencas.getNomeEmpresa());
            Assert.False(Licencas.validXLicenca("T1"));
            Licencas.setXLicenca("T1", "S", "D");
            Licencas.upXLicenca("T1", "S2", "D2");
            Assert.True(Licencas.validXLicenca("T1"));
            Assert.Equal("S2", Ambiente.Sql("SELECT Serie FROM XLicencas WHERE Tipo = 'T1'"));
            // o MAC do servidor vem do xp_cmdshell, que o servidor sem essa permissão recusa
            Assert.Throws<SqlException>(() => ConfiguracoesDAL.getMAC_Address_PT());
        }
    }
}
