using System;

namespace BLL
{
    /// <summary>
    /// Conta a pagar, tabela Contas_Pagar.
    /// </summary>
    public class Contas_Pagar
    {
        public Contas_Pagar()
        {
            Identificador = string.Empty;
            Filial_Nome = string.Empty;
            Fornecedor_Nome = string.Empty;
            Nota = string.Empty;
            Hora_Criacao = string.Empty;
            Descricao = string.Empty;
            Origem_Tipo = string.Empty;
            Origem_Selecao = string.Empty;
            Origem_Tabela = string.Empty;
            Link_Tipo = string.Empty;
            Link_Selecao = string.Empty;
            Link_Tabela = string.Empty;
            Motivo_Cancelamento = string.Empty;
            Num_Recibo = string.Empty;
        }

        public int ID { get; set; }
        public string Identificador { get; set; }
        public short Filial { get; set; }
        public string Filial_Nome { get; set; }
        public long Fornecedor { get; set; }
        public string Fornecedor_Nome { get; set; }
        public int Sequencia { get; set; }
        public string Nota { get; set; }
        public DateTime Data_Criacao { get; set; }
        public string Hora_Criacao { get; set; }
        public short Plano_Contas3 { get; set; }
        public DateTime Data_Competencia { get; set; }
        public bool Cheque_Pre { get; set; }
        public DateTime Emissao { get; set; }
        public DateTime Vencimento { get; set; }
        public DateTime Vencimento_Original { get; set; }
        public string Descricao { get; set; }
        public decimal Valor { get; set; }
        public decimal Desconto { get; set; }
        public decimal Juros { get; set; }
        public decimal Multa { get; set; }
        public decimal Valor_Pago { get; set; }
        public DateTime Data_Pagamento { get; set; }
        public bool Conta_Prevista { get; set; }
        public DateTime Data_Alteracao { get; set; }
        public string Origem_Tipo { get; set; }
        public string Origem_Selecao { get; set; }
        public string Origem_Tabela { get; set; }
        public string Link_Tipo { get; set; }
        public string Link_Selecao { get; set; }
        public string Link_Tabela { get; set; }
        public short Usuario { get; set; }
        public bool Renegociado { get; set; }
        public bool Efetivado { get; set; }
        public DateTime Dt_Efetivado { get; set; }
        public bool Usado_Pagar_Compra { get; set; }
        public bool Usado_Pagar_Conta { get; set; }
        public bool Conta_Cancelada { get; set; }
        public string Motivo_Cancelamento { get; set; }
        public bool Usado_Credito_Fornec { get; set; }
        public decimal Valor_Credito_Fornec { get; set; }
        public string Num_Recibo { get; set; }
        public short Centro_Custo_Div { get; set; }
    }
}
