namespace Entity
{
    /// <summary>Produto do cadastro do ETrade (tabela Produtos).</summary>
    public class Produto
    {
        public Produto()
        {
            ClasseImposto = new ClasseImposto();
            Codigo = string.Empty;
            Nome = string.Empty;
            Unidade = string.Empty;
            NCM = string.Empty;
            Codigo_Fabricante1 = string.Empty;
            Codigo_Fabricante2 = string.Empty;
            Codigo_EAN = string.Empty;
        }

        public string Codigo { get; set; }
        public string Nome { get; set; }
        public string Unidade { get; set; }
        public string NCM { get; set; }
        public ClasseImposto ClasseImposto { get; set; }
        public string Codigo_Fabricante1 { get; set; }
        public string Codigo_Fabricante2 { get; set; }
        public string Codigo_EAN { get; set; }
    }

    /// <summary>Classe de imposto (tabela Classes_Imposto).</summary>
    public class ClasseImposto
    {
        public ClasseImposto()
        {
            Nome = string.Empty;
        }

        public int Codigo { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>Administradora de cartão ou de Pix (tabela Administradoras_Cartao).</summary>
    public class AdministradoraCartao
    {
        public AdministradoraCartao()
        {
            Nome = string.Empty;
        }

        public int Codigo { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>Banco (tabela Bancos).</summary>
    public class Banco
    {
        public Banco()
        {
            Nome = string.Empty;
        }

        public int Codigo { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>Operação de venda ou de entrada (tabela Operacoes_Saida).</summary>
    public class Operacao
    {
        public Operacao()
        {
            Nome = string.Empty;
            Tipo = string.Empty;
        }

        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string Tipo { get; set; }
    }

    /// <summary>Caixa (PDV) da filial (tabela Caixas).</summary>
    public class Caixa
    {
        public Caixa()
        {
            Nome = string.Empty;
        }

        public int Codigo { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>Cidade com os códigos do IBGE (tabela Cidades).</summary>
    public class Cidades
    {
        public Cidades()
        {
            Cidade = string.Empty;
            UF = string.Empty;
        }

        public string Cidade { get; set; }
        public string UF { get; set; }
        public int Cod_Cidade { get; set; }
        public int Cod_UF { get; set; }
    }

    /// <summary>Documento fiscal referenciado por um movimento (chave de acesso de 44 dígitos).</summary>
    public class Movimento_DocumentoReferenciado
    {
        public Movimento_DocumentoReferenciado()
        {
            Chave_Acesso = string.Empty;
        }

        public string Chave_Acesso { get; set; }
        public int Modelo { get; set; }
    }
}
