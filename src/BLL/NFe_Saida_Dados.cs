using System;

namespace BLL
{
    /// <summary>
    /// Resultado da autorização de uma NF-e/NFC-e e seus XMLs (NFe_Saidas, NFCe_Saidas, NFe_Entradas).
    /// </summary>
    public class NFe_Saida_Dados
    {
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
