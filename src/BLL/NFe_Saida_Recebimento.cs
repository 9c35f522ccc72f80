using System;

namespace BLL
{
    /// <summary>
    /// Parcela de uma nota fiscal (Saidas_Recebimento).
    /// </summary>
    public class NFe_Saida_Recebimento
    {
        public NFe_Saida_Recebimento()
        {
            Tipo = string.Empty;
        }

        /// <summary>As parcelas a prazo de uma venda.</summary>
        public static System.Collections.Generic.List<NFe_Saida_Recebimento> listAll(short filial, int seq)
        {
            return DAL.NFe_Saida_RecebimentoDAL.listBySequencia(filial, seq);
        }

        /// <summary>Número da duplicata: número da nota e parcela, como na fatura do contas a receber.</summary>
        public string getNum_Duplicata(string nota)
        {
            return nota + "/" + Parcela.ToString();
        }

        public short Filial { get; set; }
        public int Sequencia { get; set; }
        public short Parcela { get; set; }
        public DateTime Vencimento { get; set; }
        public decimal Valor { get; set; }
        public string Tipo { get; set; }
    }
}
