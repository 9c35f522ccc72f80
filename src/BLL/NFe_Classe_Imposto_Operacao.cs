using System;

namespace BLL
{
    /// <summary>
    /// Regras de imposto de uma classe de imposto numa operação (tabela Classes_Imposto_Operacao).
    /// </summary>
    public class NFe_Classe_Imposto_Operacao
    {
        public short Classe_Imposto { get; set; }
        public int Operacao { get; set; }
        public int CFOP { get; set; }
        public string ICMS_CST { get; set; }
        public decimal ICMS_Perc { get; set; }
        public decimal ICMS_Perc_ST { get; set; }
        public decimal ICMS_MVA { get; set; }
        public string ICMS_Tipo_Base_Calculo { get; set; }
        public decimal ICMS_Base_Perc_Red { get; set; }
        public decimal ICMS_Base_Perc_Valor { get; set; }
        public decimal ICMS_Base_Valor { get; set; }
        public decimal ICMS_Perc_Red { get; set; }
        public decimal ICMS_Perc_Diferido { get; set; }
        public string Imp_Fiscal_Tipo { get; set; }
        public decimal Imp_Fiscal_Perc { get; set; }
        public string PIS_COFINS_Tipo { get; set; }
        public decimal PIS_Perc { get; set; }
        public decimal PIS_Perc_ST { get; set; }
        public decimal COFINS_Perc { get; set; }
        public decimal COFINS_Perc_ST { get; set; }
        public string ICMS_CST_Simples { get; set; }
        public string IPI_CST { get; set; }
        public decimal IPI_Perc { get; set; }
    }
}
