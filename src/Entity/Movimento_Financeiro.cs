using System;
using System.ComponentModel;

namespace Entity
{
    /// <summary>
    /// Forma de pagamento (parcela) de um movimento do ETrade.
    /// </summary>
    public class Movimento_Financeiro
    {
        public const string Pix = "X";

        public enum TIPO
        {
            [Description(Movimento_Financeiro.Pix)]
            Pix,
        }

        public Movimento_Financeiro()
        {
            AdministradoraCartao = new AdministradoraCartao();
            Banco = new Banco();
            Tipo = string.Empty;
            Parcelamento_Numero = string.Empty;
        }

        public int Filial { get; set; }
        public int Sequencia { get; set; }
        public int Linha { get; set; }
        public string Tipo { get; set; }
        public decimal Valor { get; set; }
        public DateTime Vencimento { get; set; }
        public string Parcelamento_Numero { get; set; }
        public AdministradoraCartao AdministradoraCartao { get; set; }
        public Banco Banco { get; set; }
        public int Cartao_Qtde { get; set; }
    }
}
