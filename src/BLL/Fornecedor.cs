using Entity;
using System;
using System.Collections.Generic;

namespace BLL
{
    public class Fornecedor
    {
        public Int64 Codigo { get; set; }
        public String Tipo { get; set; }
        public String Fisica_Juridica { get; set; }
        public String Nome { get; set; }
        public String Fantasia { get; set; }
        public String Endereco { get; set; }
        public String Complemento { get; set; }
        public String Bairro { get; set; }
        public String Cidade { get; set; }
        public String Estado { get; set; }
        public String CEP { get; set; }
        public String CNPJ { get; set; }
        public String Inscricao { get; set; }
        public String Fone_1 { get; set; }
        public String Fone_2 { get; set; }
        public String Fax { get; set; }
        public Boolean Bloqueado { get; set; }
        public Boolean Inativo { get; set; }
        public String email { get; set; }
        public String email_Financeiro { get; set; }
        public DateTime Data_Cadastro { get; set; }
        public DateTime Data_Alteracao { get; set; }
        public String Email_NFe { get; set; }
        public Decimal Comissao { get; set; }

        public Fornecedor()
        {
            this.Codigo = 0;
            this.Tipo = "C";
            this.Fisica_Juridica = "F";
            this.Nome = string.Empty;
            this.Fantasia = string.Empty;
            this.Endereco = string.Empty;
            this.Complemento = string.Empty;
            this.Bairro = string.Empty;
            this.Cidade = string.Empty;
            this.Estado = string.Empty;
            this.CEP = string.Empty;
            this.CNPJ = string.Empty;
            this.Inscricao = string.Empty;
            this.Fone_1 = string.Empty;
            this.Fone_2 = string.Empty;
            this.Fax = string.Empty;
            this.Bloqueado = false;
            this.Inativo = false;
            this.email = string.Empty;
            this.email_Financeiro = string.Empty;
            this.Data_Cadastro = System.DateTime.Now;
            this.Data_Alteracao = System.DateTime.Now;
            this.Email_NFe = String.Empty;
            this.Comissao = 0;


        }

