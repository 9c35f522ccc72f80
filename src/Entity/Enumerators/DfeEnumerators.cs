using System.ComponentModel;

namespace Entity.Enumerators.DfeEnumerators
{
    /// <summary>
    /// Indicador da inscrição estadual do destinatário (indIEDest da NF-e).
    /// </summary>
    public enum TipoIe
    {
        [Description("1")]
        e67_Contribuinte,
        [Description("2")]
        e73_Isento,
        [Description("9")]
        e78_NaoContribuinte,
    }
}
