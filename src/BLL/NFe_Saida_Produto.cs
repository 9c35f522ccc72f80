using System;

namespace BLL
{
    /// <summary>
    /// Item de uma nota fiscal, com os impostos da linha.
    /// </summary>
    public class NFe_Saida_Produto
    {
        public NFe_Saida_Produto()
        {
            Produto = new NFe_Produto();
        }

        public NFe_Produto Produto { get; set; }
        public int Filial { get; set; }
        public int Sequencia { get; set; }
        public int Linha { get; set; }
        public decimal Qtde { get; set; }
        public decimal Valor_Unit { get; set; }
        public decimal Valor_Total { get; set; }
        public decimal Desconto { get; set; }
        public decimal Base_ICMS { get; set; }
        public decimal Valor_ICMS { get; set; }
        public decimal Base_ICMS_ST { get; set; }
        public decimal Valor_ICMS_ST { get; set; }
        public decimal Valor_PIS { get; set; }
        public decimal Valor_COFINS { get; set; }
        public decimal Valor_Aprox_Trib { get; set; }
        public decimal Valor_Frete { get; set; }
        public string Produto__Codigo_Sem_Grade { get; set; }
        public short Produto__Tamanho { get; set; }
        public short Produto__Cor { get; set; }
        public string Produto_Complemento { get; set; }
        public decimal Margem_Valor_Agregado { get; set; }
        public decimal Perc_ICMS_ST { get; set; }
        public decimal Perc_Cred_ICMS_SN { get; set; }
        public decimal Valor_Cred_ICMS_SN { get; set; }
        public decimal Perc_ICMS { get; set; }
        public decimal Base_IPI { get; set; }
        public decimal Perc_IPI { get; set; }
        public decimal Valor_IPI { get; set; }
        public decimal Despesa_Acessoria { get; set; }
        public decimal Preco_Final { get; set; }
    }
}
