using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DAL;
using Entity;

namespace BLL
{
    /// <summary>
    /// Movimentos (vendas) do ETrade no banco da integração: tabelas Movimento, Movimento_Produto,
    /// Movimento_Financeiro, Movimento_NFe e Movimento_DocumentoReferenciado.
    /// </summary>
    public static class MovimentoBLL
    {
        const string Cabecalho = "Ide, Filial, Sequencia, Tipo, Data, Cli_For, Vendedor, Operacao, Tipo_Operacao, Caixa, Total_Produtos, Total_Desconto, " +
            "Total_Final, Base_ICMS, Valor_ICMS, Base_ICMS_ST, Valor_ICMS_ST, Valor_PIS, Valor_COFINS, Valor_Aprox_Trib, Valor_Frete, Base_IPI, " +
            "Recebido_Dinheiro, Recebido_Cartao, Recebido_Cheques, Recebido_Parcelamento, Recebido_Outro, Recebido_Troco, Frete_Tipo, Observacao, " +
            "Transportadora_ID, Transp_Nome, Transp_Fisica_Juridica, Transp_CNPJ, Transp_Endereco, Transp_Cidade, Transp_UF, Transp_IE, Transp_RNTC, " +
            "Transp_Numero, Transp_Numeracao, Transp_Placa, Transp_Placa_UF, Transp_Marca, Transp_Qtde, Transp_Especie, Peso_Liquido, Peso_Bruto, CCF, " +
            "Efetivado, Liberado, Data_Alteracao";

        /// <summary>
        /// O movimento da filial com a sequência, com itens, financeiro e notas; um movimento vazio
        /// (Sequencia 0, Ide vazio) quando não existe.
        /// </summary>
        public static Movimento get(int filial, int sequencia)
        {
            var m = new Movimento();
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand("SELECT " + Cabecalho + " FROM Movimento WHERE (Filial = @Filial) AND (Sequencia = @Sequencia)", con);
                cmd.Parameters.AddWithValue("@Filial", filial);
                cmd.Parameters.AddWithValue("@Sequencia", sequencia);
                long cliFor = 0;
                int operacao = 0, caixa = 0;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.Read())
                        return m;
                    int i = 0;
                    m.Ide = dr.GetGuid(i++);
                    m.Filial = FilialBLL.get(dr.GetInt16(i++), true);
                    m.Sequencia = dr.GetInt32(i++);
                    m.Tipo = dr[i++].ToString();
                    m.Data = dr.GetDateTime(i++);
                    cliFor = dr.GetInt64(i++);
                    m.Vendedor = dr.GetInt32(i++);
                    operacao = dr.GetInt32(i++);
                    m.Tipo_Operacao = dr[i++].ToString();
                    caixa = dr.GetInt32(i++);
                    decimal[] valores = new decimal[18];
                    for (int v = 0; v < valores.Length; v++) valores[v] = dr.GetDecimal(i++);
                    m.Total_Produtos = valores[0]; m.Total_Desconto = valores[1]; m.Total_Final = valores[2];
                    m.Base_ICMS = valores[3]; m.Valor_ICMS = valores[4]; m.Base_ICMS_ST = valores[5]; m.Valor_ICMS_ST = valores[6];
                    m.Valor_PIS = valores[7]; m.Valor_COFINS = valores[8]; m.Valor_Aprox_Trib = valores[9]; m.Valor_Frete = valores[10];
                    m.Base_IPI = valores[11]; m.Recebido_Dinheiro = valores[12]; m.Recebido_Cartao = valores[13]; m.Recebido_Cheques = valores[14];
                    m.Recebido_Parcelamento = valores[15]; m.Recebido_Outro = valores[16]; m.Recebido_Troco = valores[17];
                    m.Frete_Tipo = dr.GetInt32(i++);
                    m.Observacao = dr[i++].ToString();
                    m.Transportadora_ID = dr.GetInt32(i++);
                    string[] transp = new string[15];
                    for (int v = 0; v < transp.Length; v++) transp[v] = dr[i++].ToString();
                    m.Transp_Nome = transp[0]; m.Transp_Fisica_Juridica = transp[1]; m.Transp_CNPJ = transp[2]; m.Transp_Endereco = transp[3];
                    m.Transp_Cidade = transp[4]; m.Transp_UF = transp[5]; m.Transp_IE = transp[6]; m.Transp_RNTC = transp[7]; m.Transp_Numero = transp[8];
                    m.Transp_Numeracao = transp[9]; m.Transp_Placa = transp[10]; m.Transp_Placa_UF = transp[11]; m.Transp_Marca = transp[12];
                    m.Transp_Qtde = transp[13]; m.Transp_Especie = transp[14];
                    m.Peso_Liquido = dr.GetDecimal(i++);
                    m.Peso_Bruto = dr.GetDecimal(i++);
                    m.CCF = dr.GetInt32(i++);
                    m.Efetivado = dr.GetBoolean(i++);
                    i++;
                    m.Data_Alteracao = dr.IsDBNull(i) ? DateTime.MinValue : dr.GetDateTime(i);
                }
                m.Cli_For = Cli_ForBLL.get(cliFor);
                m.Operacao = OperacaoBLL.get(operacao);
                m.Caixa = CaixaBLL.get(caixa);

