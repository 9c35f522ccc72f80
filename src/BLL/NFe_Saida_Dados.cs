using System;

namespace BLL
{
    /// <summary>
    /// Resultado da autorização de uma NF-e/NFC-e e seus XMLs (NFe_Saidas, NFCe_Saidas, NFe_Entradas).
    /// </summary>
    public class NFe_Saida_Dados
    {
        public NFe_Saida_Dados()
        {
            Chave_NFe = "";
            Num_Lote = string.Empty;
            Num_Recibo = string.Empty;
            Hora_Recebimento = string.Empty;
            Versao_Aplicativo_RF = string.Empty;
            Descricao_Status = string.Empty;
            UF_Enviada = string.Empty;
            XML_NFe = string.Empty;
            Protocolo_Autorizacao = string.Empty;
            Hora_Cancelamento = string.Empty;
            Protocolo_Cancelamento = string.Empty;
            Xml_cancNFe = string.Empty;
            XML_retCancNFe = string.Empty;
            Xml_Autorizacao = string.Empty;
            Digest_Value = string.Empty;
        }

        /// <summary>
        /// Data e hora de recebimento como a SEFAZ devolve (AAAA-MM-DDThh:mm:ss-03:00); grava
        /// Data_Recebimento e Hora_Recebimento.
        /// </summary>
        public string dhRecbto
        {
            get { return Data_Recebimento.ToString("yyyy-MM-dd") + "T" + Hora_Recebimento; }
            set
            {
                DateTimeOffset d = DateTimeOffset.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                Data_Recebimento = d.DateTime.Date;
                Hora_Recebimento = d.DateTime.ToString("HH:mm:ss");
            }
        }

        /// <summary>
        /// A chave de acesso em grupos de quatro dígitos, como sai no DANFE.
        /// </summary>
        public string Chave_NFe_Formatada
        {
            get { return System.Text.RegularExpressions.Regex.Replace(Chave_NFe ?? "", ".{4}(?!$)", "$0 "); }
        }

        /// <summary>
        /// Os dados da NF-e pela chave: de saída quando tipo é 1, senão de entrada.
        /// </summary>
        public static NFe_Saida_Dados getNFe(string chave, int tipo)
        {
            return tipo == 1 ? DAL.NFe_Saida_DadosDAL.getSaidaNFe(chave) : DAL.NFe_Saida_DadosDAL.getEntradaNFe(chave);
        }

        public static NFe_Saida_Dados getNFCe(string chave, int tipo)
        {
            return DAL.NFe_Saida_DadosDAL.getSaidaNFCe(chave);
        }

        /// <summary>
        /// Inclui ou altera os dados da NF-e na transação: de saída quando tipo é 1, senão de entrada.
        /// </summary>
        public static void saveNFe(NFe_Saida_Dados d, System.Data.SqlClient.SqlTransaction tran, int tipo)
        {
            if (tipo == 1)
            {
                if (DAL.NFe_Saida_DadosDAL.valSaidaNFe(d.Chave_NFe, tran))
                    DAL.NFe_Saida_DadosDAL.setSaidaNFe(d, tran);
                else
                    DAL.NFe_Saida_DadosDAL.upSaidaNFe(d, tran);
            }
            else
            {
                if (DAL.NFe_Saida_DadosDAL.valEntradaNFe(d.Chave_NFe, tran))
                    DAL.NFe_Saida_DadosDAL.setEntrada(d, tran);
                else
                    DAL.NFe_Saida_DadosDAL.upEntradaNFe(d, tran);
            }
        }

        public static void saveNFCe(NFe_Saida_Dados d, System.Data.SqlClient.SqlTransaction tran)
        {
            if (DAL.NFe_Saida_DadosDAL.valSaidaNFCe(d.Chave_NFe, tran))
                DAL.NFe_Saida_DadosDAL.setSaidaNFCe(d, tran);
            else
                DAL.NFe_Saida_DadosDAL.upSaidaNFCe(d, tran);
        }

        /// <summary>
        /// O documento retEvento completo a partir do conteúdo devolvido pela SEFAZ.
        /// </summary>
        public static string createXML_Ret_Cancelamento(string retEvento)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><retEvento versao=\"1.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\">" + retEvento + "</retEvento>";
        }

        public bool Email_Enviado { get; set; }
        public string Chave_NFe { get; set; }
        public int Num_NFe { get; set; }
        public string Num_Lote { get; set; }
        public string Num_Recibo { get; set; }
        public DateTime Data_Recebimento { get; set; }
        public string Hora_Recebimento { get; set; }
        public int Tipo_Ambiente { get; set; }
        public string Versao_Aplicativo_RF { get; set; }
        public int CStatus { get; set; }
        public string Descricao_Status { get; set; }
        public string UF_Enviada { get; set; }
        public string XML_NFe { get; set; }
        public string Protocolo_Autorizacao { get; set; }
        public bool Nota_Cancelada { get; set; }
        public DateTime Data_Cancelamento { get; set; }
        public string Hora_Cancelamento { get; set; }
        public string Protocolo_Cancelamento { get; set; }
        public string Xml_cancNFe { get; set; }
        public string XML_retCancNFe { get; set; }
        public string Xml_Autorizacao { get; set; }
        public string Digest_Value { get; set; }
        public DateTime Data_Saida { get; set; }
    }
}
