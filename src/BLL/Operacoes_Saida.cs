/*
 * Holds an operation's code, name and Tipo, and loads one by code through the DAL class of the
 * same name.
 */
using System;
using DAL;
namespace BLL
{
    public class Operacoes_Saida
    {
        public Int16 Codigo { get; set; }
        public String Nome { get; set; }
        public String Tipo { get; set; }
        public static Operacoes_Saida getOperacao_Saida(Int16 codigo)
        {
            return DAL.Operacoes_Saida.getOperacao_Saida(codigo);
        }
    }
}
