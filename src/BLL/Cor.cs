using System;
using System.Collections.Generic;
namespace BLL
{
    public class Cor
    {
        public short Codigo { get; set; }
        public string Nome { get; set; }

        public void save()
        {            
            if (DAL.Cor.valid(Codigo))
                DAL.Cor.update(this);
            else
                DAL.Cor.insert(this);                
        }
        public static Cor get(short codigo)
        {
            return DAL.Cor.get(codigo);
        }
        public static List<Cor> list(DateTime data_alteracao, string con)
        {
            return DAL.Cor.list(data_alteracao, con);
        }
    }
}
