using System;
using System.Data.SqlClient;
using System.Linq;
using DAL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class PessoasTests
    {
        public PessoasTests() { Ambiente.Modo(0); }

        static object SqlEm(string conexao, string sql)
        {
            using (var c = new SqlConnection(conexao)) { c.Open(); return new SqlCommand(sql, c).ExecuteScalar(); }
        }

        [Fact]
        public void ClientesFornecedoresEComissionados()
        {
            Ambiente.Sql("INSERT INTO Cli_For (Codigo, Tipo, Fisica_Juridica, Nome, Endereco, CNPJ, CEP, Fone_1, Inscricao, email, Comissao, Inativo, Tabela_Preco) " +
                         "VALUES (301, 'C', 'J', 'Padaria Pão Quente', 'Rua das Flores, 120', '12.345.678/0001-90', '90000-100', '(51) 3333-4444', '123.456', 'pao@x.com', 0, 0, '')");
            Ambiente.Sql("INSERT INTO Cli_For (Codigo, Tipo, Nome, Comissao, Inativo) VALUES (302, 'A', 'Agente Bento', 5, 0)");
            var f = BLL.Fornecedor.getFornecedor("301");
            Assert.Equal("Padaria Pão Quente", f.Nome);
            Assert.Equal("12345678000190", f.getFormatCNPJ);
            Assert.Equal("90000100", f.getFormatCEP);
            Assert.Equal("pao@x.com", f.getEmail_NFe);
            Assert.Equal("120", f.Num);
            Assert.Equal("Rua das Flores", f.Endereco_SemNumero);
            Assert.Contains(BLL.Fornecedor.getAllClientes(), c => c.Codigo == 301);
            Assert.Contains(BLL.Fornecedor.listAllComissionados(), c => c.Codigo == 302);
            Assert.Single(BLL.Fornecedor.listComissionadosPorNome("%Bento%"));
            BLL.Fornecedor.upTabelaPrecoObrigatoria();
            Assert.Equal("PRECO", Ambiente.Sql("SELECT Tabela_Preco FROM Cli_For WHERE Codigo = 301"));
            Assert.Equal(0, BLL.Fornecedor.getFornecedor("999").Codigo);
        }

        [Fact]
        public void FuncionariosLoginESenhaMestre()
        {
            Ambiente.Sql("DELETE FROM Funcionarios WHERE Codigo IN (1, 12)");
            new BLL.Funcionarios { Codigo = 1, Nome = "Gerente", Apelido = "Ger", Senha = "x", Liberado = true }.save();
            new BLL.Funcionarios { Codigo = 12, Nome = "Vendedora", Apelido = "Vend", Senha = "x", Liberado = true, Comissao = 2.5m }.save();
            Assert.Equal("Vendedora", BLL.Funcionarios.getNome(12));
            Assert.Equal("Vendedora", BLL.Funcionarios.getFuncionario("12").Nome);
            Assert.Contains(BLL.Funcionarios.listAll(), x => x.Codigo == 12);
            Ambiente.Sql("UPDATE Funcionarios SET Extra2 = 'mestre' WHERE Codigo = 1");
            Assert.True(BLL.Funcionarios.valSenhaMaster("mestre"));
            Assert.Equal("Senha atual não confere.", BLL.Funcionarios.setSenhaMaster("errada", "nova"));
            Assert.Equal("Senha alterada com sucesso.", BLL.Funcionarios.setSenhaMaster("mestre", "nova"));
            Assert.Equal("nova", BLL.Funcionarios.getSenhaMaster());
            var dal = new Funcionario();
            Assert.True(dal.getLogin(1, "nova"));
            Assert.False(dal.getLogin(1, "mestre"));
            Ambiente.Sql("INSERT INTO Funcionarios_Filiais (Funcionario, Filial, Nao_Logar) VALUES (12, 2, 0)");
            Assert.True(dal.getFilialAcesso(12, 2));
            Assert.False(dal.getFilialAcesso(12, 3));
            new BLL.Funcionarios_Conf { Funcionario = 12, Configuracao = "Tema", Valor = "Escuro" }.save();
            new BLL.Funcionarios_Conf { Funcionario = 12, Configuracao = "Tema", Valor = "Claro" }.save();
            Assert.Equal("Claro", Assert.Single(BLL.Funcionarios_Conf.list(12, Dados.StringDeConexao)).Valor);
            new BLL.FuncionarioPermissoes { Funcionario = 12, Tela = "Transferencia", Acessar = true, Funcao = "" }.save();
            Assert.True(Assert.Single(BLL.FuncionarioPermissoes.list(12, Dados.StringDeConexao)).Acessar);
        }

        [Fact]
        public void FiliaisENumeracao()
        {
            Ambiente.Sql("DELETE FROM Parametros_Filial WHERE Codigo IN (5, 6)");
            Ambiente.Sql("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ, Ultima_Nota, Ultima_Sequencia) VALUES (5, 'Loja 5', '555', 41, 0)");
            Assert.Equal("Loja 5", Filial.get(5).Nome);
            Assert.True(new Filiais().checkFilial(5));
            Assert.False(new Filiais().checkFilial(6));
            Assert.Contains(Filiais.listAll(Dados.StringDeConexao), x => x.Codigo == 5);
            Assert.Equal(42, BLL.ParametroFilial.getNumNota(5));
            Assert.ThrowsAny<Exception>(() => BLL.ParametroFilial.getNumNota(6));
        }

        [Fact]
        public void SequenciaDaFilialUm()
        {
            if (Convert.ToInt32(Ambiente.Sql("SELECT COUNT(*) FROM Parametros_Filial WHERE Codigo = 1")) == 0)
                Ambiente.Sql("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ) VALUES (1, 'Matriz', '11111111000191')");
            BLL.ParametroFilial.upUltimaSequencia(700);
            Assert.Equal(701, BLL.ParametroFilial.getUltimaSequencia());
        }

        [Fact]
        public void ReplicacaoEntreBancos()
        {
            var origem = Dados.StringDeConexao_Dravezo;
            var destino = Dados.StringDeConexao;
            var desde = DateTime.Today;
            SqlEm(origem, "INSERT INTO Cores (Codigo, Nome, Data_Alteracao) VALUES (81, 'Vinho', GETDATE())");
            SqlEm(origem, "INSERT INTO Grupos (Codigo, Nome, Data_Alteracao) VALUES (82, 'Festa', GETDATE())");
            foreach (var c in BLL.Cor.list(desde, origem)) c.save();
            foreach (var g in Grupos.list(desde, origem)) { if (Grupos.valid(g.Codigo)) Grupos.update(g); else Grupos.insert(g); }
            Assert.Equal("Vinho", BLL.Cor.get(81).Nome);
            Assert.Equal("Festa", Grupos.get(82).Nome);

            SqlEm(origem, "INSERT INTO Cli_For (Codigo, Tipo, Fisica_Juridica, Nome, Comissao, Data_Cadastro, Data_Alteracao) VALUES (401, 'C', 'F', 'Maria', 0, GETDATE(), GETDATE())");
            SqlEm(origem, "INSERT INTO Cli_For (Codigo, Tipo, Fisica_Juridica, Nome, Comissao, Data_Cadastro) VALUES (402, 'C', 'F', 'Joao', 0, GETDATE())");
            foreach (var f in BLL.Fornecedor.list(desde, origem)) f.save(destino);
            SqlEm(origem, "UPDATE Cli_For SET Nome = 'Maria Souza' WHERE Codigo = 401");
            foreach (var f in BLL.Fornecedor.list(desde, origem)) f.save(destino);
            Assert.Equal(1, Ambiente.Sql("SELECT COUNT(*) FROM Cli_For WHERE Codigo = 401"));
            Assert.Equal("Maria Souza", BLL.Fornecedor.getFornecedor("401").Nome);
            Assert.Equal("Joao", BLL.Fornecedor.getFornecedor("402").Nome);

            SqlEm(origem, "INSERT INTO Funcionarios (Codigo, Nome, Apelido, Senha, Data_Alteracao) VALUES (41, 'Caixa Ana', 'Ana', 's', GETDATE())");
            foreach (var f in BLL.Funcionarios.list(desde, origem)) f.save();
            Assert.Equal("Caixa Ana", BLL.Funcionarios.getNome(41));

            SqlEm(origem, "INSERT INTO Produtos (Codigo, Nome, Classe, SubClasse, Preco1, Data_Alteracao, Data_Alteracao_Preco, Data_Cadastro, Tipo, NFe_NCM) VALUES ('R1', 'Replicado', 1, 1, 9, GETDATE(), GETDATE(), GETDATE(), 'N', '61091000')");
            SqlEm(origem, "INSERT INTO Produtos (Codigo, Nome, Classe, SubClasse, Preco1, Data_Alteracao, Data_Alteracao_Preco, Data_Cadastro, Tipo) VALUES ('R2', 'Sem NCM', 1, 1, 9, GETDATE(), GETDATE(), GETDATE(), 'N')");
            SqlEm(origem, "INSERT INTO Estoque_Atual (Filial, Produto, Tamanho, Cor, Estoque_Atual, Ultima_Data) VALUES (1, 'R1', 0, 0, 6, GETDATE())");
            foreach (var p in Estoque.listEstoqueByDate(desde, 1, origem))
            {
                if (Estoque.valEstoque_Atual(p.Filial, p.Codigo, p.Tamanho.Codigo, p.Cor.Codigo, destino)) Estoque.upEstoque(p, destino);
                else Estoque.setEstoque(p, destino);
            }
            Assert.Equal(6m, new Estoque().getEstoqueAtual(1, "R1"));
            Assert.Contains(Produtos.listProdutos(desde, origem), p => p.Codigo == "R1");

            SqlEm(origem, "INSERT INTO Caixas (Filial, Codigo, Nome, Todos_Operadores, Operadores, Data_Alteracao) VALUES (1, 3, 'Caixa 3', 1, '', GETDATE())");
            foreach (var c in Caixas.list(desde, 1, origem)) { if (Caixas.valid(c.Filial, c.Codigo, destino)) Caixas.update(c, destino); else Caixas.insert(c, destino); }
            Assert.Equal("Caixa 3", Ambiente.Sql("SELECT Nome FROM Caixas WHERE Filial = 1 AND Codigo = 3"));

            var conta = new BLL.Contas_Pagar { Identificador = "CP-1", Filial = 1, Filial_Nome = "Matriz", Fornecedor = 900, Fornecedor_Nome = "F", Nota = "12", Data_Criacao = DateTime.Today,
                Hora_Criacao = "10:00", Emissao = DateTime.Today, Vencimento = DateTime.Today.AddDays(30), Vencimento_Original = DateTime.Today.AddDays(30), Data_Competencia = DateTime.Today,
                Data_Pagamento = new DateTime(1900, 1, 1), Dt_Efetivado = new DateTime(1900, 1, 1), Data_Alteracao = DateTime.Now, Descricao = "Aluguel", Valor = 1500m,
                Origem_Tipo = "", Origem_Selecao = "", Origem_Tabela = "", Link_Tipo = "", Link_Selecao = "", Link_Tabela = "", Motivo_Cancelamento = "", Num_Recibo = "" };
            Contas_Pagar.insert(conta, origem);
            foreach (var c in Contas_Pagar.list(desde, 1, origem)) { if (Contas_Pagar.valid(c.Identificador, destino)) Contas_Pagar.update(c, destino); else Contas_Pagar.insert(c, destino); }
            conta.Valor = 1600m;
            Contas_Pagar.update(conta, origem);
            foreach (var c in Contas_Pagar.list(desde, 1, origem)) { if (Contas_Pagar.valid(c.Identificador, destino)) Contas_Pagar.update(c, destino); else Contas_Pagar.insert(c, destino); }
            Assert.Equal(1600m, Convert.ToDecimal(Ambiente.Sql("SELECT SUM(Valor) FROM Contas_Pagar WHERE Identificador = 'CP-1'")));

            var dia = new BLL.Caixas_Dia { Ordem = 1, Ordem_Det = 1, Filial = 1, Caixa = 3, Data = DateTime.Today, Hora = "08:00", Turno = 1, Tipo = "ABE", Funcionario = 41,
                Ref_Interna = "", Descricao = "Abertura", Detalhe = "", Descricao_Outros = "", Dinheiro = 100m, Saldo_Final = 100m, Link_Tipo = "", Link_Selecao = "", Link_Tabela = "", Forma_Pagamento = "" };
            Caixas_Dia.insert(dia, origem);
            foreach (var d in Caixas_Dia.list(desde, 1, origem)) { if (Caixas_Dia.valid(d.Ordem, d.Ordem_Det, d.Filial, d.Caixa, d.Data, destino)) Caixas_Dia.update(d, destino); else Caixas_Dia.insert(d, destino); }
            Assert.Equal(100m, Convert.ToDecimal(Ambiente.Sql("SELECT Dinheiro FROM Caixas_Dia WHERE Caixa = 3 AND Tipo = 'ABE'")));
        }
    }
}
