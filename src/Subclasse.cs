/// <summary>
/// Classificador do produto (tabela SubClasses).
/// </summary>
public class Subclasse
{
    public short Codigo { get; set; }
    public string Nome { get; set; }
}
