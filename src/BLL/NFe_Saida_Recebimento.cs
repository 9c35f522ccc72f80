using System;

namespace BLL
{
    /// <summary>
    /// Parcela de uma nota fiscal (Saidas_Recebimento).
    /// </summary>
    public class NFe_Saida_Recebimento
    {
        public short Filial { get; set; }
        public int Sequencia { get; set; }
        public short Parcela { get; set; }
        public DateTime Vencimento { get; set; }
        public decimal Valor { get; set; }
        public string Tipo { get; set; }
    }
}
