using System;

/// <summary>
/// Linha do histórico de um número de série (tabela Series).
/// </summary>
public class ProdutoSerie
{
    public ProdutoSerie()
    {
        Filial = new Filial();
        Produto = new Produto();
        Serie = string.Empty;
        Descricao = string.Empty;
    }

    public Filial Filial { get; set; }
    public Produto Produto { get; set; }
    public string Serie { get; set; }
    public int Ordem { get; set; }
    public string Descricao { get; set; }
    public long Cliente { get; set; }
    public bool Disponivel { get; set; }
    public DateTime Data { get; set; }
    public int Sequencia { get; set; }
}
