namespace BLL
{
    public class Item_Rel_Analise_Estoque
    {
        public short filial { get; set; }
        public decimal valor { get; set; }
    }
}
