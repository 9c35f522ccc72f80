/// <summary>
/// Classificador do produto (tabela SubClasses).
/// </summary>
public class Subclasse
{
    public Subclasse()
    {
        Nome = string.Empty;
    }

    public short Codigo { get; set; }
    public string Nome { get; set; }
}
