/*
 * Generates, lists, edits and deletes the billing items of a measurement. listMedicoes first
 * rebuilds the items for a client and date range, then reads them back from DAL.Medicoes. For each
 * returned or still-open rental, setMedicaoItens decides whether to save it. For each record it
 * saves, it moves the start up to the range start and derives quantity, unit, unit price and
 * total. calcQuantidade, calcUnidade and getValorUnit share one 29-day threshold, so a saved item
 * is either one month or a count of days.
 */
using System;
using System.Collections.Generic;

namespace BLL
{
    public class MedicoesItens
    {
        public int ID { get; set; }

        public int MedicaoID { get; set; }

        public int Ordem { get; set; }

        public int Item { get; set; }

        public String Produto { get; set; }

        public decimal Qtde { get; set; }

        public String Unidade { get; set; }

        public String Equipamento { get; set; }

        public String Contrato { get; set; }

        public DateTime DataIN { get; set; }

        public DateTime DataFN { get; set; }

        public decimal ValorUnit { get; set; }

        public decimal ValorTotal { get; set; }

        public String Tabela { get { return "MES"; } }

        public String Pedido { get; set; }

        public bool Concluido { get; set; }

        public DateTime Data_Proximo_Acerto { get; set; }
        public decimal TotalLocado { get; set; }

        /// <summary>
        /// Pedido starts as an empty string rather than null.
        /// </summary>
        public MedicoesItens() {
            Pedido = "";
        }

        /// <summary>
        /// A concluded item needs Contrato to be a whole number, or int.Parse throws
        /// FormatException. An item that is not concluded yields DateTime.MinValue.
        /// </summary>
        public DateTime getDataAcerto {
            get
            {
                if (this.Concluido)
                    return DAL.Medicoes.getData_Ultimo_Acerto(
                        int.Parse(this.Contrato), 
                        this.Produto);
                else
                    return default(DateTime);
            }
        }

        public static List<MedicoesItens> listMedicoes
                (long cliente, int medicaoid, DateTime datain, DateTime datafn) {
            // Items are written before the read, so the returned list includes the items just
            // generated.
            setMedicaoItens(cliente, medicaoid, datain, datafn);
            return DAL.Medicoes.listMedicoesItens(medicaoid);
        }

        public static List<MedicoesItens> listMedicoesItens(int medicao) {
            return DAL.Medicoes.listMedicoesItens(medicao);
        }

        /// <summary>
        /// After the delete, each remaining item, in list order, is passed to
        /// DAL.Medicoes.upMedicaoItem with a running count that starts at 1.
        /// </summary>
        public static void delMedicaoItens(int medicao, int id) {
            int _novoItem = 1;
            DAL.Medicoes.delMedicaoItem(id);

            List<MedicoesItens> _medicoes = DAL.Medicoes.listMedicoesItens(medicao);
            foreach (MedicoesItens _itm in _medicoes) {
                DAL.Medicoes.upMedicaoItem(medicao, _novoItem, _itm.Item);
                _novoItem++;
            }
        }

        public static void upMedicaoItem(int medicao, int id, decimal valorunit, 
            decimal valortotal, String pedido, int qtde, string unidade) {
            DAL.Medicoes.
                upMedicaoItem(medicao, id, valorunit, valortotal, pedido, qtde, unidade);
        }

        #region Métodos Privados

