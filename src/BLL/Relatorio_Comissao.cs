namespace BLL
{
    public class Relatorio_Comissao
    {
        public int Filial { get; set; }
        public int Sequencia { get; set; }
        public Fornecedor Cliente { get; set; }
        public System.DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public decimal Comissao { get; set; }

        public Relatorio_Comissao()
        {
            Filial = 0;
            Sequencia = 0;
            Cliente = new Fornecedor();
            Data = new System.DateTime(1900, 1, 1);
            Valor = decimal.Zero;
            Comissao = decimal.Zero;
        }

        public string Cliente__Codigo
        {
            get { return Cliente.Codigo.ToString(); }
            private set { }
        }

        public string Cliente__Nome
        {
            get { return Cliente.Nome; }
            private set { }
        }

        public static System.Collections.Generic.List<Relatorio_Comissao> list(System.DateTime datain, System.DateTime datafn, int filial, int vendedor)
        {
            System.Collections.Generic.List<Relatorio_Comissao> lista = DAL.Relatorio_ComissaoDAL.listSaidas(datain, datafn, filial, vendedor);

            //varre e gera as comissoes
            foreach (Relatorio_Comissao aux in lista)
            {
                //carrega os produtos
                System.Collections.Generic.List<Relatorio_Comissao_Produto> produtos = DAL.Relatorio_ComissaoDAL.listProdutos(aux.Filial, aux.Sequencia);

                //varre as configuracoes de comissao para saber qual ira usar
                foreach (Relatorio_Comissao_Produto prod in produtos)
                {
                    System.Collections.Generic.List<ProdutoFaixaComissao> pc = ProdutoFaixaComissao.list(prod.Produto.Codigo);
                    decimal comissao = decimal.Zero;
                    foreach (ProdutoFaixaComissao pfc in pc)
                    {
                        if (prod.Valor_Unit >= pfc.Preco_Minimo && prod.Valor_Unit <= pfc.Preco_Maximo)
                        {
                            if (aux.Data >= pfc.DataIN && aux.Data <= pfc.DataFN)
                            {
                                //encontrou a comissao aplicada sobre o produto
                                comissao += (prod.Valor_Total * (pfc.Comissao / 100));
                            }
                        }
                    }

                    //caso seja uma devolucao inverte o sinal da comissao do produto
                    if (prod.Tipo.Equals("DEV") || aux.Valor < 0)
                        aux.Comissao -= comissao;
                    else if (aux.Valor != 0)
                        aux.Comissao += comissao;
                }
            }

            return lista;
        }
    }
}
