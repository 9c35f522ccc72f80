namespace BLL
{
    public class ProdutosGrade
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public int Tamanho { get; set; }
        public int Cor { get; set; }
        public string Codigo_Original { get; set; }
        public string Codigo_Fornecedor1 { get; set; }
        public string Codigo_Fornecedor2 { get; set; }
        public decimal Estoque_Atual { get; set; }
        public string TamanhoNome { get; set; }
        public string CorNome { get; set; }

        public void save()
        {
            if (DAL.ProdutosGrade.valid(Codigo))
                DAL.ProdutosGrade.update(this);
            else
                DAL.ProdutosGrade.insert(this);
        }

        //usar esse aqui, pois busca o estoque na filial que o usuario esta
        public static System.Collections.Generic.List<ProdutosGrade> listProdutosGradeEstoque(int filial, string codigo)
        {
            return DAL.ProdutosGrade.listGradeEstoque(codigo, filial);
        }

        public static System.Collections.Generic.List<ProdutosGrade> list(string codigo, string con)
        {
            return DAL.ProdutosGrade.list(codigo, con);
        }
    }
}
