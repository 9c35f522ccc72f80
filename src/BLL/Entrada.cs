using System;

namespace BLL
{
    /// <summary>
    /// Cabeçalho de uma entrada (pedido de compra ou devolução) da tabela Entradas.
    /// </summary>
    public class Entrada
    {
        public Entrada()
        {
            Fornecedor__Nome = string.Empty;
            Tipo_Operacao = string.Empty;
            Pedido = string.Empty;
        }

        public Int16 Filial { get; set; }
        public int Sequencia { get; set; }
        public DateTime Data { get; set; }
        public long Fornecedor { get; set; }
        public string Fornecedor__Nome { get; set; }
        public string Tipo_Operacao { get; set; }
        public string Pedido { get; set; }
    }
}
