/// <summary>
/// Classificador do produto (tabela Classes).
/// </summary>
public class Classe
{
    public Classe()
    {
        Nome = string.Empty;
    }

    public short Codigo { get; set; }
    public string Nome { get; set; }
}
