using System;
using System.Windows.Forms;

namespace BLL
{
    public class Contas_Receber_Caixa : Contas_Receber
    {
        //propriedades exclusivas do caixa:
        public string NumDoc { get; set; }
        public string NossoNum { get; set; }
        public int OpcVcto { get; set; }
        public string Especie { get; set; }
        public int TpCart { get; set; }
        public string Moeda { get; set; }
        public decimal ValMulta { get; set; }
        public DateTime DtMulta { get; set; }
        public decimal ValJuros { get; set; }
        public int PzProtDev { get; set; }
        public string MensRec1 { get; set; }
        public string MensRec2 { get; set; }
        public string MensRec3 { get; set; }
        public string MensRec4 { get; set; }
        public string FicComp1 { get; set; }
        public string Ficcomp2 { get; set; }
        public int TotParc { get; set; }
        public string CodRem { get; set; }
        public string CodRet { get; set; }
        public string Modelo { get; set; }
        public Int16 Impressao { get; set; }
        public decimal ValDesc2 { get; set; }
        public decimal ValDesc3 { get; set; }
        //Metodo construtor
        public Contas_Receber_Caixa(Contas_Receber o, bool taxaboleta)
        {
            this.ID = o.ID;
            this.Filial = o.Filial;
            this.Tipo = o.Tipo;
            this.Cliente = o.Cliente;
            this.Sequencia = o.Sequencia;
            this.Tipo_Parcelamento = o.Tipo_Parcelamento;
            this.Emissao = o.Emissao;
            this.Vencimento = o.Vencimento;
            if (taxaboleta)
                this.Valor = o.Valor + decimal.Parse("1,99");
            else
                this.Valor = o.Valor;
            this.Nota = o.Nota;
            this.Parcela = o.Parcela;
            this.plugin_BolImporatada = o.getPlugin_BolImportada;

            OpcVcto = 1;
            Especie = "04";
            TpCart = 1;
            Moeda = "09";
            DtMulta = this.Vencimento;
            PzProtDev = 30;
            MensRec1 = "NÃO AUTORIZAMOS O PAGAMENTO EM MÃOS.";
            MensRec2 = "PROTESTAR APOS 10 DIAS";
            MensRec3 = " ";
            MensRec4 = " ";
            FicComp1 = "SEQUENCIA: " + this.Sequencia.ToString() + " - NOTA: " + this.Nota.ToString();
            Ficcomp2 = " ";
            TotParc = this.Parcela;
            CodRem = "01";
            CodRet = "02";
            Modelo = "02";
            NumDoc = o.Sequencia.ToString() + "-" + o.getPlugin_BolImportada.ToString() + "/" + o.Parcela.ToString();
            NossoNum = "0";
            Impressao = 0;
            ValDesc2 = decimal.Zero;
            ValDesc3 = decimal.Zero;

            calcMulta();
            calcJuros();
        }
        public Contas_Receber_Caixa() { }
        public static bool valCaixaBoletaExiste(string id)
        {
            return DAL.Contas_Receber.valCaixaBoletaExiste(id);
        }
        public static void setCaixaTitulo(BLL.Contas_Receber_Caixa o)
        {
            DAL.Contas_Receber.setCaixaTitulo(o);
        }
        public void calcMulta()
        {
            ValMulta = Valor - (Valor* decimal.Parse("0,9801"));
        }
        public void calcJuros()
        {
            ValJuros = Valor - (Valor * decimal.Parse("0,9980"));
        }
    }
}
