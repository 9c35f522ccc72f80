using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BLL
{
    public class Contas_Receber_Retornos
    {
        public DateTime Data { get; set; }
        public string NumRetorno { get; set; }
                

        public static List<Contas_Receber_Retornos> listRetornoCaixa(DateTime datain, DateTime datafn)
        {
            return DAL.Contas_Receber.listRetornoCaixa(datain, datafn);
        }
        private static List<string> listNossoNumRetorno(string numret)
        {
            return DAL.Contas_Receber.listNossoNumRetorno(numret);
        }
        public static List<Contas_Receber_Caixa> listBoletasRetorno(string numret)
        {
            List<Contas_Receber_Caixa> l = new List<Contas_Receber_Caixa>();
            List<string> n = listNossoNumRetorno(numret);
            foreach (string i in n)
            {
                var o = DAL.Contas_Receber.getCaixaTitulo(i);
                o.NossoNum = i;
                if (string.IsNullOrEmpty(o.NumDoc))
                    o.Flag = "3";
                else
                {
                    o.Sequencia = getSeq(o.NumDoc);
                    o.Parcela = getParcela(o.NumDoc);
                    o.Flag = (o.Sequencia == 0) ? "2" : getFlag(o.Sequencia, o.Parcela);
                }
                l.Add(o);
            }
            return l;
        }
        private static bool valNumDoc(string numdoc)
        {
            bool retorno = false;
            int hifen = numdoc.IndexOf("-");
            int barra = numdoc.IndexOf("/");
            int s = barra - hifen;
            if (s == 2)
                retorno = true;
            else
                retorno = false;
            return retorno;
        }
        private static long getSeq(string numdoc)
        {
            long seq = 0;
            if (valNumDoc(numdoc))
            {
                int hifen = numdoc.IndexOf("-");
                if (hifen != -1)
                {
                    var t = numdoc.Substring(0, hifen);
                    try
                    {
                        seq = long.Parse(t);
                    }
                    catch
                    {
                        seq = 0;
                    }
                }
            }
            return seq;
        }
        private static short getParcela(string numdoc)
        {
            short l = 0;
            int hifen = numdoc.IndexOf("-");
            if (hifen != -1)
            {
                int barra = numdoc.IndexOf("/");
                if (barra != -1)
                {
                    int s = numdoc.Length - numdoc.IndexOf("/");
                    if (s > -1)
                    {
                        hifen++;
                        string parcs = numdoc.Substring(numdoc.IndexOf("/") + 1, s - 1);
                        try
                        {
                            l = short.Parse(parcs);
                        }
                        catch (Exception)
                        {
                            l = 0;
                        }
                    }
                }
            }
            return l;
        }
        private static string getFlag(long seq, short parcela)
        {
            return DAL.Contas_Receber.valContaExiste(1, seq, parcela);
        }        
    }
}
