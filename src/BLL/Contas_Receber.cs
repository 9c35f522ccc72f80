using System;

namespace BLL
{
    /// <summary>
    /// Conta a receber (tabela Contas_Receber).
    /// </summary>
    public class Contas_Receber
    {
        public Contas_Receber()
        {
            Tipo = string.Empty;
            Tipo_Parcelamento = string.Empty;
            Ref_Interna = string.Empty;
            Descricao = string.Empty;
            Nosso_Numero = string.Empty;
            ClienteNome = string.Empty;
            Flag = string.Empty;
        }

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
        public string Descricao { get; set; }
        public string Nosso_Numero { get; set; }
        public string ClienteNome { get; set; }
        public decimal Valor_Recebido { get; set; }
        public decimal Juros { get; set; }
        public DateTime Data_Recebimento { get; set; }
        /// <summary>Situação do título no retorno do banco (Contas_Receber_Retornos).</summary>
        public string Flag { get; set; }

        public int getPlugin_BolImportada
        {
            get { return plugin_BolImporatada; }
        }

        /// <summary>
        /// O nosso número do boleto: o gravado, ou o convênio 1402439 seguido da sequência (7
        /// dígitos) e da parcela (3 dígitos).
        /// </summary>
        public string getNosso_Numero
        {
            get { return string.IsNullOrEmpty(Nosso_Numero) ? "1402439" + Sequencia.ToString("0000000") + Parcela.ToString("000") : Nosso_Numero; }
        }

        /// <summary>Número do documento para a empresa: sequência-boletos emitidos/parcela.</summary>
        public string Seu_Numero
        {
            get { return Sequencia.ToString() + "-" + getPlugin_BolImportada.ToString() + "/" + Parcela.ToString(); }
        }

        /// <summary>Juros de mora por dia: 0,2% do valor, como no boleto da Caixa.</summary>
        public decimal Juros_Dia
        {
            get { return Valor - (Valor * 0.9980m); }
        }

        /// <summary>Multa por atraso: 1,99% do valor, a partir do vencimento.</summary>
        public decimal Multa
        {
            get { return Valor - (Valor * 0.9801m); }
        }

        public DateTime Data_Multa
        {
            get { return Vencimento; }
        }

        /// <summary>Grava na parcela a nota e o nosso número do boleto gerado.</summary>
        public void upBolNossoNum()
        {
            DAL.Contas_Receber.upBoleta(Nota.ToString(), getNosso_Numero, Filial, Sequencia, Parcela);
        }
    }
}
