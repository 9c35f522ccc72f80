using System;

namespace Entity
{
    /// <summary>
    /// Item de um movimento do ETrade.
    /// </summary>
    public class Movimento_Produto
    {
        public Movimento_Produto()
        {
            Filial = new global::Filial();
            Produto = new Produto();
            Tipo = string.Empty;
        }

        public Guid Ide { get; set; }
        public global::Filial Filial { get; set; }
        public int Sequencia { get; set; }
        public int Linha { get; set; }
        public int Vendedor { get; set; }
        public Produto Produto { get; set; }
        public string Tipo { get; set; }
        public decimal Qtde { get; set; }
        public decimal Valor_Unit { get; set; }
        public decimal Valor_Total { get; set; }
        public decimal Desc_Valor { get; set; }
        public decimal Valor_Final { get; set; }
        public decimal Valor_Aprox_Trib { get; set; }
    }
}
