using System;
using System.Collections.Generic;

namespace BLL
{
    public class FechamentoCaixa
    { 
        public int Sequencia { get; set; }
        public string ClienteNome { get; set; }
        public short Funcionario { get; set; }
        public DateTime Data { get; set; }
        public DateTime DataRecebimento { get; set; }
        public decimal ValorBruto { get; set; }         //Valor da venda/venda parcela
        public decimal ValorRecebido { get; set; }
        public decimal Recebe_Dinheiro { get; set; }
        public decimal Recebe_Cheque { get; set; }
        public decimal Recebe_Cartao { get; set; }
        public decimal Recebe_Parcelado { get; set; }
        public decimal Recebe_Outros { get; set; }  
        public decimal Recebimento_Parcelas { get; set; }  
        public string TipoRecebimento { get; set; }  

        public static List<FechamentoCaixa> listVendas(Int16 caixa, DateTime data)
        {
            List<FechamentoCaixa> listVendas = DAL.FechamentoCaixa.listVendas(caixa, data);
            foreach (FechamentoCaixa venda in listVendas)
            {
                if (venda.Recebe_Dinheiro > 0) venda.TipoRecebimento = " D ";
                if (venda.Recebe_Cheque > 0) venda.TipoRecebimento += " C ";
                if (venda.Recebe_Parcelado > 0) venda.TipoRecebimento += " P ";
                if (venda.Recebe_Cartao > 0) venda.TipoRecebimento += " T ";
            }

            List<FechamentoCaixa> listRecebimentos = DAL.FechamentoCaixa.listRecebimentos(caixa, data);
            foreach (FechamentoCaixa venda in listRecebimentos)
            {
                if (venda.Recebe_Dinheiro > 0) venda.TipoRecebimento = " D ";
                if (venda.Recebe_Cheque > 0) venda.TipoRecebimento += " C ";
                if (venda.Recebe_Parcelado > 0) venda.TipoRecebimento += " P ";
                if (venda.Recebe_Cartao > 0) venda.TipoRecebimento += " T ";
                if (venda.Recebe_Outros > 0) venda.TipoRecebimento += " O ";
                listVendas.Add(venda);
            }



            return listVendas;
        }

    }
}
