/// <summary>
/// Classificador do produto (tabela Familias).
/// </summary>
public class Familia
{
    public Familia()
    {
        Nome = string.Empty;
    }

    public short Codigo { get; set; }
    public string Nome { get; set; }
}
