/*
 * Holds a product code, name and sales unit as plain strings.
 */
using System;
using DAL;
namespace BLL
{
   public class PedidosProdutosLista
    {
        public PedidosProdutosLista()
        {

        }
        public String Codigo { get; set; }
        public String Nome { get; set; }
        public String Unidade_Venda { get; set; }
    }
}
