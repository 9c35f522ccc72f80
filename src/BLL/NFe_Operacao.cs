using System;

namespace BLL
{
    /// <summary>
    /// Operação fiscal de saída ou de entrada (Operacoes_Saida, Operacoes_Entrada).
    /// </summary>
    public class NFe_Operacao
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string Tipo_Estado { get; set; }
        public string Tipo { get; set; }
    }
}
