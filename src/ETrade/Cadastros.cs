using System;
using System.Data.SqlClient;
using DAL;
using Entity;
using Entity.Enumerators.FinanceiroContaEnumerators;

namespace BLL
{
    /// <summary>
    /// Consultas de cadastro do ETrade usadas na importação das vendas, no banco da integração.
    /// </summary>
    internal static class ConsultaETrade
    {
        /// <summary>Lê a primeira linha do comando; devolve false quando não há.</summary>
        internal static bool Ler(string sql, Action<SqlDataReader> ler, params object[] parametros)
        {
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                SqlCommand cmd = new SqlCommand(sql, con);
                for (int i = 0; i < parametros.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)parametros[i], parametros[i + 1] ?? DBNull.Value);
                con.Open();
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.Read()) return false;
                    ler(dr);
                    return true;
                }
            }
        }
    }

    public static class FilialBLL
    {
        /// <summary>A filial pelo código (o ETrade pede também se carrega os dados completos; aqui vêm sempre).</summary>
        public static global::Filial get(int codigo, bool completa)
        {
            return global::Filial.get((short)codigo);
        }
    }

    public static class CidadesBLL
    {
        /// <summary>A cidade com os códigos do IBGE; códigos zero quando não está cadastrada.</summary>
        public static Cidades get(string uf, string cidade)
        {
            var c = new Cidades { UF = uf, Cidade = cidade };
            ConsultaETrade.Ler("SELECT Cidade, Estado, Cod_UF, Cod_Cidade FROM Cidades WHERE (Estado = @Estado) AND (Cidade = @Cidade)", dr =>
            {
                c.Cidade = dr[0].ToString();
                c.UF = dr[1].ToString();
                c.Cod_UF = int.Parse(dr[2].ToString());
                c.Cod_Cidade = int.Parse(dr[3].ToString());
            }, "@Estado", uf, "@Cidade", cidade);
            return c;
        }
    }

    public static class ClasseImpostoBLL
    {
        public static ClasseImposto getByCodigo(int codigo)
        {
            var c = new ClasseImposto();
            ConsultaETrade.Ler("SELECT Codigo, Nome FROM Classes_Imposto WHERE (Codigo = @Codigo)", dr =>
            {
                c.Codigo = int.Parse(dr[0].ToString());
                c.Nome = dr[1].ToString();
            }, "@Codigo", codigo);
            return c;
        }
    }

    public static class UnidadeMedidaBLL
    {
        /// <summary>
        /// A unidade cadastrada que corresponde ao texto do arquivo: a própria sigla, ou a sigla
        /// de que o texto é uma variação (UND, UNID, UNIDADE = UN; PÇ, PECA = PC; QUILO = KG;
        /// LITRO = LT); sem cadastro, a sigla normalizada.
        /// </summary>
        public static string checkPossibilidadesUNs(string unidade)
        {
            string un = (unidade ?? "").Trim().ToUpper();
            string sigla;
            switch (un)
            {
                case "UND": case "UNID": case "UNIDADE": case "UNI": case "": sigla = "UN"; break;
                case "PÇ": case "PECA": case "PEÇA": case "PCS": sigla = "PC"; break;
                case "QUILO": case "KILO": case "KGS": sigla = "KG"; break;
                case "LITRO": case "L": sigla = "LT"; break;
                default: sigla = un; break;
            }
            foreach (string candidata in new[] { un, sigla })
            {
                string achada = null;
                ConsultaETrade.Ler("SELECT Sigla FROM Unidades_Medida WHERE (Sigla = @Sigla)", dr => achada = dr[0].ToString(), "@Sigla", candidata);
                if (achada != null) return achada;
            }
            return sigla;
        }
    }

    public static class AdministradoraCartaoBLL
    {
        /// <summary>A administradora pelo código, só entre as de Pix quando o filtro pede; código 0 quando não há.</summary>
        public static AdministradoraCartao get(int codigo, AdministradoraCartaoEnumerators.FiltrarTipoPix filtro)
        {
            var a = new AdministradoraCartao();
            string sql = "SELECT Codigo, Nome FROM Administradoras_Cartao WHERE (Codigo = @Codigo)";
            if (filtro == AdministradoraCartaoEnumerators.FiltrarTipoPix.Pix)
                sql += " AND (Pix = 1)";
            ConsultaETrade.Ler(sql, dr =>
            {
                a.Codigo = int.Parse(dr[0].ToString());
                a.Nome = dr[1].ToString();
            }, "@Codigo", codigo);
            return a;
        }
    }

    public static class BancoBLL
    {
        public static Banco get(int codigo)
        {
            var b = new Banco();
            ConsultaETrade.Ler("SELECT Codigo, Nome FROM Bancos WHERE (Codigo = @Codigo)", dr =>
            {
                b.Codigo = int.Parse(dr[0].ToString());
                b.Nome = dr[1].ToString();
            }, "@Codigo", codigo);
            return b;
        }
    }

    public static class OperacaoBLL
    {
        public static Operacao get(int codigo)
        {
            var o = new Operacao { Tipo = "" };
            ConsultaETrade.Ler("SELECT Codigo, Nome, Tipo FROM Operacoes_Saida WHERE (Codigo = @Codigo)", dr =>
            {
                o.Codigo = int.Parse(dr[0].ToString());
                o.Nome = dr[1].ToString();
                o.Tipo = dr[2].ToString();
            }, "@Codigo", codigo);
            return o;
        }
    }

    public static class CaixaBLL
    {
        public static Caixa get(int codigo)
        {
            var c = new Caixa();
            ConsultaETrade.Ler("SELECT Codigo, Nome FROM Caixas WHERE (Codigo = @Codigo) ORDER BY Filial", dr =>
            {
                c.Codigo = int.Parse(dr[0].ToString());
                c.Nome = dr[1].ToString();
            }, "@Codigo", codigo);
            return c;
        }
    }

    public static class MovimentoDocumentoReferenciadoBLL
    {
        /// <summary>O documento referenciado pela chave de acesso; o modelo está nos dígitos 21 e 22.</summary>
        public static Movimento_DocumentoReferenciado createDocumentoReferenciado(string chave)
        {
            int modelo = 0;
            if (chave.Length == 44)
                int.TryParse(chave.Substring(20, 2), out modelo);
            return new Movimento_DocumentoReferenciado { Chave_Acesso = chave, Modelo = modelo };
        }
    }

    public static class ProdutoBLL
    {
        /// <summary>O produto pelo código; sem código quando não está cadastrado.</summary>
        public static Entity.Produto get(string codigo)
        {
            var p = new Entity.Produto();
            ConsultaETrade.Ler("SELECT Codigo, Nome, Unidade_Venda, NFe_NCM, Classe_Imposto, Codigo_Fornecedor1, Codigo_Fornecedor2, EAN FROM Produtos WHERE (Codigo = @Codigo)", dr =>
            {
                p.Codigo = dr[0].ToString();
                p.Nome = dr[1].ToString();
                p.Unidade = dr[2].ToString();
                p.NCM = dr[3].ToString();
                p.ClasseImposto = ClasseImpostoBLL.getByCodigo(int.Parse("0" + dr[4].ToString()));
                p.Codigo_Fabricante1 = dr[5].ToString();
                p.Codigo_Fabricante2 = dr[6].ToString();
                p.Codigo_EAN = dr[7].ToString();
            }, "@Codigo", codigo);
            return p;
        }

        /// <summary>
        /// Grava o produto: altera o cadastro que já existe, senão inclui. As duas opções do ETrade
        /// (gravar preços e estoque) não se aplicam ao que a importação grava.
        /// </summary>
        public static void save(Entity.Produto p, bool precos, bool estoque)
        {
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                con.Open();
                SqlCommand existe = new SqlCommand("SELECT COUNT(Codigo) FROM Produtos WHERE (Codigo = @Codigo)", con);
                existe.Parameters.AddWithValue("@Codigo", p.Codigo);
                string sql = Convert.ToInt32(existe.ExecuteScalar()) > 0
                    ? "UPDATE Produtos SET Nome = @Nome, Nome_Nota = @Nome, Unidade_Venda = @Unidade, NFe_NCM = @NCM, Classe_Imposto = @Classe_Imposto, " +
                      "Codigo_Fornecedor1 = @Fab1, Codigo_Fornecedor2 = @Fab2, EAN = @EAN, Data_Alteracao = @Data WHERE (Codigo = @Codigo)"
                    : "INSERT INTO Produtos (Codigo, Codigo_Ordenacao, Tipo, Nome, Nome_Nota, Unidade_Venda, NFe_NCM, Classe_Imposto, Codigo_Fornecedor1, Codigo_Fornecedor2, EAN, " +
                      "Data_Cadastro, Data_Alteracao, Data_Alteracao_Preco) VALUES (@Codigo, @Codigo, 'N', @Nome, @Nome, @Unidade, @NCM, @Classe_Imposto, @Fab1, @Fab2, @EAN, @Data, @Data, @Data)";
                SqlCommand cmd = new SqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@Codigo", p.Codigo);
                cmd.Parameters.AddWithValue("@Nome", (object)p.Nome ?? "");
                cmd.Parameters.AddWithValue("@Unidade", (object)p.Unidade ?? "");
                cmd.Parameters.AddWithValue("@NCM", (object)p.NCM ?? "");
                cmd.Parameters.AddWithValue("@Classe_Imposto", p.ClasseImposto.Codigo);
                cmd.Parameters.AddWithValue("@Fab1", (object)p.Codigo_Fabricante1 ?? "");
                cmd.Parameters.AddWithValue("@Fab2", (object)p.Codigo_Fabricante2 ?? "");
                cmd.Parameters.AddWithValue("@EAN", (object)p.Codigo_EAN ?? "");
                cmd.Parameters.AddWithValue("@Data", DateTime.Now);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
