using System;

namespace Testes
{
    /// <summary>
    /// Grava, como o programa principal grava, uma filial emitente, operações, regras de imposto e
    /// vendas com itens e parcelas.
    /// </summary>
    public static class Vendas
    {
        public static void Fiscal()
        {
            if (Convert.ToInt32(Ambiente.Sql("SELECT COUNT(*) FROM Operacoes_Saida WHERE Codigo = 500")) > 0) return;
            Ambiente.Sql("DELETE FROM Parametros_Filial WHERE Codigo = 1");
            Ambiente.Sql("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ, Razao_Social, Endereco, Bairro, Fone, Cidade, UF, CEP, Inscricao_Estadual, NFe_Parametro, Extra11, Extra12, Optante_Simples, CRT, Ultima_Nota) " +
                         "VALUES (1, 'Matriz', '11.111.111/0001-91', 'Loja Teste Ltda', 'Rua do Comércio, 100 - Loja 2', 'Centro', '(21) 2222-3333', 'Niterói', 'RJ', '24020-000', '77.777.777', 1, 'PDF', '150', 0, '3', 10)");
            Ambiente.Sql("INSERT INTO NFe_Parametros (Codigo, NFe_Numero_Saida, NFCe_Numero, NFCe_Token, NFCe_Seq_Token, Obs1, tpAmb, NFe_Serie) VALUES (1, 120, 45, 'TOKEN123', '000001', 'Obrigado', 2, '1')");
            Ambiente.Sql("INSERT INTO Cidades (Cidade, Estado, Ordem, Cod_UF, Cod_Cidade) VALUES ('Niterói', 'RJ', 1, 33, 3303302)");
            Ambiente.Sql("INSERT INTO Operacoes_Saida (Codigo, Nome, Nome_Nota, Tipo, Tipo_Estado) VALUES (500, 'Venda', 'Venda de mercadoria', 'VND', 'D')");
            Ambiente.Sql("INSERT INTO Operacoes_Entrada (Codigo, Nome, Nome_Nota, Tipo, Tipo_Modelo_Nota) VALUES (70, 'Devolução', 'Devolução de venda', 'DEV', '55')");
            // classe 1: tributada 00 a 18%, PIS/COFINS 99; classe 2: CSOSN 900 com CST 10 (ST); classe 3: CST 20 com redução
            Ambiente.Sql("INSERT INTO Classes_Imposto_Operacao (Classe_Imposto, Operacao, CFOP, CST_ICMS, CST_ICMS_Simples, CST_PIS, Percentual_ICMS, Extra6, Base_Perc_Valor, Perc_Pis, Perc_Cofins) VALUES (1, 500, 5102, '00', '102', '99', 18, 0, 0, 1.65, 7.6)");
            Ambiente.Sql("INSERT INTO Classes_Imposto_Operacao (Classe_Imposto, Operacao, CFOP, CST_ICMS, CST_ICMS_Simples, CST_PIS, Percentual_ICMS, Extra6, Base_Perc_Valor, Perc_Pis, Perc_Cofins) VALUES (2, 500, 5405, '10', '900', '04', 18, 18, 140, 0, 0)");
            Ambiente.Sql("INSERT INTO Classes_Imposto_Operacao (Classe_Imposto, Operacao, CFOP, CST_ICMS, CST_ICMS_Simples, CST_PIS, Percentual_ICMS, Extra6, Base_Perc_Valor, Perc_Pis, Perc_Cofins) VALUES (1, 70, 1202, '00', '102', '99', 18, 0, 0, 1.65, 7.6)");
            Ambiente.Sql("INSERT INTO Cli_For (Codigo, Tipo, Fisica_Juridica, Nome, Endereco, Bairro, Cidade, Estado, CEP, CNPJ, Inscricao, Fone_1, email, Comissao, Inativo) " +
                         "VALUES (5001, 'C', 'J', 'Cliente Nota SA', 'Av. Brasil, 500', 'Centro', 'Niterói', 'RJ', '24020-100', '22.222.222/0001-00', 'ISENTO', '2133334444', 'cli@x.com', 3, 0)");
            foreach (var (codigo, nome, classe) in new[] { ("NF1", "Camisa Polo", 1), ("NF2", "Refrigerante", 2) })
            {
                var p = Catalogo.Produto(codigo, nome, 50m, 20m);
                Ambiente.Sql("UPDATE Produtos SET Classe_Imposto = " + classe + ", EAN = '789000000000" + classe + "' WHERE Codigo = '" + codigo + "'");
            }
        }

        /// <summary>Venda de 2 NF1 a 50,00 (desconto 10) e 3 NF2 a 10,00, paga 40 em dinheiro e 80 em duas parcelas.</summary>
        public static int Criar(int seq, string nfce = "")
        {
            Fiscal();
            Ambiente.Sql("INSERT INTO Saidas (Filial, Sequencia, Data, Cod_Operacao, Tipo_Operacao, Cliente, Comissionado, Transportadora, Vendedor1, Produtos, Desconto_Produtos, Total, " +
                         "Recebe_Dinheiro, Recebe_Parcelamento, Frete_Tipo, NFe, NFCe, Cod_CRT, Desfeita_Financ, Referencia_Interna) " +
                         "VALUES (1, " + seq + ", GETDATE(), 500, 'VND', 5001, 302, 0, 12, 130, 10, 120, 40, 80, '9', '', '" + nfce + "', '', 0, 'PED-" + seq + "')");
            Ambiente.Sql("INSERT INTO Saidas_Produtos (Filial, Sequencia, Linha, Codigo, Qtde, Preco_Unit, Preco_Total, Desconto_Valor, Preco_Final, Tamanho, Cor, Classe_Imposto) VALUES (1, " + seq + ", 1, 'NF1', 2, 50, 100, 10, 90, 0, 0, 1)");
            Ambiente.Sql("INSERT INTO Saidas_Produtos (Filial, Sequencia, Linha, Codigo, Qtde, Preco_Unit, Preco_Total, Desconto_Valor, Preco_Final, Tamanho, Cor, Classe_Imposto) VALUES (1, " + seq + ", 2, 'NF2', 3, 10, 30, 0, 30, 0, 0, 2)");
            Ambiente.Sql("INSERT INTO Saidas_Recebimento (Filial, Sequencia, Tipo, Ordem, Bom_Para, Valor) VALUES (1, " + seq + ", 'D', 1, GETDATE(), 40)");
            Ambiente.Sql("INSERT INTO Saidas_Recebimento (Filial, Sequencia, Tipo, Ordem, Bom_Para, Valor) VALUES (1, " + seq + ", 'P', 2, GETDATE() + 30, 40)");
            Ambiente.Sql("INSERT INTO Saidas_Recebimento (Filial, Sequencia, Tipo, Ordem, Bom_Para, Valor) VALUES (1, " + seq + ", 'P', 3, GETDATE() + 60, 40)");
            return seq;
        }
    }
}
