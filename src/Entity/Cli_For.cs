namespace Entity
{
    /// <summary>
    /// Cliente ou fornecedor do ETrade (tabela Cli_For do banco ETrade).
    /// </summary>
    public class Cli_For
    {
        public Cli_For()
        {
            Tipo = "C";
            FisicaJuridica = string.Empty;
            Nome = string.Empty;
            Fantasia = string.Empty;
            Endereco = string.Empty;
            Numero = string.Empty;
            Complemento = string.Empty;
            Bairro = string.Empty;
            Cidade = string.Empty;
            UF = string.Empty;
            CEP = string.Empty;
            CNPJ = string.Empty;
            Inscricao = string.Empty;
            Tipo_IE = string.Empty;
            Fone1 = string.Empty;
            Email = string.Empty;
            EmailNFe = string.Empty;
        }

        /// <summary>
        /// Nível de validação do cadastro ao gravar.
        /// </summary>
        public enum VALIDACAO_CADASTRO_CLIENTE
        {
            e0_Simples,
        }

        public long Codigo { get; set; }
        public string Tipo { get; set; }
        public string FisicaJuridica { get; set; }
        public string Nome { get; set; }
        public string Fantasia { get; set; }
        public string Endereco { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public string CEP { get; set; }
        public string CNPJ { get; set; }
        public string Inscricao { get; set; }
        public string Tipo_IE { get; set; }
        public string Fone1 { get; set; }
        public string Email { get; set; }
        public string EmailNFe { get; set; }
    }
}
