using System;

namespace BLL
{
    /// <summary>
    /// Linha de produto de uma venda (tabela Saidas_Produtos).
    /// </summary>
    public class Saidas_Produtos
    {
        public Saidas_Produtos()
        {
            Codigo = string.Empty;
            Tabela_Preco = string.Empty;
            CodigoSemGrade = string.Empty;
            Tipo_ICMS = string.Empty;
            plugin_Obs = string.Empty;
        }

        public short Filial { get; set; }
        public int Sequencia { get; set; }
        public short Linha { get; set; }
        public string Codigo { get; set; }
        public string Tabela_Preco { get; set; }
        public short Vendedor { get; set; }
        public short Vendedor2 { get; set; }
        public decimal Qtde { get; set; }
        public decimal Preco_Unit { get; set; }
        public decimal Preco_Total { get; set; }
        public decimal Desconto_Perc { get; set; }
        public decimal Desconto_Valor { get; set; }
        public decimal Preco_com_Desc { get; set; }
        public decimal Preco_Final { get; set; }
        public string CodigoSemGrade { get; set; }
        public decimal Preco_Tabela { get; set; }
        public decimal Custo_Unitario { get; set; }
        public decimal Custo_Total { get; set; }
        public int Classe_Imposto { get; set; }
        public decimal Valor_Frete { get; set; }
        public decimal Despesa_Acessoria { get; set; }
        public long Comissionado { get; set; }
        public short Digitos_Preco { get; set; }
        public string Tipo_ICMS { get; set; }
        public decimal plugin_QtdeExata { get; set; }
        public string plugin_Obs { get; set; }
    }
}
