/*
 * Describes a commission that applies to one product within a price range and a date range. set
 * loads that product's existing ranges, rejects the new one when it overlaps any of them in both
 * price and dates, and only then stores it; the other methods pass straight through to
 * ProdutoFaixaComissaoDAL.
 */
using System;
using DAL;
using System.Collections.Generic;

namespace BLL
{
    public class ProdutoFaixaComissao
    {
        public int ID { get; set; }
        public Produto Produto { get; set; }
        public decimal Preco_Minimo { get; set; }
        public decimal Preco_Maximo { get; set; }
        public decimal Comissao { get; set; }
        public DateTime DataIN { get; set; }
        public DateTime DataFN { get; set; }

        /// <summary>
        /// Produto is created here so Produto__Codigo and Produto__Nome can be read on a fresh
        /// object; DataIN and DataFN stay at DateTime.MinValue.
        /// </summary>
        public ProdutoFaixaComissao()
        {
            ID = 0;
            Produto = new Produto();
            Preco_Minimo = 0;
            Preco_Maximo = 0;
            Comissao = 0;
        }

        public String Produto__Codigo
        {
            get
            {
                return this.Produto.Codigo;
            }
        }
        public String Produto__Nome { 
            get 
            {
                return this.Produto.Nome; 
            } 
        }

        public static void set(ProdutoFaixaComissao obj)
        {
            // Only ranges with the same product code are compared, so ranges of other products
            // never block an insert.
            List<ProdutoFaixaComissao> lstObj = DAL.ProdutoFaixaComissaoDAL.list(obj.Produto.Codigo);
            Boolean existe = false;
            foreach (ProdutoFaixaComissao temp in lstObj)
            {
                // Both checks include their bounds: an existing range 10 to 20 and a new range 20
                // to 30 touch at 20, so if their dates also overlap the insert throws, while a new
                // range 21 to 30 passes.
                if (checkValor(obj, temp))
                {
                    if (checkValidade(obj, temp))
                    {
                        existe = true;
                        break;
                    }
                }
            }
            if (existe) throw new Exception("Faixa de preço inválida");

            foreach (ProdutoFaixaComissao temp in lstObj)
            {
                if (checkValidade(obj, temp))
                {
                    if (checkValor(obj, temp))
                    {
                        existe = true;
                        break;
                    }
                }
            }
            if (existe) throw new Exception("Faixa de validade inválida");

            ProdutoFaixaComissaoDAL.set(obj);
        }
        public static void upDataFN(ProdutoFaixaComissao obj)
        {
            ProdutoFaixaComissaoDAL.upDataFN(obj);
        }
        /// <summary>
        /// True when obj's date range overlaps temp's, bounds included.
        /// </summary>
        private static Boolean checkValidade(ProdutoFaixaComissao obj, ProdutoFaixaComissao temp)
        {
            return obj.DataIN <= temp.DataFN && obj.DataFN >= temp.DataIN;
        }
        /// <summary>
        /// True when obj's price range overlaps temp's, bounds included.
        /// </summary>
        private static Boolean checkValor(ProdutoFaixaComissao obj, ProdutoFaixaComissao temp)
        {
            return obj.Preco_Minimo <= temp.Preco_Maximo && obj.Preco_Maximo >= temp.Preco_Minimo;
        }
        public static List<ProdutoFaixaComissao> list(String produto)
        {
            return ProdutoFaixaComissaoDAL.list(produto);
        }

        public static void del(int id)
        {
            ProdutoFaixaComissaoDAL.del(id);
        }
    }
}
