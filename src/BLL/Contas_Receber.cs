using System;

namespace BLL
{
    /// <summary>
    /// Conta a receber (tabela Contas_Receber).
    /// </summary>
    public class Contas_Receber
    {
        public int ID { get; set; }
        public short Filial { get; set; }
        public string Tipo { get; set; }
        public long Sequencia { get; set; }
        public long Cliente { get; set; }
        public string Tipo_Parcelamento { get; set; }
        public DateTime Emissao { get; set; }
        public DateTime Vencimento { get; set; }
        public decimal Valor { get; set; }
        public int Nota { get; set; }
        public short Parcela { get; set; }
        public int plugin_BolImporatada { get; set; }
        public string Ref_Interna { get; set; }
    }
}
