namespace BLL
{
    public class Relatorio_Comissao_Produto
    {
        public string Tipo { get; set; }
        public global::Produto Produto { get; set; }
        public decimal Qtde_Saida { get; set; }
        public decimal Valor_Total_Saida { get; set; }
        public decimal Qtde_Entrada { get; set; }
        public decimal Valor_Total_Entrada { get; set; }

        public Relatorio_Comissao_Produto()
        {
            Tipo = string.Empty;
            Produto = new global::Produto();
            Qtde_Saida = decimal.Zero;
            Valor_Total_Saida = decimal.Zero;
            Qtde_Entrada = decimal.Zero;
            Valor_Total_Entrada = decimal.Zero;
        }

        public decimal Valor_Unit
        {
            get
            {
                //caso o somente qtde saida > 0
                if (Qtde_Saida > decimal.Zero)
                    return Valor_Total_Saida / Qtde_Saida;
                else if (Qtde_Entrada > decimal.Zero)
                    return Valor_Total_Entrada / Qtde_Entrada;
                else
                    return decimal.Zero;
            }
        }

        public decimal Valor_Total
        {
            get
            {
                //caso o somente qtde saida > 0
                if (Qtde_Saida > decimal.Zero)
                    return Valor_Total_Saida;
                else if (Qtde_Entrada > decimal.Zero)
                    return Valor_Total_Entrada;
                else
                    return decimal.Zero;
            }
        }
    }
}
