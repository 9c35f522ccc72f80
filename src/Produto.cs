using System;

/// <summary>
/// Produto do cadastro (tabela Produtos), com os classificadores como objetos.
/// </summary>
public class Produto
{
    public Produto()
    {
        Classe = new Classe();
        Subclasse = new Subclasse();
        Grupo = new Grupo();
        Familia = new Familia();
        Tamanho = new BLL.Tamanho();
        Cor = new BLL.Cor { Nome = string.Empty };
        Codigo = string.Empty;
        Codigo_Ordenacao = string.Empty;
        Tipo = string.Empty;
        Nome = string.Empty;
        Nome_Nota = string.Empty;
        Unidade_Venda = string.Empty;
        NFe_NCM = string.Empty;
        CEST = string.Empty;
        Obs = string.Empty;
        Localizacao = string.Empty;
        Codigo_Fornecedor1 = string.Empty;
        Codigo_Fornecedor2 = string.Empty;
        plugin_cod1 = string.Empty;
        plugin_cod2 = string.Empty;
        plugin_cod3 = string.Empty;
        plugin_cod4 = string.Empty;
    }

    public string Codigo { get; set; }
    public string Codigo_Ordenacao { get; set; }
    public string Tipo { get; set; }
    public bool Fracionado { get; set; }
    public string Nome { get; set; }
    public string Nome_Nota { get; set; }
    public string Unidade_Venda { get; set; }
    public Classe Classe { get; set; }
    public Subclasse Subclasse { get; set; }
    public Grupo Grupo { get; set; }
    public Familia Familia { get; set; }
    public BLL.Tamanho Tamanho { get; set; }
    public BLL.Cor Cor { get; set; }
    public int Classe_Imposto { get; set; }
    public string NFe_NCM { get; set; }
    public string CEST { get; set; }
    public string Obs { get; set; }
    public string Localizacao { get; set; }
    public string Codigo_Fornecedor1 { get; set; }
    public string Codigo_Fornecedor2 { get; set; }
    public long Fornecedor1 { get; set; }
    public long Fornecedor2 { get; set; }
    public long Fornecedor3 { get; set; }
    public long Fornecedor4 { get; set; }
    public string plugin_cod1 { get; set; }
    public string plugin_cod2 { get; set; }
    public string plugin_cod3 { get; set; }
    public string plugin_cod4 { get; set; }
    public decimal Preco1 { get; set; }
    public decimal Preco2 { get; set; }
    public decimal Preco3 { get; set; }
    public decimal Preco4 { get; set; }
    public decimal Preco5 { get; set; }
    public decimal Preco6 { get; set; }
    public decimal Preco7 { get; set; }
    public decimal Preco8 { get; set; }
    public decimal Preco9 { get; set; }
    public decimal Preco10 { get; set; }
    public decimal Preco11 { get; set; }
    public decimal Preco12 { get; set; }
    public decimal Preco13 { get; set; }
    public decimal Preco14 { get; set; }
    public decimal Preco15 { get; set; }
    public decimal Custo1 { get; set; }
    public decimal Custo2 { get; set; }
    public decimal Custo3 { get; set; }
    public decimal Custo4 { get; set; }
    public decimal Custo5 { get; set; }
    public decimal Custo6 { get; set; }
    public decimal Custo7 { get; set; }
    public decimal Custo8 { get; set; }
    public decimal Custo9 { get; set; }
    public decimal Custo10 { get; set; }
    public decimal Medio1 { get; set; }
    public decimal Margem { get; set; }
    public decimal Estoque_Atual { get; set; }
    public decimal Estoque_Minimo { get; set; }
    public decimal Estoque_Ideal { get; set; }
    public decimal pluginCxQt { get; set; }
    public decimal pluginCx { get; set; }
    public short Filial { get; set; }
    public bool Inativo { get; set; }
    public bool Iniciado { get; set; }
    public DateTime Data_Cadastro { get; set; }
    public DateTime Data_Alteracao { get; set; }
    public DateTime Data_Alteracao_Preco { get; set; }
    public DateTime Ultima_Data { get; set; }
    public DateTime plugin_data_balanco { get; set; }

    /// <summary>
    /// Carrega o produto pelo código (DAL.Produtos.getProduto).
    /// </summary>
    public Produto getProduto(string codigo)
    {
        return new DAL.Produtos().getProduto(codigo);
    }
}
