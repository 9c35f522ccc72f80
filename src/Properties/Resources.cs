using System.Drawing;

namespace pluginv3.Properties
{
    /// <summary>
    /// Recursos do plugin. O logo do cupom é uma imagem em branco, no lugar do logo da loja.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap logo
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("pluginv3.Properties.logo.png")); }
        }
    }
}