                cmd = new SqlCommand("SELECT Ide, Linha, Vendedor, Produto, Tipo, Qtde, Valor_Unit, Valor_Total, Desc_Valor, Valor_Final, Valor_Aprox_Trib " +
                    "FROM Movimento_Produto WHERE (Movimento = @Ide) ORDER BY Linha", con);
                cmd.Parameters.AddWithValue("@Ide", m.Ide);
                var produtos = new List<string>();
                using (SqlDataReader dr = cmd.ExecuteReader())
                    while (dr.Read())
                    {
                        m.Produtos.Add(new Movimento_Produto
                        {
                            Ide = dr.GetGuid(0), Filial = m.Filial, Sequencia = m.Sequencia, Linha = dr.GetInt32(1), Vendedor = dr.GetInt32(2),
                            Tipo = dr[4].ToString(), Qtde = dr.GetDecimal(5), Valor_Unit = dr.GetDecimal(6), Valor_Total = dr.GetDecimal(7),
                            Desc_Valor = dr.GetDecimal(8), Valor_Final = dr.GetDecimal(9), Valor_Aprox_Trib = dr.GetDecimal(10),
                        });
                        produtos.Add(dr[3].ToString());
                    }
                for (int p = 0; p < produtos.Count; p++)
                    m.Produtos[p].Produto = ProdutoBLL.get(produtos[p]);

                cmd = new SqlCommand("SELECT Linha, Tipo, Valor, Vencimento, Parcelamento_Numero, AdministradoraCartao, Banco, Cartao_Qtde " +
                    "FROM Movimento_Financeiro WHERE (Movimento = @Ide) ORDER BY Linha", con);
                cmd.Parameters.AddWithValue("@Ide", m.Ide);
                var contas = new List<int[]>();
                using (SqlDataReader dr = cmd.ExecuteReader())
                    while (dr.Read())
                    {
                        m.Financeiro.Add(new Movimento_Financeiro
                        {
                            Filial = m.Filial.Codigo, Sequencia = m.Sequencia, Linha = dr.GetInt32(0), Tipo = dr[1].ToString(), Valor = dr.GetDecimal(2),
                            Vencimento = dr.GetDateTime(3), Parcelamento_Numero = dr[4].ToString(), Cartao_Qtde = dr.GetInt32(7),
                        });
                        contas.Add(new[] { dr.GetInt32(5), dr.GetInt32(6) });
                    }
                for (int f = 0; f < contas.Count; f++)
                {
                    m.Financeiro[f].AdministradoraCartao = AdministradoraCartaoBLL.get(contas[f][0], Entity.Enumerators.FinanceiroContaEnumerators.AdministradoraCartaoEnumerators.FiltrarTipoPix.Todos);
                    m.Financeiro[f].Banco = BancoBLL.get(contas[f][1]);
                }

