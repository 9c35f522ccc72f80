using System;
using System.Linq;
using BLL;
using DAL;
using Xunit;

namespace Testes
{
    [Collection("banco")]
    public class CadastrosFiscaisTests
    {
        public CadastrosFiscaisTests() { Ambiente.Modo(0); Vendas.Fiscal(); }

        [Fact]
        public void DadosFiscaisDaFilial()
        {
            var f = NFe_FilialDAL.get(1);
            Assert.Equal("Rua do Comércio", f.Endereco);
            Assert.Equal("100", f.Num);
            Assert.Equal("Loja 2", f.Comp);
            Assert.Equal(3303302, f.Cidades.Cod_Cidade);
            Assert.Equal(2, f.Ambiente);
            f.NFe_Numero = 555; f.NFCe_Numero = 66; f.NFCe_Token = "T2"; f.NFCe_Seq_Token = "000002";
            NFe_FilialDAL.upParametrosNFe(f);
            f.Obs1 = "Volte sempre"; f.Obs2 = ""; f.Obs3 = ""; f.Obs4 = "";
            NFe_FilialDAL.upObsNFe(f);
            var lido = NFe_FilialDAL.get(1);
            Assert.Equal(555, lido.NFe_Numero);
            Assert.Equal("Volte sempre", lido.Obs1);
            Assert.Equal("", NFe_FilialDAL.getSerial(1));
            Ambiente.Sql("INSERT INTO Keys (Filial, Serial) VALUES (1, 'ABC-123')");
            Assert.Equal("ABC-123", NFe_FilialDAL.getSerial(1));
            f.Razao_Social = "Loja Teste Eireli";
            NFe_FilialDAL.upParametrosFilialRegistro(f);
            lido = NFe_FilialDAL.get(1);
            Assert.Equal("Loja Teste Eireli", lido.Razao_Social);
            Assert.Equal("Rua do Comércio, 100 - Loja 2", lido.Endereco_Completo);
        }

        [Fact]
        public void FilialComParametroDeNotaDeOutroCodigo()
        {
            Ambiente.Sql("INSERT INTO Parametros_Filial (Codigo, Nome, CNPJ, Razao_Social, Endereco, Cidade, UF, NFe_Parametro, Extra11) VALUES (3, 'Filial 3', '11111111000353', 'Loja Tres Ltda', 'Rua B, 20 - Fundos', 'Niterói', 'RJ', 4, 'PDF')");
            Ambiente.Sql("INSERT INTO NFe_Parametros (Codigo, NFe_Numero_Saida, tpAmb, NFe_Serie) VALUES (4, 10, 2, '1')");
            var f = NFe_FilialDAL.get(3);
            f.Obs1 = "Filial tres"; f.Impressora = "PDF3";
            NFe_FilialDAL.upObsNFe(f);
            NFe_FilialDAL.upParametrosFilial(f);
            NFe_FilialDAL.upParametrosFilialRegistro(f);
            var lido = NFe_FilialDAL.get(3);
            Assert.Equal("Filial tres", lido.Obs1);
            Assert.Equal("PDF3", lido.Impressora);
            Assert.Equal("Rua B, 20 - Fundos", lido.Endereco_Completo);
        }

        [Fact]
        public void OperacoesRegrasCestECidades()
        {
            var op = NFe_Operacao.get(500, 1);
            Assert.Equal("Venda de mercadoria", op.Nome);
            Assert.Equal(1, op.getTipo_Estado(55));
            Assert.Equal("DEV", NFe_Operacao.get(70, 2).Tipo);
            var regras = NFe_Classe_Imposto_OperacaoDAL.listByClasse(2);
            var st = regras.Single(r => r.Operacao == 500);
            Assert.Equal("ICMSSN900", st.getICMS_CST_Tag_Grupo(true));
            Assert.Equal("ICMS10", st.getICMS_CST_Tag_Grupo(false));
            Assert.Equal("PISNT", st.getGrupo_PIS_Tipo);
            Assert.False(CestDAL.valid("0300100"));
            CestDAL.set(new Cest { CEST = "0300100", NCM = "22021000", Nome = "Refrigerantes" });
            Assert.True(CestDAL.valid("0300100"));
            CestDAL.up(new Cest { CEST = "0300100", NCM = "22021000", Nome = "Refrigerante em lata" });
            Assert.Equal("Refrigerante em lata", CestDAL.get("0300100").Nome);
            Assert.Single(CestDAL.getByNCM("2202"));
            Ambiente.Sql("INSERT INTO Carga_Tributaria (NCM, Aliq_Nacional) VALUES ('22021000', NULL)");
            Assert.Equal(0m, NFe_Saida_ProdutoDAL.getCargaTrib("22021000"));
            Assert.Equal(33, NFe_Cidades.get("RJ", "NITERÓI").Cod_UF);
            Assert.Equal(9999999, NFe_Cidades.get("EX", "").Cod_Cidade);
        }

        [Fact]
        public void EmailEServicosDaSefaz()
        {
            Ambiente.Sql("DELETE FROM Email_Configuracao");
            Ambiente.Sql("INSERT INTO Email_Configuracao (Configuracao, Servidor, Nome, Email, Usuario, Senha, SSL, Porta) VALUES ('Padrão', 'smtp.loja', 'Loja', 'nfe@loja', 'nfe', 'x', 1, 587)");
            NFe_Email.upSenhaPadrao("nova-senha");
            var e = NFe_Email.get();
            Assert.Equal("nova-senha", e.Senha);
            Assert.True(e.SSL);
            Assert.Equal(587, e.Porta);
            // no banco do ETrade, para não trocar os endereços do stand-in da SEFAZ que os testes de emissão gravaram
            Ambiente.Modo(1);
            NFe_WebServices.upVersao301();
            Assert.Contains("svrs.rs.gov.br", NFe_WebServices.getAutorizacao(2, 55, "RJ"));
            Assert.Contains("fazenda.sp.gov.br", NFe_WebServices.getRecepcaoEvento(1, 65, "SP"));
            NFe_WebServices.save(new NFe_WebServices { Estado = "MG", Tipo = "P", Servico = "Status", Endereco = "https://mg/status", Versao = 3.10m });
            NFe_WebServices.save(new NFe_WebServices { Estado = "MG", Tipo = "P", Servico = "Status", Endereco = "https://mg/status2", Versao = 3.10m });
            Assert.Equal("https://mg/status2", NFe_WebServices.getStatus(1, "MG"));
            Ambiente.Modo(0);
        }
    }
}
