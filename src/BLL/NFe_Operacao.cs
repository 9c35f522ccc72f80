using System;

namespace BLL
{
    /// <summary>
    /// Operação fiscal de saída ou de entrada (Operacoes_Saida, Operacoes_Entrada).
    /// </summary>
    public class NFe_Operacao
    {
        public NFe_Operacao()
        {
            Tipo = "";
            Nome = string.Empty;
            Tipo_Estado = string.Empty;
        }

        /// <summary>
        /// A operação de saída (tipo 1) ou de entrada.
        /// </summary>
        public static NFe_Operacao get(int codigo, int tipo)
        {
            return tipo == 1 ? DAL.NFe_OperacaoDAL.getSaida(codigo) : DAL.NFe_OperacaoDAL.getEntrada(codigo);
        }

        /// <summary>
        /// Destino da operação (idDest): 1 dentro do estado, 2 fora do estado, 3 exterior. A NFC-e é
        /// sempre dentro do estado.
        /// </summary>
        public int getTipo_Estado(int modelo)
        {
            string t = (Tipo_Estado ?? "").Trim().ToUpper();
            if (modelo == 65) return 1;
            if (t == "2" || t.StartsWith("F") || t.StartsWith("I")) return 2;
            if (t == "3" || t.StartsWith("EX")) return 3;
            return 1;
        }

        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string Tipo_Estado { get; set; }
        public string Tipo { get; set; }
    }
}
