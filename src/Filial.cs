using System;

/// <summary>
/// Filial (tabela Parametros_Filial).
/// </summary>
public class Filial
{
    public Int16 Codigo { get; set; }
    public string Nome { get; set; }
    public string CNPJ { get; set; }

    public static Filial get(Int16 codigo)
    {
        return DAL.Filiais.get(codigo);
    }
}
