using System;

namespace BLL
{
    /// <summary>
    /// Produto como sai na nota fiscal.
    /// </summary>
    public class NFe_Produto
    {
        public NFe_Produto()
        {
            Codigo = string.Empty;
            Nome = string.Empty;
            Unidade_Venda = string.Empty;
            NCM = string.Empty;
            Nome_Nota = string.Empty;
            EAN = string.Empty;
        }

        public string Codigo { get; set; }
        public bool Fracionado { get; set; }
        public string Nome { get; set; }
        public string Unidade_Venda { get; set; }
        public short Classe_Imposto { get; set; }
        public string NCM { get; set; }
        public string Nome_Nota { get; set; }
        public string EAN { get; set; }

        /// <summary>
        /// O CEST do cadastro do produto.
        /// </summary>
        public string getCEST()
        {
            return DAL.Produtos.getCest(Codigo);
        }

        /// <summary>
        /// As regras de imposto da classe de imposto do produto na operação dada.
        /// </summary>
        public NFe_Classe_Imposto_Operacao getClasse_Imposto_Operacao(int operacao)
        {
            return DAL.NFe_Classe_Imposto_OperacaoDAL.listByClasse(Classe_Imposto).Find(c => c.Operacao == operacao) ?? new NFe_Classe_Imposto_Operacao();
        }
    }
}
