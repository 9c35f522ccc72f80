namespace pluginv3
{
    /// <summary>
    /// O plugin é uma biblioteca: Program guarda o que os arquivos leem dele.
    /// </summary>
    public static class Program
    {
        public static string VersionETrade
        {
            get { return typeof(Program).Assembly.GetName().Version.ToString(); }
        }
    }
}