                cmd = new SqlCommand("SELECT Modelo, Numero_Nota, Chave_Acesso, Data_Autorizacao, Protocolo_Autorizacao, NFe_Situacao, Codigo_Status, " +
                    "Descricao_Status, Tipo_Ambiente, Numero_Recibo, Data_Hora_Recebimento, Digest_Value, XML_Autorizacao FROM Movimento_NFe WHERE (Movimento = @Ide)", con);
                cmd.Parameters.AddWithValue("@Ide", m.Ide);
                using (SqlDataReader dr = cmd.ExecuteReader())
                    while (dr.Read())
                    {
                        var n = new Movimento_NFe
                        {
                            Modelo = dr.GetInt32(0), Numero_Nota = dr.GetInt32(1), Chave_Acesso = dr[2].ToString(),
                            Data_Autorizacao = dr.IsDBNull(3) ? DateTime.MinValue : dr.GetDateTime(3), Protocolo_Autorizacao = dr[4].ToString(),
                            NFe_Situacao = dr[5].ToString(), Codigo_Status = dr.GetInt32(6), Descricao_Status = dr[7].ToString(), Tipo_Ambiente = dr.GetInt32(8),
                            Numero_Recibo = dr[9].ToString(), Data_Hora_Recebimento = dr[10].ToString(), Digest_Value = dr[11].ToString(), XML_Autorizacao = dr[12].ToString(),
                        };
                        if (n.Modelo == (int)Movimento_NFe.MODELO.NFe_55) m.NFe = n; else m.NFCe = n;
                    }