        public string getEmail_NFe
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Email_NFe)) return this.Email_NFe;
                else if (!string.IsNullOrEmpty(this.email)) return this.email;
                else return string.Empty;
            }
        }

        public void save(string conx)
        {
            if (DAL.Fornecedor.valid(this.Codigo, conx))
                DAL.Fornecedor.update(this, conx);
            else
                DAL.Fornecedor.insert(this, conx);
        }

        // Função para pegar um clientes especifico 
        /// <summary>
        /// converte um cliente vindo da cli_for (lanrovel5) para ser utilizado no plugin Cheques
        /// </summary>
        /// <param name="codigo">codigo do cli_for</param>
        public static Fornecedor converterCli_For__Fornecedor(long codigo)
        {
            Entity.Cli_For clifor_lanrovel5 = Cli_ForBLL.get(codigo);
            Fornecedor fornecedor = new Fornecedor();

            if (clifor_lanrovel5.Codigo > 0)
            {
                fornecedor.Codigo = clifor_lanrovel5.Codigo;
                fornecedor.Nome = clifor_lanrovel5.Nome;
                fornecedor.Fisica_Juridica = clifor_lanrovel5.FisicaJuridica;
                fornecedor.Endereco = clifor_lanrovel5.Endereco;
                fornecedor.Bairro = clifor_lanrovel5.Bairro;
                fornecedor.Cidade = clifor_lanrovel5.Cidade;
                fornecedor.Estado = clifor_lanrovel5.UF;
                fornecedor.CEP = clifor_lanrovel5.CEP;
                fornecedor.CNPJ = clifor_lanrovel5.CNPJ;
                fornecedor.Fone_1 = clifor_lanrovel5.Fone1;
                fornecedor.email = clifor_lanrovel5.Email;
                fornecedor.Fantasia = clifor_lanrovel5.Fantasia;
                fornecedor.Tipo = clifor_lanrovel5.Tipo;
                fornecedor.Inscricao = clifor_lanrovel5.Inscricao;
                fornecedor.Email_NFe = clifor_lanrovel5.EmailNFe;
            }
            return fornecedor;
        }

        public static Fornecedor getFornecedor(string tcodigo)
        {
            Fornecedor myCliente = new Fornecedor();

            int tipo = ConfiguracaoPluginBLL.Integracao;
            Int64 codigo = Int64.Parse(tcodigo);

            if (tipo == 0)
                myCliente = new DAL.Fornecedor().getFornecedor(codigo);
            else if (tipo == 1)
                myCliente = converterCli_For__Fornecedor(codigo);

            return myCliente;
        }

        public static List<Fornecedor> listFornecedor(Int64 codigo)
        {
            List<Fornecedor> lstCliente = new List<Fornecedor>();

            Fornecedor fornecedorSingular = new DAL.Fornecedor().getFornecedor(codigo);
            lstCliente.Add(fornecedorSingular);

            return lstCliente;
        }

        public static List<Fornecedor> getAllClientes()
        {
            return new DAL.Fornecedor().getAll("C");
        }
        public static List<Fornecedor> listAllComissionados()
        {
            return new DAL.Fornecedor().getAll("A");
        }

        public static List<Fornecedor> listComissionadosPorNome(String nome)
        {
            return new DAL.Fornecedor().listNome(nome, "A");
        }

        public static void setCaixaSacado(Fornecedor o)
        {
            if (DAL.Fornecedor.valCaixaSacadoExiste(o.Codigo.ToString()))
            {
                o.Nome = valString(o.Nome, 39);
                o.Endereco = valString(o.Endereco, 39);
                o.Bairro = valString(o.Bairro, 14);
                o.Cidade = valString(o.Cidade, 14);

                o.CNPJ = o.CNPJ.Replace(".", "").Replace("/", "").Replace("-", "");
                if (string.IsNullOrWhiteSpace(o.CNPJ))
                {
                    o.CNPJ = "00000000000";
                    o.Fisica_Juridica = "J";
                }
                o.CEP = o.CEP.Replace("-", "");
                if (string.IsNullOrWhiteSpace(o.CEP)) o.CEP = "00000000";

                DAL.Fornecedor.setCaixaSacado(o);
            }
        }

        public static string valString(string str, int tammax)
        {
            if (str.Length >= tammax)
            {
                str = str.Substring(0, tammax - 1);
            }

            return str;
        }

        /// <summary>
        /// Retorna os for/cli alterados a partir de uma data 
        /// </summary>
        public static List<Fornecedor> list(DateTime data_alteracao, string con)
        {
            return DAL.Fornecedor.list(data_alteracao, con);
        }

        public static void upTabelaPrecoObrigatoria()
        {
            DAL.Fornecedor.upTabelaPrecoObrigatoria();
        }

        /// <summary>
        /// Retorna o CNPJ no formato de gravação
        /// </summary>
        public string getFormatCNPJ
        {
            get
            {
                if (this.CNPJ != null)
                    return this.CNPJ.Replace(".", "").Replace("-", "").Replace("/", "").Replace(",", "");
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Retorna a imscrição estadual no formato de gravação
        /// </summary>
        public string getFormatInscricaoEstadual
        {
            get
            {
                return this.Inscricao.Replace(".", "").Replace("-", "").Replace(",", "").Trim();
            }
        }

        /// <summary>
        /// Retonra o telefone no formato de gravação
        /// </summary>
        public string getFormatTelefone
        {
            get
            {
                return this.Fone_1.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "").Trim();
            }
        }

        public string getFormatCEP
        {
            get
            {
                return this.CEP.Replace("-", "");
            }
        }

        /// <summary>
        /// Separa apenas o nome da rua sem o numero que vem junto
        /// ex: isso é um teste, 666
        /// </summary>
        public string Endereco_SemNumero
        {
            get
            {
                int b = this.Endereco.IndexOf(',');
                if (b == -1 || b == this.Endereco.Length)
                    return this.Endereco.Trim();
                else
                {
                    string a = this.Endereco.Substring(0, b);
                    return a.Trim();
                }
            }
        }

        /// <summary>
        /// Retorna apenas o número da casa sem o nome da rua que vem junto
        /// ex: isso é um teste, 666
        /// </summary>
        public string Num
        {
            get
            {
                int b = this.Endereco.IndexOf(',');
                if (b == -1 || b == this.Endereco.Length)
                    return ".";
                else
                {
                    string a = this.Endereco.Substring(b + 1, this.Endereco.Length - 1 - b);
                    return a.Replace(" ", string.Empty).Replace(".", "").Replace("-", "").Replace("/", "").Replace(",", "").Trim();
                }
            }
        }

        public static Cli_For getOrSet(Cli_For forn)
        {

            Cli_ForBLL.save(forn);
            return Cli_ForBLL.get(forn.Codigo);
        }
    }
}
