using System.Collections.Generic;

namespace BLL
{
    public class Rel_Fechamento_Comissionado
    {
        public short Filial { get; set; }
        public System.DateTime Data { get; set; }
        public string Produto__Codigo { get; set; }
        public string Produto__Nome { get; set; }
        public long Cliente__Codigo { get; set; }
        public string Cliente__Nome { get; set; }
        public int Sequencia { get; set; }
        public decimal Qtde { get; set; }
        public decimal Valor { get; set; }
        public decimal Comissao { get; set; }
        public decimal Comissao_Perc { get; set; }
        public string Observacao { get; set; }

        public Rel_Fechamento_Comissionado()
        {
            Filial = 0;
            Data = new System.DateTime(1900, 1, 1);
            Produto__Codigo = string.Empty;
            Produto__Nome = string.Empty;
            Cliente__Codigo = 0;
            Cliente__Nome = string.Empty;
            Sequencia = 0;
            Qtde = decimal.Zero;
            Valor = decimal.Zero;
            Comissao = decimal.Zero;
            Comissao_Perc = decimal.Zero;
        }

        public static List<Rel_Fechamento_Comissionado> listVendas(System.DateTime datain, System.DateTime datafn, long comissionado)
        {
            List<Rel_Fechamento_Comissionado> resultado = DAL.Rel_Fechamento_ComissionadoDAL.listVendas(datain, datafn, comissionado);
            foreach (Rel_Fechamento_Comissionado item in resultado)
            {
                item.Comissao = (item.Comissao_Perc / 100) * item.Valor;
            }
            return resultado;
        }

        public static List<Rel_Fechamento_Comissionado> listDevolucoes(System.DateTime datain, System.DateTime datafn, long comissionado)
        {
            Fornecedor forn = Fornecedor.getFornecedor(comissionado.ToString());
            List<Rel_Fechamento_Comissionado> resultado = DAL.Rel_Fechamento_ComissionadoDAL.listDevolucoes(datain, datafn, comissionado);
            foreach (Rel_Fechamento_Comissionado item in resultado)
            {
                item.Comissao_Perc = forn.Comissao;
                item.Comissao = (item.Comissao_Perc / 100) * item.Valor;
            }

            List<Rel_Fechamento_Comissionado> devolucao_troca = DAL.Rel_Fechamento_ComissionadoDAL.listTrocas(datain, datafn);
            foreach (Rel_Fechamento_Comissionado item in devolucao_troca)
            {
                if (item.Observacao.Length > 15)
                {
                    string retirado = item.Observacao.Substring(15, item.Observacao.Length - 15);
                    if (retirado.Length > 0)
                    {
                        long codigo = BLL.Saidas.getComissionadoSaida(item.Filial, int.Parse(retirado));
                        if (codigo == comissionado)
                        {
                            item.Comissao_Perc = forn.Comissao;
                            item.Comissao = (item.Comissao_Perc / 100) * (item.Valor);
                            resultado.Add(item);
                        }
                    }
                }
            }

            return resultado;
        }
    }
}
