using System;
using System.Data.SqlClient;
using DAL;
using Entity;

namespace BLL
{
    /// <summary>
    /// Cadastro de clientes e fornecedores do ETrade, na tabela Cli_For do banco da integração.
    /// </summary>
    public static class Cli_ForBLL
    {
        const string Colunas = "Codigo, Tipo, Fisica_Juridica, Nome, Fantasia, Endereco, Numero, Complemento, Bairro, Cidade, Estado, CEP, CNPJ, Inscricao, Tipo_IE, Fone_1, email, Email_NFe";

        /// <summary>
        /// O cadastro pelo código; um Cli_For com Codigo 0 quando não existe.
        /// </summary>
        public static Cli_For get(long codigo)
        {
            Cli_For c = new Cli_For();
            ConsultaETrade.Ler("SELECT " + Colunas + " FROM Cli_For WHERE (Codigo = @Codigo)", dr =>
            {
                c.Codigo = long.Parse(dr[0].ToString());
                c.Tipo = dr[1].ToString();
                c.FisicaJuridica = dr[2].ToString();
                c.Nome = dr[3].ToString();
                c.Fantasia = dr[4].ToString();
                c.Endereco = dr[5].ToString();
                c.Numero = dr[6].ToString();
                c.Complemento = dr[7].ToString();
                c.Bairro = dr[8].ToString();
                c.Cidade = dr[9].ToString();
                c.UF = dr[10].ToString();
                c.CEP = dr[11].ToString();
                c.CNPJ = dr[12].ToString();
                c.Inscricao = dr[13].ToString();
                c.Tipo_IE = dr[14].ToString();
                c.Fone1 = dr[15].ToString();
                c.Email = dr[16].ToString();
                c.EmailNFe = dr[17].ToString();
            }, "@Codigo", codigo);
            return c;
        }

        /// <summary>
        /// Grava o cadastro depois de validá-lo: a validação simples exige o nome. O ETrade pede
        /// também se atualiza um cadastro existente; aqui ele sempre é atualizado.
        /// </summary>
        public static void save(Cli_For c, Cli_For.VALIDACAO_CADASTRO_CLIENTE validacao, bool atualizar)
        {
            if (string.IsNullOrWhiteSpace(c.Nome))
                throw new Exception("O cliente " + c.Codigo + " está sem nome.");
            save(c);
        }

        /// <summary>
        /// Grava o cadastro: altera o que já existe com o mesmo código, senão inclui.
        /// </summary>
        public static void save(Cli_For c)
        {
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                con.Open();
                SqlCommand existe = new SqlCommand("SELECT COUNT(Codigo) FROM Cli_For WHERE (Codigo = @Codigo)", con);
                existe.Parameters.AddWithValue("@Codigo", c.Codigo);
                string sql = Convert.ToInt32(existe.ExecuteScalar()) > 0
                    ? "UPDATE Cli_For SET Tipo = @Tipo, Fisica_Juridica = @Fisica_Juridica, Nome = @Nome, Fantasia = @Fantasia, Endereco = @Endereco, " +
                      "Numero = @Numero, Complemento = @Complemento, Bairro = @Bairro, Cidade = @Cidade, Estado = @Estado, CEP = @CEP, CNPJ = @CNPJ, " +
                      "Inscricao = @Inscricao, Tipo_IE = @Tipo_IE, Fone_1 = @Fone_1, email = @email, Email_NFe = @Email_NFe, Data_Alteracao = @Data WHERE (Codigo = @Codigo)"
                    : "INSERT INTO Cli_For (" + Colunas + ", Data_Cadastro, Data_Alteracao) VALUES (@Codigo, @Tipo, @Fisica_Juridica, @Nome, @Fantasia, @Endereco, " +
                      "@Numero, @Complemento, @Bairro, @Cidade, @Estado, @CEP, @CNPJ, @Inscricao, @Tipo_IE, @Fone_1, @email, @Email_NFe, @Data, @Data)";
                SqlCommand cmd = new SqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@Codigo", c.Codigo);
                cmd.Parameters.AddWithValue("@Tipo", (object)c.Tipo ?? "C");
                cmd.Parameters.AddWithValue("@Fisica_Juridica", (object)c.FisicaJuridica ?? "");
                cmd.Parameters.AddWithValue("@Nome", (object)c.Nome ?? "");
                cmd.Parameters.AddWithValue("@Fantasia", (object)c.Fantasia ?? "");
                cmd.Parameters.AddWithValue("@Endereco", (object)c.Endereco ?? "");
                cmd.Parameters.AddWithValue("@Numero", (object)c.Numero ?? "");
                cmd.Parameters.AddWithValue("@Complemento", (object)c.Complemento ?? "");
                cmd.Parameters.AddWithValue("@Bairro", (object)c.Bairro ?? "");
                cmd.Parameters.AddWithValue("@Cidade", (object)c.Cidade ?? "");
                cmd.Parameters.AddWithValue("@Estado", (object)c.UF ?? "");
                cmd.Parameters.AddWithValue("@CEP", (object)c.CEP ?? "");
                cmd.Parameters.AddWithValue("@CNPJ", (object)c.CNPJ ?? "");
                cmd.Parameters.AddWithValue("@Inscricao", (object)c.Inscricao ?? "");
                cmd.Parameters.AddWithValue("@Tipo_IE", (object)c.Tipo_IE ?? "");
                cmd.Parameters.AddWithValue("@Fone_1", (object)c.Fone1 ?? "");
                cmd.Parameters.AddWithValue("@email", (object)c.Email ?? "");
                cmd.Parameters.AddWithValue("@Email_NFe", (object)c.EmailNFe ?? "");
                cmd.Parameters.AddWithValue("@Data", DateTime.Now);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