                cmd = new SqlCommand("SELECT Chave_Acesso, Modelo FROM Movimento_DocumentoReferenciado WHERE (Movimento = @Ide)", con);
                cmd.Parameters.AddWithValue("@Ide", m.Ide);
                using (SqlDataReader dr = cmd.ExecuteReader())
                    while (dr.Read())
                        m.DocumentosReferenciados.Add(new Movimento_DocumentoReferenciado { Chave_Acesso = dr[0].ToString(), Modelo = dr.GetInt32(1) });
            }
            return m;
        }

        /// <summary>
        /// Põe o item no movimento: com o número de linha seguinte quando não tem, o tipo de
        /// lançamento dado (N normal), e recalcula os totais quando pedido.
        /// </summary>
        public static void addItem(Movimento m, Movimento_Produto item, string lancamento, bool recalcular)
        {
            if (item.Linha == 0)
                item.Linha = m.Produtos.Count == 0 ? 1 : m.Produtos.Max(p => p.Linha) + 1;
            if (string.IsNullOrEmpty(item.Tipo))
                item.Tipo = lancamento;
            m.Produtos.Add(item);
            if (recalcular)
                m.calcTotais();
        }

        /// <summary>
        /// Grava o movimento numa transação: o cabeçalho (incluído ou alterado pelo Ide), os itens,
        /// o financeiro, os documentos referenciados e as notas, e o devolve como ficou gravado. As
        /// opções do ETrade de gravar itens, financeiro e notas e de validar são todas feitas; os
        /// totais e os recebidos são recalculados quando pedido.
        /// </summary>
        public static Movimento save(Movimento m, bool itens, bool estoque, bool financeiro, Movimento.LIBERAR_MOVIMENTO liberar,
            bool notas, bool contas, bool validar, bool recalcular)
        {
            if (m.Ide == Guid.Empty)
                m.Ide = Guid.NewGuid();
            if (m.Sequencia <= 0)
                throw new Exception("Movimento sem sequência.");
            if (recalcular)
                m.calcTotais();
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                con.Open();
                SqlTransaction tran = con.BeginTransaction();
                try
                {
                    foreach (string tabela in new[] { "Movimento_Produto", "Movimento_Financeiro", "Movimento_NFe", "Movimento_DocumentoReferenciado", "Movimento" })
                    {
                        SqlCommand del = new SqlCommand("DELETE FROM " + tabela + " WHERE (" + (tabela == "Movimento" ? "Ide" : "Movimento") + " = @Ide)", con, tran);
                        del.Parameters.AddWithValue("@Ide", m.Ide);
                        del.ExecuteNonQuery();
                    }
                    var campos = Cabecalho.Split(',').Select(c => c.Trim()).ToArray();
                    SqlCommand cmd = new SqlCommand("INSERT INTO Movimento (" + Cabecalho + ") VALUES (" + string.Join(", ", campos.Select(c => "@" + c)) + ")", con, tran);
                    object[] valores = { m.Ide, m.Filial.Codigo, m.Sequencia, m.Tipo ?? "S", m.Data, m.Cli_For.Codigo, m.Vendedor, m.Operacao.Codigo,
                        m.Tipo_Operacao ?? "", m.Caixa.Codigo, m.Total_Produtos, m.Total_Desconto, m.Total_Final, m.Base_ICMS, m.Valor_ICMS, m.Base_ICMS_ST,
                        m.Valor_ICMS_ST, m.Valor_PIS, m.Valor_COFINS, m.Valor_Aprox_Trib, m.Valor_Frete, m.Base_IPI, m.Recebido_Dinheiro, m.Recebido_Cartao,
                        m.Recebido_Cheques, m.Recebido_Parcelamento, m.Recebido_Outro, m.Recebido_Troco, m.Frete_Tipo, m.Observacao, m.Transportadora_ID,
                        m.Transp_Nome, m.Transp_Fisica_Juridica, m.Transp_CNPJ, m.Transp_Endereco, m.Transp_Cidade, m.Transp_UF, m.Transp_IE, m.Transp_RNTC,
                        m.Transp_Numero, m.Transp_Numeracao, m.Transp_Placa, m.Transp_Placa_UF, m.Transp_Marca, m.Transp_Qtde, m.Transp_Especie,
                        m.Peso_Liquido, m.Peso_Bruto, m.CCF, m.Efetivado, liberar == Movimento.LIBERAR_MOVIMENTO.Liberado, DateTime.Now };
                    for (int i = 0; i < campos.Length; i++)
                        cmd.Parameters.AddWithValue("@" + campos[i], valores[i] ?? "");
                    cmd.ExecuteNonQuery();

                    foreach (Movimento_Produto p in m.Produtos)
                    {
                        if (p.Ide == Guid.Empty) p.Ide = Guid.NewGuid();
                        Executar(con, tran, "INSERT INTO Movimento_Produto (Ide, Movimento, Filial, Sequencia, Linha, Vendedor, Produto, Tipo, Qtde, Valor_Unit, " +
                            "Valor_Total, Desc_Valor, Valor_Final, Valor_Aprox_Trib) VALUES (@Ide, @Movimento, @Filial, @Sequencia, @Linha, @Vendedor, @Produto, " +
                            "@Tipo, @Qtde, @Valor_Unit, @Valor_Total, @Desc_Valor, @Valor_Final, @Valor_Aprox_Trib)",
                            "@Ide", p.Ide, "@Movimento", m.Ide, "@Filial", m.Filial.Codigo, "@Sequencia", m.Sequencia, "@Linha", p.Linha, "@Vendedor", p.Vendedor,
                            "@Produto", p.Produto.Codigo, "@Tipo", p.Tipo, "@Qtde", p.Qtde, "@Valor_Unit", p.Valor_Unit, "@Valor_Total", p.Valor_Total,
                            "@Desc_Valor", p.Desc_Valor, "@Valor_Final", p.Valor_Final, "@Valor_Aprox_Trib", p.Valor_Aprox_Trib);
                    }
                    foreach (Movimento_Financeiro f in m.Financeiro)
                        Executar(con, tran, "INSERT INTO Movimento_Financeiro (Movimento, Filial, Sequencia, Linha, Tipo, Valor, Vencimento, Parcelamento_Numero, " +
                            "AdministradoraCartao, Banco, Cartao_Qtde) VALUES (@Movimento, @Filial, @Sequencia, @Linha, @Tipo, @Valor, @Vencimento, @Parcela, " +
                            "@Administradora, @Banco, @Cartao_Qtde)",
                            "@Movimento", m.Ide, "@Filial", m.Filial.Codigo, "@Sequencia", m.Sequencia, "@Linha", f.Linha, "@Tipo", f.Tipo, "@Valor", f.Valor,
                            "@Vencimento", f.Vencimento, "@Parcela", f.Parcelamento_Numero, "@Administradora", f.AdministradoraCartao.Codigo,
                            "@Banco", f.Banco.Codigo, "@Cartao_Qtde", f.Cartao_Qtde);
                    foreach (Movimento_DocumentoReferenciado d in m.DocumentosReferenciados)
                        Executar(con, tran, "INSERT INTO Movimento_DocumentoReferenciado (Movimento, Chave_Acesso, Modelo) VALUES (@Movimento, @Chave, @Modelo)",
                            "@Movimento", m.Ide, "@Chave", d.Chave_Acesso, "@Modelo", d.Modelo);
                    foreach (Movimento_NFe n in new[] { m.NFe, m.NFCe })
                        if (!string.IsNullOrEmpty(n.Chave_Acesso) || n.Numero_Nota > 0)
                            Executar(con, tran, "INSERT INTO Movimento_NFe (Movimento, Filial, Sequencia, Modelo, Numero_Nota, Chave_Acesso, Data_Autorizacao, " +
                                "Protocolo_Autorizacao, NFe_Situacao, Codigo_Status, Descricao_Status, Tipo_Ambiente, Numero_Recibo, Data_Hora_Recebimento, " +
                                "Digest_Value, XML_Autorizacao) VALUES (@Movimento, @Filial, @Sequencia, @Modelo, @Numero, @Chave, @Data, @Protocolo, @Situacao, " +
                                "@Status, @Descricao, @Ambiente, @Recibo, @Recebimento, @Digest, @Xml)",
                                "@Movimento", m.Ide, "@Filial", m.Filial.Codigo, "@Sequencia", m.Sequencia, "@Modelo", n.Modelo, "@Numero", n.Numero_Nota,
                                "@Chave", n.Chave_Acesso, "@Data", n.Data_Autorizacao < new DateTime(1753, 1, 1) ? (object)DBNull.Value : n.Data_Autorizacao,
                                "@Protocolo", n.Protocolo_Autorizacao, "@Situacao", n.NFe_Situacao, "@Status", n.Codigo_Status, "@Descricao", n.Descricao_Status,
                                "@Ambiente", n.Tipo_Ambiente, "@Recibo", n.Numero_Recibo, "@Recebimento", n.Data_Hora_Recebimento, "@Digest", n.Digest_Value,
                                "@Xml", n.XML_Autorizacao);
                    tran.Commit();
                }
                catch
                {
                    tran.Rollback();
                    throw;
                }
            }
            return get(m.Filial.Codigo, m.Sequencia);
        }

        /// <summary>Grava a efetivação do movimento, do estoque e do financeiro, com quando e por quem.</summary>
        public static void updateEfetivar(Movimento m)
        {
            using (SqlConnection con = new SqlConnection(Dados.StringDeConexao))
            {
                con.Open();
                Executar(con, null, "UPDATE Movimento SET Efetivado = @Efetivado, Efetivado_Data = @Data, Efetivado_Por = @Por, " +
                    "EfetivadoEstoque = @Estoque, EfetivadoEstoqueData = @EstoqueData, EfetivadoEstoquePor = @EstoquePor, " +
                    "EfetivadoFinanceiro = @Financeiro, EfetivadoFinanceiroData = @FinanceiroData, EfetivadoFinanceiroPor = @FinanceiroPor, " +
                    "Data_Alteracao = @Alteracao WHERE (Ide = @Ide)",
                    "@Efetivado", m.Efetivado, "@Data", m.Efetivado_Data, "@Por", m.Efetivado_Por, "@Estoque", m.EfetivadoEstoque,
                    "@EstoqueData", m.EfetivadoEstoqueData, "@EstoquePor", m.EfetivadoEstoquePor, "@Financeiro", m.EfetivadoFinanceiro,
                    "@FinanceiroData", m.EfetivadoFinanceiroData, "@FinanceiroPor", m.EfetivadoFinanceiroPor, "@Alteracao", m.Data_Alteracao, "@Ide", m.Ide);
            }
        }

        static void Executar(SqlConnection con, SqlTransaction tran, string sql, params object[] parametros)
        {
            SqlCommand cmd = new SqlCommand(sql, con, tran);
            for (int i = 0; i < parametros.Length; i += 2)
                cmd.Parameters.AddWithValue((string)parametros[i], parametros[i + 1] ?? "");
            cmd.ExecuteNonQuery();
        }
    }
}
