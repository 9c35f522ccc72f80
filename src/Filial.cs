using System;

/// <summary>
/// Filial (tabela Parametros_Filial).
/// </summary>
public class Filial
{
    public Filial()
    {
        Nome = string.Empty;
        CNPJ = string.Empty;
    }

    public Int16 Codigo { get; set; }
    public string Nome { get; set; }
    public string CNPJ { get; set; }

    public static Filial get(Int16 codigo)
    {
        return DAL.Filiais.get(codigo);
    }

    /// <summary>Os códigos do IBGE da cidade da filial.</summary>
    public BLL.NFe_Cidades Cidades
    {
        get { return BLL.NFe_Filial.get(Codigo).Cidades; }
    }

    /// <summary>O certificado digital da filial (ver BLL.NFe_Filial.getCertificado).</summary>
    public System.Security.Cryptography.X509Certificates.X509Certificate2 getCertificado()
    {
        return BLL.NFe_Filial.get(Codigo).getCertificado;
    }

    /// <summary>O ambiente da NF-e da filial (1 produção, 2 homologação), o mesmo para os dois modelos.</summary>
    public int getNFe_Ambiente(Entity.Movimento_NFe.MODELO modelo)
    {
        return BLL.NFe_Filial.get(Codigo).Ambiente;
    }
}
