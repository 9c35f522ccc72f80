using System;

namespace BLL
{
    /// <summary>
    /// Venda com os totais e observações da tela de pedido (colunas plugin_* de Saidas).
    /// </summary>
    public class SaidasEmporio : Saidas
    {
        public SaidasEmporio()
        {
            plugin_Observacoes2 = string.Empty;
            plugin_OutrosPlusDesc = string.Empty;
            plugin_OutrosDesc = string.Empty;
            plugin_ObsSubTotal = string.Empty;
            plugin_ObsFrete = string.Empty;
            plugin_ObsOutrosPlus = string.Empty;
            plugin_ObsOutros = string.Empty;
            plugin_ObsTotalPrazo = string.Empty;
            plugin_ObsDesc = string.Empty;
            plugin_ObsTotalAvista = string.Empty;
            plugin_Observacoes = string.Empty;
        }

        public string plugin_Observacoes2 { get; set; }
        public string plugin_OutrosPlusDesc { get; set; }
        public string plugin_OutrosDesc { get; set; }
        public decimal plugin_SubTotal { get; set; }
        public decimal plugin_Frete { get; set; }
        public decimal plugin_OutrosPlus { get; set; }
        public decimal plugin_Outros { get; set; }
        public decimal plugin_TotalPrazo { get; set; }
        public decimal plugin_DescValor { get; set; }
        public decimal plugin_DescPerc { get; set; }
        public decimal plugin_TotalAvista { get; set; }
        public string plugin_ObsSubTotal { get; set; }
        public string plugin_ObsFrete { get; set; }
        public string plugin_ObsOutrosPlus { get; set; }
        public string plugin_ObsOutros { get; set; }
        public string plugin_ObsTotalPrazo { get; set; }
        public string plugin_ObsDesc { get; set; }
        public string plugin_ObsTotalAvista { get; set; }
        public string plugin_Observacoes { get; set; }
    }
}
