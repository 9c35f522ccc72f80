/// <summary>
/// Classificador do produto (tabela Grupos).
/// </summary>
public class Grupo
{
    public Grupo()
    {
        Nome = string.Empty;
    }

    public short Codigo { get; set; }
    public string Nome { get; set; }
}
