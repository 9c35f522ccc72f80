namespace BLL
{
    public class Tamanho
    {
        public short Codigo { get; set; }
        public string Nome { get; set; }
    }
}
