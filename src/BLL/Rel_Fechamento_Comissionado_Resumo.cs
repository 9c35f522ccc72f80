namespace BLL
{
    public class Rel_Fechamento_Comissionado_Resumo
    {
        public decimal Vendas__Total { get; set; }
        public decimal Vendas__Comissao { get; set; }
        public decimal Devolucao__Total { get; set; }
        public decimal Devolucao__Comissao { get; set; }
        public decimal Resultado__Total { get; set; }
        public decimal Resultado__Comissao { get; set; }
    }
}
