namespace BLL
{
    public class Tamanho
    {
        public Tamanho()
        {
            Nome = string.Empty;
        }

        public short Codigo { get; set; }
        public string Nome { get; set; }
    }
}
