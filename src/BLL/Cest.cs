using System;

namespace BLL
{
    /// <summary>
    /// Código CEST com o NCM a que se aplica (tabela CEST).
    /// </summary>
    public class Cest
    {
        public Cest()
        {
            NCM = string.Empty;
            Nome = string.Empty;
            CEST = string.Empty;
        }

        public string NCM { get; set; }
        public string Nome { get; set; }
        public string CEST { get; set; }
    }
}
