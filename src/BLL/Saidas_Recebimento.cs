using System;

namespace BLL
{
    /// <summary>
    /// Forma de recebimento de uma venda (tabela Saidas_Recebimento).
    /// </summary>
    public class Saidas_Recebimento
    {
        public Saidas_Recebimento()
        {
            Tipo = string.Empty;
            Cheque = string.Empty;
            Nome = string.Empty;
            Agencia = string.Empty;
            Conta = string.Empty;
            Descricao_Geral = string.Empty;
            Tipo_Parcela = string.Empty;
        }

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
