using System;

namespace BLL
{
    /// <summary>
    /// Dados fiscais da filial emitente (Parametros_Filial, NFe_Parametros, NFe_Certificados).
    /// </summary>
    public class NFe_Filial
    {
        public NFe_Filial()
        {
            NFCe_Token = string.Empty;
            NFCe_Seq_Token = string.Empty;
            Obs1 = string.Empty;
            Obs2 = string.Empty;
            Obs3 = string.Empty;
            Obs4 = string.Empty;
            Nome = string.Empty;
            CNPJ = string.Empty;
            Impressora = string.Empty;
            Tam_QRCode = string.Empty;
            Razao_Social = string.Empty;
            Endereco_Completo = string.Empty;
            Bairro = string.Empty;
            Telefone = string.Empty;
            Cidade = string.Empty;
            UF = string.Empty;
            CEP = string.Empty;
            InscricaoEstadual = string.Empty;
            NFe_Cert_Serie = string.Empty;
            NFe_Serie = string.Empty;
            Cod_CRT = string.Empty;
        }

        public static NFe_Filial get(short codigo)
        {
            return DAL.NFe_FilialDAL.get(codigo);
        }

        /// <summary>O logradouro: a parte de Endereco_Completo antes da vírgula.</summary>
        public string Endereco
        {
            get { return Parte(0); }
        }

        /// <summary>O número, depois da vírgula de Endereco_Completo ("S/N" quando não há).</summary>
        public string Num
        {
            get { return Parte(1); }
        }

        /// <summary>O complemento, depois do " - " que segue o número.</summary>
        public string Comp
        {
            get { return Parte(2); }
        }

        // Endereco_Completo no formato "Rua, número - complemento".
        private string Parte(int i)
        {
            string completo = Endereco_Completo ?? "";
            int virgula = completo.IndexOf(',');
            if (virgula < 0)
                return i == 0 ? completo.Trim() : i == 1 ? "S/N" : "";
            string resto = completo.Substring(virgula + 1);
            int traco = resto.IndexOf(" - ");
            string numero = (traco < 0 ? resto : resto.Substring(0, traco)).Trim();
            if (i == 0) return completo.Substring(0, virgula).Trim();
            if (i == 1) return numero.Length > 0 ? numero : "S/N";
            return traco < 0 ? "" : resto.Substring(traco + 3).Trim();
        }

        private static string Digitos(string s)
        {
            return System.Text.RegularExpressions.Regex.Replace(s ?? "", "[^0-9]", "");
        }

        public string getFormatCNPJ { get { return Digitos(CNPJ); } }
        public string getFormatCEP { get { return Digitos(CEP); } }
        public string getFormatTelefone { get { return Digitos(Telefone); } }

        /// <summary>A inscrição estadual só com os dígitos, ou ISENTO.</summary>
        public string getFormatInscricaoEstadual
        {
            get { return (InscricaoEstadual ?? "").Trim().ToUpper() == "ISENTO" ? "ISENTO" : Digitos(InscricaoEstadual); }
        }

        /// <summary>Os códigos do IBGE da cidade e da UF da filial.</summary>
        public NFe_Cidades Cidades
        {
            get { return NFe_Cidades.get(UF, Cidade); }
        }

        /// <summary>
        /// O certificado digital da filial no repositório pessoal (MY) do usuário, pelo número de
        /// série gravado em NFe_Certificados; null quando não está instalado.
        /// </summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate2 getCertificado
        {
            get
            {
                var store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly | System.Security.Cryptography.X509Certificates.OpenFlags.OpenExistingOnly);
                try
                {
                    var achados = store.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySerialNumber, (NFe_Cert_Serie ?? "").Replace(" ", ""), false);
                    return achados.Count > 0 ? achados[0] : null;
                }
                finally
                {
                    store.Close();
                }
            }
        }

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
