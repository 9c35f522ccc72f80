using System;
using System.Collections.Generic;

namespace BLL
{
    /// <summary>
    /// Cabeçalho de uma medição (cobrança periódica de locação), tabela plugin_Medicoes.
    /// </summary>
    public class Medicoes
    {
        public Medicoes()
        {
            FormaPagamento = string.Empty;
            OutrasDespNome = string.Empty;
            Obra = string.Empty;
            Observacoes = string.Empty;
        }

        public int ID { get; set; }
        public long Cliente { get; set; }
        public DateTime DataIN { get; set; }
        public DateTime DataFN { get; set; }
        public DateTime DataCadastro { get; set; }
        public DateTime DataEmissao { get; set; }
        public int NumNF { get; set; }
        public string FormaPagamento { get; set; }
        public DateTime Vencimento { get; set; }
        public string OutrasDespNome { get; set; }
        public decimal OutrasDesp { get; set; }
        public decimal Desconto { get; set; }
        public string Obra { get; set; }
        public string Observacoes { get; set; }

        /// <summary>Inclui a medição e devolve o número que ela recebeu.</summary>
        public static int set(Medicoes m)
        {
            return DAL.Medicoes.setMedicao(m);
        }

        public static void up(Medicoes m)
        {
            DAL.Medicoes.upMedicao(m);
        }

        public static Medicoes get(int id)
        {
            return DAL.Medicoes.get(id);
        }

        /// <summary>As medições do cliente cujo período começa entre as datas.</summary>
        public static List<Medicoes> list(long cliente, DateTime datain, DateTime datafn)
        {
            return DAL.Medicoes.listMedicoes(cliente, datain, datafn);
        }

        /// <summary>A soma dos itens da medição.</summary>
        public static decimal getTotal(int id)
        {
            return DAL.Medicoes.getTotalValor(id);
        }

        /// <summary>Apaga a medição com os seus itens.</summary>
        public static void del(int id)
        {
            DAL.Medicoes.delMedicaoItens(id);
            DAL.Medicoes.delMedicao(id);
        }
    }
}
