using DAL;

namespace BLL
{
    /// <summary>
    /// Configuração do plugin. Integracao vem do config.txt da pasta de trabalho (Dados.getConfig):
    /// 0 trabalha no banco do Shop8 (S8_Real), 1 no banco do ETrade. Os caminhos dos arquivos de
    /// venda do ADV ficam na tabela Configuracoes, pela Funcao.
    /// </summary>
    public static class ConfiguracaoPluginBLL
    {
        public static int Integracao
        {
            get { return Dados.getConfig(); }
        }

        public static string getCamTxtSaidas
        {
            get { return ConfiguracoesDAL.getValor("CamTxtSaidas"); }
        }

        public static string getCamTxtSaidas_P
        {
            get { return ConfiguracoesDAL.getValor("CamTxtSaidas_P"); }
        }
    }
}
