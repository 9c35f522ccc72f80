using System;
using System.Data.SqlClient;
using DAL;
using Xunit;

namespace pluginv3.Tests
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
    }
}
