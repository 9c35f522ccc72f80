using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    public class RelLucratividadeAcumulada
    {
        public long CodigoGrupo { get; set; }
        public string NomeGrupo { get; set; }
        public int Qtde { get; set; }
        public decimal Vendas { get; set; }
        public decimal VendasPercent { get; set; }
        public decimal RentMes { get; set; }
        public decimal PercRentAtual { get; set; }
        public decimal RentAcum { get; set; }
        public decimal PercRentAcum { get; set; }
        public decimal Margem { get; set; }
        public string Tipo_Mov { get; set; }
        public decimal Custo { get; set; }

        public static Predicate<RelLucratividadeAcumulada> FindPredicate(RelLucratividadeAcumulada rfc1)
        {
            return delegate (RelLucratividadeAcumulada rfc2)
            {
                return (rfc1.CodigoGrupo == rfc2.CodigoGrupo);
            };
        }

        public static List<RelLucratividadeAcumulada> listLucratividadeAcumulada(short filial, DateTime datain, DateTime datafn, string tipo)
        {
            List<RelLucratividadeAcumulada> resultado = DAL.RelLucratividadeAcumulada.listLucratividadeAcumulada(filial, datain, datafn, tipo);

            List<RelLucratividadeAcumulada> agrupamento = new List<RelLucratividadeAcumulada>();
            decimal total_RentMes = 0;
            decimal total_Vendas = 0;
            decimal RentAcm = 0;

            foreach (RelLucratividadeAcumulada lucra in resultado)
            {
                total_RentMes += lucra.RentMes;
                total_Vendas += lucra.Vendas;
            }

            foreach (RelLucratividadeAcumulada lucra in resultado)
            {
                if (agrupamento.Find(FindPredicate(lucra)) == null) { agrupamento.Add(lucra); }
                else
                {
                    foreach (RelLucratividadeAcumulada rfc in agrupamento)
                    {
                        if (rfc.CodigoGrupo == lucra.CodigoGrupo)
                        {
                            rfc.Custo += lucra.Custo;
                            rfc.Qtde += lucra.Qtde;
                            rfc.Vendas += lucra.Vendas;
                            rfc.RentMes += lucra.RentMes;
                        }
                    }
                }
            }


            agrupamento = agrupamento.OrderByDescending(c => c.RentMes).ToList();

            foreach (RelLucratividadeAcumulada rfc in agrupamento)
            {
                if ((total_Vendas > decimal.Zero) && (total_RentMes > decimal.Zero) && (rfc.Vendas > decimal.Zero))
                {
                    string parseo = ((rfc.RentMes / total_RentMes) * 100).ToString("n");
                    rfc.PercRentAtual = Decimal.Parse(parseo);

                    parseo = ((rfc.Vendas / total_Vendas) * 100).ToString("n");
                    rfc.VendasPercent = Decimal.Parse(parseo);

                    RentAcm += rfc.RentMes;
                    rfc.RentAcum = RentAcm;

                    parseo = ((rfc.RentAcum / total_RentMes) * 100).ToString("n");
                    rfc.PercRentAcum = Decimal.Parse(parseo);

                    decimal margemVendaCusto = rfc.Vendas - rfc.Custo;
                    parseo = ((margemVendaCusto / rfc.Vendas) * 100).ToString("n");
                    rfc.Margem = Decimal.Parse(parseo);
                }
            }
            return agrupamento;
        }
    }
}
