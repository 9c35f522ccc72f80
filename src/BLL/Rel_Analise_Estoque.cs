using System.Collections.Generic;

namespace BLL
{
    public class Rel_Analise_Estoque
    {
        public string Produto__Codigo { get; set; }
        public string Produto__Nome { get; set; }
        public decimal Estoque_F1 { get; set; }
        public decimal Estoque_F2 { get; set; }
        public decimal Estoque_F3 { get; set; }
        public decimal Estoque_F4 { get; set; }
        public decimal Estoque_F9 { get; set; }
        public decimal Estoque_F11 { get; set; }
        public decimal Estoque_Total { get; set; }
        public decimal Vendas_1 { get; set; }
        public decimal Vendas_2 { get; set; }
        public decimal Vendas_3 { get; set; }
        public decimal Vendas_Media { get; set; }
        public decimal Sugestao_Compra { get; set; }
        public decimal Sugestao_Compra1 { get; set; }
        public decimal Custo1 { get; set; }
        public decimal Total_Custo { get; set; }

        #region Propriedades Somente-Leitura (Campos do Relatório)
        public string getEstoque_F1
        {
            get
            {
                if (Estoque_F1 != decimal.Zero)
                    return Estoque_F1.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getEstoque_F2
        {
            get
            {
                if (Estoque_F2 != decimal.Zero)
                    return Estoque_F2.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getEstoque_F3
        {
            get
            {
                if (Estoque_F3 != decimal.Zero)
                    return Estoque_F3.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getEstoque_F4
        {
            get
            {
                if (Estoque_F4 != decimal.Zero)
                    return Estoque_F4.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getEstoque_F9
        {
            get
            {
                if (Estoque_F9 != decimal.Zero)
                    return Estoque_F9.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getEstoque_F11
        {
            get
            {
                if (Estoque_F11 != decimal.Zero)
                    return Estoque_F11.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getEstoque_Total
        {
            get
            {
                if (Estoque_Total != decimal.Zero)
                    return Estoque_Total.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getVendas_1
        {
            get
            {
                if (Vendas_1 > decimal.Zero)
                    return Vendas_1.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getVendas_2
        {
            get
            {
                if (Vendas_2 > decimal.Zero)
                    return Vendas_2.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getVendas_3
        {
            get
            {
                if (Vendas_3 > decimal.Zero)
                    return Vendas_3.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getVendas_Media
        {
            get
            {
                if (Vendas_Media > decimal.Zero)
                    return Vendas_Media.ToString("0");
                else
                    return string.Empty;
            }
        }

        public string getSugestao_Compra
        {
            get
            {
                if (Sugestao_Compra >= decimal.One)
                    return Sugestao_Compra.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getSugestao_Compra1
        {
            get
            {
                if (Sugestao_Compra1 >= decimal.One)
                    return Sugestao_Compra1.ToString("0");
                else
                    return string.Empty;
            }
        }
        public string getCusto1
        {
            get
            {
                return Custo1.ToString("n");
            }
        }
        public string getTotal_Custo
        {
            get
            {
                if (Total_Custo >= decimal.One)
                    return Total_Custo.ToString("n");
                else
                    return string.Empty;
            }
        }
        #endregion

        #region Indexadores do Relatório (Obter coluna menor/maior de venda)
        public short getIndexMaiorColumnVenda
        {
            get
            {
                if ((Vendas_1 > Vendas_2) && (Vendas_1 > Vendas_3))
                    return 8;
                else if ((Vendas_2 > Vendas_1) && (Vendas_2 > Vendas_3))
                    return 9;
                else if ((Vendas_3 > Vendas_1) && (Vendas_3 > Vendas_2))
                    return 10;
                else
                    return 0;
            }
        }
        public short getIndexMenorColumnVenda
        {
            get
            {
                if ((Vendas_1 < Vendas_2) && (Vendas_1 < Vendas_3))
                    return 8;
                else if ((Vendas_2 < Vendas_1) && (Vendas_2 < Vendas_3))
                    return 9;
                else if ((Vendas_3 < Vendas_1) && (Vendas_3 < Vendas_2))
                    return 10;
                else
                    return 0;
            }
        }
        #endregion

        public static System.Collections.Generic.List<Rel_Analise_Estoque> list(System.DateTime data_in, global::Classe classe, global::Subclasse subclasse, global::Grupo grupo, global::Familia familia, int filial)
        {
            System.Collections.Generic.List<Rel_Analise_Estoque> lista;
            string sWhere = string.Empty;

            //monta a clausula para filtro por classe, subclasse, grupo e familia
            if (classe.Codigo > 0)
                sWhere += " AND (Classe = " + classe.Codigo.ToString() + ")";
            if (subclasse.Codigo > 0)
                sWhere += " AND (SubClasse = " + subclasse.Codigo.ToString() + ")";
            if (grupo.Codigo > 0)
                sWhere += " AND (Grupo = " + grupo.Codigo.ToString() + ")";
            if (familia.Codigo > 0)
                sWhere += " AND (Familia = " + familia.Codigo.ToString() + ")";

            //carrega os produtos
            lista = DAL.Rel_Analise_EstoqueDAL.listProdutos(sWhere);
            //com os produtos carrega o total de vendas dos ultimos 3 meses e o estoque por filial
            foreach (Rel_Analise_Estoque impressao in lista)
            {
                //carrega o estoque por filial
                System.Collections.Generic.List<Item_Rel_Analise_Estoque> estoques = DAL.Rel_Analise_EstoqueDAL.listEstoque(impressao.Produto__Codigo);
                foreach (Item_Rel_Analise_Estoque est in estoques)
                {
                    if (est.filial == 1)
                        impressao.Estoque_F1 = est.valor;
                    else if (est.filial == 2)
                        impressao.Estoque_F2 = est.valor;
                    else if (est.filial == 3)
                        impressao.Estoque_F3 = est.valor;
                    else if (est.filial == 4)
                        impressao.Estoque_F4 = est.valor;
                    else if (est.filial == 9)
                        impressao.Estoque_F9 = est.valor;
                    else if (est.filial == 11)
                        impressao.Estoque_F11 = est.valor;
                }
                //totaliza o estoque das filiais para mostrar
                impressao.Estoque_Total = impressao.Estoque_F1 + impressao.Estoque_F2 + impressao.Estoque_F3 + impressao.Estoque_F4 + impressao.Estoque_F9 + impressao.Estoque_F11;

                //carrega o total de vendas por mes
                System.DateTime data_inicio, data_fim;
                string filialVenda = string.Empty;
                //monta filtro para saber o total atual por filial
                if (filial > 0)
                    filialVenda = " AND (Filial = " + filial.ToString() + ") ";
                data_inicio = data_in; data_fim = data_in.AddMonths(1).AddDays(-1);
                impressao.Vendas_1 = DAL.Rel_Analise_EstoqueDAL.listVenda(impressao.Produto__Codigo, data_inicio, data_fim, filialVenda);
                data_inicio = data_in.AddMonths(-1); data_fim = data_inicio.AddMonths(1).AddDays(-1);
                impressao.Vendas_2 = DAL.Rel_Analise_EstoqueDAL.listVenda(impressao.Produto__Codigo, data_inicio, data_fim, filialVenda);
                data_inicio = data_in.AddMonths(-2); data_fim = data_inicio.AddMonths(1).AddDays(-1);
                impressao.Vendas_3 = DAL.Rel_Analise_EstoqueDAL.listVenda(impressao.Produto__Codigo, data_inicio, data_fim, filialVenda);

                //totaliza vendas para saber a media / venda mensal (obs: nao alterar para Busca da Filial)
                decimal total_vendas = (impressao.Vendas_1 + impressao.Vendas_2 + impressao.Vendas_3);
                impressao.Vendas_Media = (total_vendas / 3);

                //caso o estoque seja diferente de zero compara se tem como gerar uma sugestao de compra
                if (impressao.Estoque_Total != decimal.Zero)
                {
                    //teste sugestao de compra cobre 3 meses
                    decimal sugestao_compra = (impressao.Vendas_Media * 3) - impressao.Estoque_Total;
                    if (sugestao_compra > decimal.Zero)
                    {
                        impressao.Sugestao_Compra = sugestao_compra;
                        impressao.Total_Custo = sugestao_compra * impressao.Custo1;
                    }

                    //teste sugestao de compra cobre 1 meses
                    decimal sugestao_compra1 = impressao.Vendas_Media - impressao.Estoque_Total;
                    if (sugestao_compra1 > decimal.Zero)
                        impressao.Sugestao_Compra1 = sugestao_compra1;
                }
                else
                    //caso nao tenha estoque zera a sugestao de compra
                    impressao.Sugestao_Compra = decimal.Zero;
            }

            return lista;
        }
    }
}
