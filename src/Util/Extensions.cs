using System;
using System.ComponentModel;
using System.Globalization;

namespace Util.Extensions
{
    /// <summary>
    /// Conversões e testes usados na importação e na NF-e.
    /// </summary>
    public static class Conversoes
    {
        public static int toInt(this string valor)
        {
            int n;
            return int.TryParse(valor, out n) ? n : 0;
        }

        public static int toInt(this Enum valor)
        {
            return Convert.ToInt32(valor);
        }

        public static decimal toDecimal(this string valor)
        {
            decimal n;
            return decimal.TryParse(valor, NumberStyles.Number, CultureInfo.CurrentCulture, out n) ? n : 0;
        }

        public static bool isNotEmpty(this string valor)
        {
            return !string.IsNullOrWhiteSpace(valor);
        }

        public static bool isGreaterThanZero(this decimal valor)
        {
            return valor > 0;
        }

        public static bool isZero(this int valor)
        {
            return valor == 0;
        }

        public static decimal getRound(this decimal valor, int casas)
        {
            return Math.Round(valor, casas, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// O texto do atributo Description do valor, ou o nome do valor quando não tem.
        /// </summary>
        public static string toStringDescription(this Enum valor)
        {
            var campo = valor.GetType().GetField(valor.ToString());
            var atributos = campo == null ? null : (DescriptionAttribute[])campo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return atributos != null && atributos.Length > 0 ? atributos[0].Description : valor.ToString();
        }
    }
}
