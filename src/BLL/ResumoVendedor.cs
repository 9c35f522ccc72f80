using System;
using System.Collections.Generic;

namespace BLL
{
    public class ResumoVendedor
    {
        public short CodigoVendedor { get; set; }
        public string Vendedor { get; set; }
        public decimal TotalVendas { get; set; }

        public static List<ResumoVendedor> listResumoVendedor()
        {
            DateTime date_Main = DateTime.Now.Date;
            string month_DataAnt = date_Main.Month.ToString();
            string year_DataAnt = date_Main.Year.ToString();
            DateTime data_in = DateTime.Parse("1/" + month_DataAnt + "/" + year_DataAnt);

            DateTime data_Main = DateTime.Now.Date;

            DateTime dataprox = data_Main.AddMonths(1);
            DateTime data_out = DateTime.Parse("1/" + dataprox.Month.ToString() + "/" + dataprox.Year.ToString()).AddDays(-1);

            List<ResumoVendedor> lista = new DAL.ResumoVendedor().listResumoVendedor(data_in, data_out);
            foreach (ResumoVendedor resumo in lista)
            {
                resumo.TotalVendas = DAL.ResumoVendedor.getTotalVendaPorVend(data_in, data_out, resumo.CodigoVendedor);
            }
            lista.Sort(new BLL.ResumoVendedorSorting(BLL.ResumoVendedorSorting.SortType.TotalVendasDESC));

            return lista;
        }

        public static List<ResumoVendedor> listResumoVendedorDia()
        {
            System.DateTime date = System.DateTime.Now.Date;

            List<ResumoVendedor> lista = new DAL.ResumoVendedor().listResumoVendedor(date, date);
            foreach (ResumoVendedor resumo in lista)
            {
                resumo.TotalVendas = DAL.ResumoVendedor.getTotalVendaPorVend(date, date, resumo.CodigoVendedor);
            }
            lista.Sort(new BLL.ResumoVendedorSorting(BLL.ResumoVendedorSorting.SortType.TotalVendasDESC));

            return lista;
        }
    }

    public class ResumoVendedorSorting : System.Collections.Generic.IComparer<BLL.ResumoVendedor>
    {
        private BLL.ResumoVendedorSorting.SortType _sortType;

        public ResumoVendedorSorting(BLL.ResumoVendedorSorting.SortType sortType)
        {
            _sortType = sortType;
        }

        public enum SortType
        {
            VendedorASC,
            TotalVendasASC,
            VendedorDESC,
            TotalVendasDESC,
        }

        public int Compare(BLL.ResumoVendedor x, BLL.ResumoVendedor y)
        {
            switch (_sortType)
            {
                case BLL.ResumoVendedorSorting.SortType.VendedorASC:
                    return x.Vendedor.CompareTo(y.Vendedor);

                case BLL.ResumoVendedorSorting.SortType.TotalVendasASC:
                    return x.TotalVendas.CompareTo(y.TotalVendas);

                case BLL.ResumoVendedorSorting.SortType.VendedorDESC:
                    return y.Vendedor.CompareTo(x.Vendedor);

                case BLL.ResumoVendedorSorting.SortType.TotalVendasDESC:
                    return y.TotalVendas.CompareTo(x.TotalVendas);

                default:
                    return 0;
            }
        }
    }
}
