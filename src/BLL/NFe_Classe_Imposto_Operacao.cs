using System;

namespace BLL
{
    /// <summary>
    /// Regras de imposto de uma classe de imposto numa operação (tabela Classes_Imposto_Operacao).
    /// </summary>
    public class NFe_Classe_Imposto_Operacao
    {
        public NFe_Classe_Imposto_Operacao()
        {
            ICMS_CST = string.Empty;
            ICMS_Tipo_Base_Calculo = string.Empty;
            Imp_Fiscal_Tipo = string.Empty;
            PIS_COFINS_Tipo = string.Empty;
            ICMS_CST_Simples = string.Empty;
            IPI_CST = string.Empty;
        }

        /// <summary>
        /// O grupo do ICMS no XML da NF-e: ICMSSNnnn pelo CSOSN no Simples, ICMSnn pelo CST no
        /// regime normal.
        /// </summary>
        public string getICMS_CST_Tag_Grupo(bool simples)
        {
            if (simples)
            {
                switch (ICMS_CST_Simples)
                {
                    case "101": return "ICMSSN101";
                    case "201": return "ICMSSN201";
                    case "202": case "203": return "ICMSSN202";
                    case "500": return "ICMSSN500";
                    case "900": return "ICMSSN900";
                    default: return "ICMSSN102";
                }
            }
            switch (ICMS_CST)
            {
                case "41": case "50": return "ICMS40";
                default: return "ICMS" + ICMS_CST;
            }
        }

        /// <summary>O grupo do PIS no XML pelo CST: Aliq (01, 02), Qtde (03), NT (04 a 09), Outr.</summary>
        public string getGrupo_PIS_Tipo
        {
            get { return "PIS" + GrupoPisCofins(); }
        }

        public string getGrupo_COFINS_Tipo
        {
            get { return "COFINS" + GrupoPisCofins(); }
        }

        private string GrupoPisCofins()
        {
            int cst;
            int.TryParse(PIS_COFINS_Tipo, out cst);
            if (cst == 1 || cst == 2) return "Aliq";
            if (cst == 3) return "Qtde";
            if (cst >= 4 && cst <= 9) return "NT";
            return "Outr";
        }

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
