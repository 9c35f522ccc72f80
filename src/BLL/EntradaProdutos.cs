using System;

namespace BLL
{
    /// <summary>
    /// Linha de produto de uma entrada (Entradas_Produtos), com o produto e o fornecedor da compra.
    /// </summary>
    public class EntradaProdutos
    {
        public EntradaProdutos()
        {
            Produto = string.Empty;
            Nome = string.Empty;
            NCM = string.Empty;
            ProdutoObs = string.Empty;
            Codigo_Grade = string.Empty;
            FornNome = string.Empty;
            FornEstado = string.Empty;
        }

        public int Sequencia { get; set; }
        public DateTime Data { get; set; }
        public string Produto { get; set; }
        public string Nome { get; set; }
        public string NCM { get; set; }
        public string ProdutoObs { get; set; }
        public Int16 ProdutoClasseImposto { get; set; }
        public string Codigo_Grade { get; set; }
        public Int16 Cor { get; set; }
        public decimal Qtde { get; set; }
        public decimal PUnit { get; set; }
        public long FornCod { get; set; }
        public string FornNome { get; set; }
        public string FornEstado { get; set; }
    }
}
