using System;

namespace BLL
{
    /// <summary>
    /// Forma de recebimento de uma venda (tabela Saidas_Recebimento).
    /// </summary>
    public class Saidas_Recebimento
    {
        public short Filial { get; set; }
        public int Sequencia { get; set; }
        public string Tipo { get; set; }
        public short Ordem { get; set; }
        public DateTime Bom_Para { get; set; }
        public decimal Valor { get; set; }
        public short Parcelas { get; set; }
        public short Banco { get; set; }
        public string Cheque { get; set; }
        public string Nome { get; set; }
        public string Agencia { get; set; }
        public string Conta { get; set; }
        public string Descricao_Geral { get; set; }
        public string Tipo_Parcela { get; set; }
    }
}
