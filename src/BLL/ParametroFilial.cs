/*
 * Derives the next note number and the next sequence number from stored last values, and writes
 * the sequence back.
 */
using System;
using DAL;
namespace BLL
{
    public class ParametroFilial
    {
        Int16 codigo { get; set; }
        String Nome { get; set; }
        int UltimaNota { get; set; }

        public static int getNumNota(Int16 filial)
        {
            return DAL.ParametroFilial.getUltimaNota(filial) + 1;
        }
        public static int getUltimaSequencia(){
            Int64 seq = DAL.ParametroFilial.getUltimaSeq;
            seq++;
            // int.Parse throws OverflowException once the incremented Int64 exceeds int.MaxValue.
            return int.Parse(seq.ToString());
        }
        public static void upUltimaSequencia(int seq)
        {
            DAL.ParametroFilial.upParametros(Int64.Parse(seq.ToString()));
        }
    }
}
