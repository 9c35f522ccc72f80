using System;

namespace BLL
{
    /// <summary>
    /// Caixa (PDV) de uma filial, tabela Caixas.
    /// </summary>
    public class Caixas
    {
        public Caixas()
        {
            Nome = string.Empty;
            Operadores = string.Empty;
        }

        public short Filial { get; set; }
        public short Codigo { get; set; }
        public string Nome { get; set; }
        public bool Todos_Operadores { get; set; }
        public string Operadores { get; set; }
        public DateTime Data_Alteracao { get; set; }
        public int Ordem { get; set; }
    }
}
