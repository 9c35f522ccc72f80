using System.Collections.Generic;

namespace BLL
{
    public class Rel_Prod_Assistencia
    {
        #region Variaveis Globais
        public string CodProduto { get; set; }
        public string NomeProduto { get; set; }
        public int NumOS { get; set; }
        public System.DateTime Data { get; set; }
        public string ProblemaRelatado { get; set; }
        public decimal Valor { get; set; }
        #endregion

        public static List<Rel_Prod_Assistencia> listProdAssistencia(System.DateTime datain, System.DateTime datafn, short grupo, string codprod)
        {
            if (string.IsNullOrEmpty(codprod))
                return DAL.Rel_Prod_Assistencias.listProdGrupo(datain, datafn, grupo);
            else
                return DAL.Rel_Prod_Assistencias.listOneProduto(codprod);
        }

        public static List<Rel_Prod_Assistencia> listOSProd(System.DateTime datain, System.DateTime datafn, string codprod)
        {
            return DAL.Rel_Prod_Assistencias.listOS(datain, datafn, codprod);
        }
    }
}