        private static void setMedicaoItens
                (long cliente, int medicaoid, DateTime datain, DateTime datafn) {
            
            // New items are numbered after this value. _last grows for every record read, saved or
            // not, so saved numbers can skip values.
            int _last = DAL.Medicoes.getLastMedicaoItem(medicaoid);
            DAL.Medicoes.delMedicaoItemQtMaior(medicaoid);

            List<MedicoesItens> _listadevolvidas = 
                DAL.Medicoes.listMedicoesDevolvidas(cliente, datain, datafn);
            foreach (MedicoesItens _md in _listadevolvidas) {
                bool _process = true;
                _last++;
                
                // A returned record with TotalLocado above 1 is always saved. Otherwise the result
                // of validMedicaoItem decides, and the record is saved only when that result is
                // false.
                if(_md.TotalLocado > 1)
                    _process = false;
                else
                    _process = DAL.Medicoes.validMedicaoItem
                        (medicaoid, _md.Contrato, _md.Produto);
                if (!_process) {
                    _md.Item = _last;
                    _md.MedicaoID = medicaoid;
                    // The start is clipped before quantity, unit and price are derived, so all
                    // three count from the later of the stored start and the range start. DataFN
                    // is left as stored.
                    _md.DataIN = getDataInicial(_md.DataIN, datain);
                    _md.Qtde = calcQuantidade(_md.DataIN, _md.DataFN);
                    _md.Unidade = calcUnidade(_md.DataIN, _md.DataFN);
                    _md.ValorUnit = getValorUnit
                        (_md.Produto, _md.DataIN, _md.DataFN, _md.TotalLocado);
                    _md.ValorTotal = _md.Qtde * _md.ValorUnit;
                    DAL.Medicoes.setMedicaoItem(_md);
                }
            }

            List<MedicoesItens> _listaabertas =
                DAL.Medicoes.listMedicoesAbertas(cliente, datain, datafn);
            foreach (MedicoesItens _ma in _listaabertas) {
                _last++;
                bool _process = true;
                if (_ma.TotalLocado > 1)
                {
                    // For open rentals with TotalLocado above 1, TotalLocado is replaced by the
                    // value returned here for that contract and product up to datafn. That
                    // replacement then scales the unit price.
                    var totalLocado = 
                        DAL.Medicoes.validMedicaoItemQtSaldo
                        (int.Parse(_ma.Contrato),
                        _ma.Produto, datafn);
                    _process = false;
                    _ma.TotalLocado = totalLocado;
                    // A concluded item whose new total is 0 is saved only when its last settlement
                    // date falls after datafn. Every other case in this branch is saved.
                    if (_ma.Concluido && totalLocado == 0)
                    {
                        _process = true;

                        if (_ma.getDataAcerto <= datafn)
                            _process = true;
                        else
                            _process = false;
                    }
                }
                else
                {
                    _process = DAL.Medicoes.validMedicaoItem
                                (medicaoid, _ma.Contrato, _ma.Produto);
                    // A concluded item settled on or before datafn is always skipped, whatever
                    // validMedicaoItem returned.
                    if (_ma.Concluido)
                    {
                        if (_ma.getDataAcerto <= datafn)
                            _process = true;
                    }
                }
                if (!_process) { 
                    _ma.Item = _last;
                    _ma.MedicaoID = medicaoid;
                    _ma.DataIN = getDataInicial(_ma.DataIN, datain);
                    _ma.Qtde = calcQuantidade(_ma.DataIN, _ma.DataFN);
                    _ma.Unidade = calcUnidade(_ma.DataIN, _ma.DataFN);
                    _ma.ValorUnit = getValorUnit
                        (_ma.Produto, _ma.DataIN, _ma.DataFN, _ma.TotalLocado);
                    _ma.ValorTotal = _ma.Qtde * _ma.ValorUnit;
                    DAL.Medicoes.setMedicaoItem(_ma);
                }
            }
        }

        private static decimal getValorUnit
                (String produto, DateTime dtin, DateTime dtfn, decimal totallocado) {
            string _field = "Preco5";
            // The product's price is read from its Preco5 column.
            decimal _valor = DAL.Produtos.getPreco(produto, _field);

            // The day span counts whole days; a time of day leaves out the fraction. At 29 days or
            // more the full monthly price applies; below that it is a thirtieth per day. With
            // Preco5 = 300 and TotalLocado = 2: 40 days gives 600, and 10 days gives 20.
            int _diferenca = dtfn.Subtract(dtin).Days;
            
            if (_diferenca >= 29)
                return _valor * totallocado;
            else
                return ((_valor / 30) * totallocado);
        }

        /// <summary>
        /// The quantity counts both end days. A span of 10 days, for example from the 1st to the
        /// 11th, gives 11 days. With a daily price of 20, that makes ValorTotal 220. A span of 29
        /// days or more gives 1 month.
        /// </summary>
        private static int calcQuantidade(DateTime dtin, DateTime dtfn) {
            int _qtde = 0;
            TimeSpan _result = dtfn.Subtract(dtin);

            if (_result.Days >= 29) {
                _qtde = 1; // faturado mensal
            } else {
                _qtde = _result.Days + 1; // faturado diário
            }
            return _qtde;
        }

        /// <summary>
        /// Uses the same 29-day cut as calcQuantidade, so MES always goes with quantity 1 and DIA
        /// with a day count.
        /// </summary>
        private static string calcUnidade(DateTime dtin, DateTime dtfn) {
            string _unidade = "";
            if (dtfn.Subtract(dtin).Days >= 29) {
                _unidade = "MES"; // faturado mensal
            } else {
                _unidade = "DIA"; // faturado diário
            }
            return _unidade;
        }

        /// <summary>
        /// Returns the later of the two dates. When they are equal, either value is the same.
        /// </summary>
        private static DateTime getDataInicial(DateTime dtinbanco, DateTime dtinfiltro) {
            if (dtinbanco < dtinfiltro)
            {
                return dtinfiltro;
            }
            else
            {
                return dtinbanco;
            }
        }

        #endregion
    }
}
