using System;

namespace BLL
{
    /// <summary>
    /// Dados fiscais da filial emitente (Parametros_Filial, NFe_Parametros, NFe_Certificados).
    /// </summary>
    public class NFe_Filial
    {
        public int NFe_Numero { get; set; }
        public int NFCe_Numero { get; set; }
        public string NFCe_Token { get; set; }
        public string NFCe_Seq_Token { get; set; }
        public short NFe_Parametro { get; set; }
        public string Obs1 { get; set; }
        public string Obs2 { get; set; }
        public string Obs3 { get; set; }
        public string Obs4 { get; set; }
        public short Codigo { get; set; }
        public string Nome { get; set; }
        public string CNPJ { get; set; }
        public string Impressora { get; set; }
        public string Tam_QRCode { get; set; }
        public string Razao_Social { get; set; }
        public string Endereco_Completo { get; set; }
        public string Bairro { get; set; }
        public string Telefone { get; set; }
        public string Endereco { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public string CEP { get; set; }
        public string InscricaoEstadual { get; set; }
        public bool Optante_Simples { get; set; }
        public string NFe_Cert_Serie { get; set; }
        public int Ambiente { get; set; }
        public string NFe_Serie { get; set; }
        public string Cod_CRT { get; set; }
    }
}
