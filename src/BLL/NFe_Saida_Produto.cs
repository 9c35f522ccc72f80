using System;

namespace BLL
{
    /// <summary>
    /// Item de uma nota fiscal, com os impostos da linha.
    /// </summary>
    public class NFe_Saida_Produto
    {
        /// <summary>A margem de valor agregado do item (pMVAST).</summary>
        public decimal getMargem_Valor_Agregado
        {
            get { return Margem_Valor_Agregado; }
        }

        public string Produto__CST { get; set; }
        public string Produto__CFOP { get; set; }
        public decimal Valor_PIS_Base_Calculo { get; set; }
        public decimal Valor_PIS_QBCVendida { get; set; }
        public decimal Valor_COFINS_Base_Calculo { get; set; }
        public decimal Valor_COFINS_QBCVendida { get; set; }

        /// <summary>Valor do item menos o desconto.</summary>
        public decimal Valor_Final
        {
            get { return Valor_Total - Desconto; }
        }

        /// <summary>O nome do produto na nota (Nome_Nota, ou o nome do cadastro).</summary>
        public string Produto__Nome
        {
            get { return string.IsNullOrEmpty(Produto.Nome_Nota) ? Produto.Nome : Produto.Nome_Nota; }
        }

        /// <summary>A quantidade como é impressa: com três decimais só para produto fracionado.</summary>
        public string getQtde
        {
            get { return Produto.Fracionado ? Qtde.ToString("0.000") : Qtde.ToString("0"); }
        }

        /// <summary>
        /// Os itens de uma venda (tipo 1) ou entrada, cada um com o seu produto (e tamanho e cor).
        /// Na integração 1 os itens da venda vêm do movimento do ETrade.
        /// </summary>
        public static System.Collections.Generic.List<NFe_Saida_Produto> listAll(short filial, int seq, int tipo)
        {
            var lista = tipo != 1 ? DAL.NFe_Saida_ProdutoDAL.listBySequenciaEntrada(filial, seq)
                : ConfiguracaoPluginBLL.Integracao == 0 ? DAL.NFe_Saida_ProdutoDAL.listBySequenciaSaida(filial, seq)
                : MovimentoBLL.get(filial, seq).Produtos.ConvertAll(m => new NFe_Saida_Produto
                {
                    Filial = filial, Sequencia = seq, Linha = m.Linha, Produto = new NFe_Produto { Codigo = m.Produto.Codigo }, Qtde = m.Qtde,
                    Valor_Unit = m.Valor_Unit, Valor_Total = m.Valor_Total, Desconto = m.Desc_Valor, Valor_Aprox_Trib = m.Valor_Aprox_Trib,
                });
            foreach (NFe_Saida_Produto p in lista)
            {
                string codigo = string.IsNullOrEmpty(p.Produto__Codigo_Sem_Grade) ? p.Produto.Codigo : p.Produto__Codigo_Sem_Grade;
                NFe_Produto produto = p.Produto__Tamanho > 0 || p.Produto__Cor > 0
                    ? DAL.NFe_ProdutoDAL.get(codigo, p.Produto__Tamanho, p.Produto__Cor)
                    : DAL.NFe_ProdutoDAL.get(codigo);
                produto.Codigo = p.Produto.Codigo;
                p.Produto = produto;
            }
            return lista;
        }

        public static void setAllProdutos(System.Collections.Generic.List<NFe_Saida_Produto> produtos, System.Data.SqlClient.SqlTransaction tran)
        {
            foreach (NFe_Saida_Produto p in produtos)
                DAL.NFe_Saida_ProdutoDAL.setSaidaProdutoADV(p, tran);
        }

        public static void upAllProdutos(System.Collections.Generic.List<NFe_Saida_Produto> produtos, System.Data.SqlClient.SqlTransaction tran)
        {
            foreach (NFe_Saida_Produto p in produtos)
                DAL.NFe_Saida_ProdutoDAL.upSaidaProdutoADV(p, tran);
        }

        public NFe_Saida_Produto()
        {
            Produto = new NFe_Produto();
            Produto__CST = string.Empty;
            Produto__CFOP = string.Empty;
            Produto__Codigo_Sem_Grade = string.Empty;
            Produto_Complemento = string.Empty;
        }

        public NFe_Produto Produto { get; set; }
        public int Filial { get; set; }
        public int Sequencia { get; set; }
        public int Linha { get; set; }
        public decimal Qtde { get; set; }
        public decimal Valor_Unit { get; set; }
        public decimal Valor_Total { get; set; }
        public decimal Desconto { get; set; }
        public decimal Base_ICMS { get; set; }
        public decimal Valor_ICMS { get; set; }
        public decimal Base_ICMS_ST { get; set; }
        public decimal Valor_ICMS_ST { get; set; }
        public decimal Valor_PIS { get; set; }
        public decimal Valor_COFINS { get; set; }
        public decimal Valor_Aprox_Trib { get; set; }
        public decimal Valor_Frete { get; set; }
        public string Produto__Codigo_Sem_Grade { get; set; }
        public short Produto__Tamanho { get; set; }
        public short Produto__Cor { get; set; }
        public string Produto_Complemento { get; set; }
        public decimal Margem_Valor_Agregado { get; set; }
        public decimal Perc_ICMS_ST { get; set; }
        public decimal Perc_Cred_ICMS_SN { get; set; }
        public decimal Valor_Cred_ICMS_SN { get; set; }
        public decimal Perc_ICMS { get; set; }
        public decimal Base_IPI { get; set; }
        public decimal Perc_IPI { get; set; }
        public decimal Valor_IPI { get; set; }
        public decimal Despesa_Acessoria { get; set; }
        /// <summary>O preço final da linha, gravado em Saidas_Produtos: o valor do item menos o desconto.</summary>
        public decimal Preco_Final
        {
            get { return Valor_Final; }
        }
    }
}
