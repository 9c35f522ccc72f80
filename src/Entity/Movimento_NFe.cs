using System;

namespace Entity
{
    /// <summary>
    /// Nota fiscal (NF-e ou NFC-e) de um movimento do ETrade e o retorno da SEFAZ.
    /// </summary>
    public class Movimento_NFe
    {
        public Movimento_NFe()
        {
            Chave_Acesso = string.Empty;
            Protocolo_Autorizacao = string.Empty;
            NFe_Situacao = string.Empty;
            Descricao_Status = string.Empty;
            Numero_Recibo = string.Empty;
            Data_Hora_Recebimento = string.Empty;
            Digest_Value = string.Empty;
            XML_Autorizacao = string.Empty;
        }

        /// <summary>
        /// Modelo do documento fiscal; os dois nomes de cada modelo valem o mesmo número.
        /// </summary>
        public enum MODELO
        {
            NFe_55 = 55,
            Modelo_55 = 55,
            SATCFe_59 = 59,
            NFce_65 = 65,
            Modelo_65 = 65,
        }

        public int Modelo { get; set; }
        public int Numero_Nota { get; set; }
        public string Chave_Acesso { get; set; }
        public DateTime Data_Autorizacao { get; set; }
        public string Protocolo_Autorizacao { get; set; }
        public string NFe_Situacao { get; set; }
        public int Codigo_Status { get; set; }
        public string Descricao_Status { get; set; }
        public int Tipo_Ambiente { get; set; }
        public string Numero_Recibo { get; set; }
        public string Data_Hora_Recebimento { get; set; }
        public string Digest_Value { get; set; }
        public string XML_Autorizacao { get; set; }
    }
}
