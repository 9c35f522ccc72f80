using System;

namespace BLL
{
    /// <summary>
    /// Movimento do dia de um caixa, tabela Caixas_Dia.
    /// </summary>
    public class Caixas_Dia
    {
        public Caixas_Dia()
        {
            Hora = string.Empty;
            Tipo = string.Empty;
            Ref_Interna = string.Empty;
            Descricao = string.Empty;
            Detalhe = string.Empty;
            Descricao_Outros = string.Empty;
            Link_Tipo = string.Empty;
            Link_Selecao = string.Empty;
            Link_Tabela = string.Empty;
            Forma_Pagamento = string.Empty;
        }

        public int ID { get; set; }
        public int Ordem { get; set; }
        public short Ordem_Det { get; set; }
        public short Filial { get; set; }
        public short Caixa { get; set; }
        public DateTime Data { get; set; }
        public string Hora { get; set; }
        public short Turno { get; set; }
        public string Tipo { get; set; }
        public short Funcionario { get; set; }
        public string Ref_Interna { get; set; }
        public string Descricao { get; set; }
        public string Detalhe { get; set; }
        public decimal Saldo_Anterior { get; set; }
        public decimal Conta_Cliente { get; set; }
        public decimal Dinheiro { get; set; }
        public decimal Vales { get; set; }
        public decimal Cheques { get; set; }
        public decimal Cheques_Pre { get; set; }
        public decimal Cartoes_Vista { get; set; }
        public decimal Cartoes_Prazo { get; set; }
        public decimal Parcelamento { get; set; }
        public decimal Outros { get; set; }
        public string Descricao_Outros { get; set; }
        public decimal Total_Conta_Cliente { get; set; }
        public decimal Total_Dinheiro { get; set; }
        public decimal Total_Vales { get; set; }
        public decimal Total_Cheques { get; set; }
        public decimal Total_Cheques_Pre { get; set; }
        public decimal Total_Cartoes_Vista { get; set; }
        public decimal Total_Cartoes_Prazo { get; set; }
        public decimal Total_Parcelamento { get; set; }
        public decimal Total_Outros { get; set; }
        public decimal Saldo_Final { get; set; }
        public string Link_Tipo { get; set; }
        public string Link_Selecao { get; set; }
        public string Link_Tabela { get; set; }
        public string Forma_Pagamento { get; set; }
    }
}
