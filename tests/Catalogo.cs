using System;
using DAL;

namespace Testes
{
    /// <summary>Cadastra classificadores e produtos pelo próprio DAL, como a tela de cadastro faria.</summary>
    public static class Catalogo
    {
        public static void Classificadores(short codigo)
        {
            if (!Classes.valid(codigo)) Classes.insert(new Classe { Codigo = codigo, Nome = "Classe " + codigo });
            if (!Subclasses.valid(codigo)) Subclasses.insert(new Subclasse { Codigo = codigo, Nome = "Sub " + codigo });
            if (!Grupos.valid(codigo)) Grupos.insert(new Grupo { Codigo = codigo, Nome = "Grupo " + codigo });
            if (!Familias.valid(codigo)) Familias.insert(new Familia { Codigo = codigo, Nome = "Familia " + codigo });
        }

        public static Produto Produto(string codigo, string nome, decimal preco, decimal custo, string tipo = "N", short classe = 1)
        {
            Classificadores(classe);
            var p = new Produto
            {
                Codigo = codigo, Codigo_Ordenacao = codigo, Tipo = tipo, Nome = nome, Unidade_Venda = "UN", Nome_Nota = nome,
                Classe_Imposto = 1, Data_Alteracao = DateTime.Now, Data_Alteracao_Preco = DateTime.Now, Data_Cadastro = DateTime.Now,
                Preco1 = preco, Custo1 = custo, Codigo_Fornecedor1 = "", Codigo_Fornecedor2 = "", NFe_NCM = "61091000",
            };
            p.Classe.Codigo = p.Subclasse.Codigo = p.Grupo.Codigo = p.Familia.Codigo = classe;
            Produtos.insert(p);
            return p;
        }
    }
}
