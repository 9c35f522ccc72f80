using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using BLL;
using Xunit;

namespace Testes
{
    /// <summary>Emissão de NF-e e NFC-e contra o stand-in da SEFAZ (stubs/Sefaz) em 127.0.0.1.</summary>
    [Collection("banco")]
    public class NFeEmissaoTests
    {
        // números de nota novos a cada execução: o stand-in guarda as chaves que autorizou
        static readonly int Numero = (int)(DateTime.Now.Ticks / 10000000 % 90000000) * 10;
        static readonly string Url = "https://127.0.0.1:" + (Environment.GetEnvironmentVariable("SEFAZ_PORTA") ?? "14443") + "/ws/";

        public NFeEmissaoTests()
        {
            Ambiente.Modo(0);
            Vendas.Fiscal();
            if (Convert.ToInt32(Ambiente.Sql("SELECT COUNT(*) FROM NFe_Certificados")) > 0) return;
            // o número de série do certificado A1 da loja, como o usuário o copia do certificado instalado
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            var cert = store.Certificates.Find(X509FindType.FindBySubjectName, "LOJA TESTE LTDA", false)[0];
            store.Close();
            Ambiente.Sql("INSERT INTO NFe_Certificados (Codigo_NFe_Parametro, Serie_Certificado) VALUES (1, '" + cert.SerialNumber + "')");
            foreach (var (servico, caminho) in new[] { ("Status", "NfeStatusServico2"), ("Autorizacao", "NfeAutorizacao"), ("AutorizacaoNFCe", "NfeAutorizacao"), ("Ret_Recepção", "NfeRetAutorizacao"),
                         ("RecepcaoEvento", "RecepcaoEvento"), ("RecepcaoEventoNFCe", "RecepcaoEvento"), ("Inutilização", "NfeInutilizacao2"), ("InutilizaçãoNFCe", "NfeInutilizacao2") })
                NFe_WebServices.save(new NFe_WebServices { Estado = "RJ", Tipo = "H", Servico = servico, Endereco = Url + caminho + ".asmx", Versao = 3.10m });
        }

        static NFe_Saida Preparar(int seq, int modelo, int numero)
        {
            Vendas.Criar(seq);
            var o = NFe_Saida.getNFe(1, seq, 1, modelo);
            o.NFCe_Data_Nota = DateTime.Now;
            string chave = NFePlugin.getChave_Acesso(1, numero, "33", o.NFCe_Data_Nota, modelo, 1);
            if (modelo == 55) { o.NFe_Num = numero; o.NFe = chave; } else { o.NFCe_Numero = numero; o.NFCe = chave; }
            o.Dados_NFe.Chave_NFe = chave;
            return o;
        }

        static string Assinada(NFe_Saida o)
        {
            return NFePlugin.AssinarXML(NFePlugin.getXML(o), "infNFe", o.Filial.getCertificado, o, true);
        }

        [Fact]
        public void StatusDoServico()
        {
            Assert.Equal("107 - Servico em Operacao", NFePlugin.NFeStatusServico(1));
        }

        [Fact]
        public void ChaveDeAcessoComDigitoVerificador()
        {
            string chave = NFePlugin.getChave_Acesso(1, 123, "33", new DateTime(2026, 12, 5), 55, 1);
            Assert.Equal(44, chave.Length);
            Assert.Equal("3326121111111100019155001000000123" + "1016664" + "01", chave.Substring(0, 43));
            Assert.Equal('6', chave[43]);
            Assert.Equal("20261217", NFePlugin.genLote(new DateTime(2026, 12, 5), 1, 7));
        }

        [Fact]
        public void AutorizarNFeEGuardar()
        {
            var o = Preparar(7201, 55, Numero + 1);
            string xml = Assinada(o);
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            Assert.Equal("NFe" + o.NFe, ((XmlElement)doc.GetElementsByTagName("infNFe")[0]).GetAttribute("Id"));
            Assert.Equal("http://www.w3.org/2000/09/xmldsig#rsa-sha1", ((XmlElement)doc.GetElementsByTagName("SignatureMethod")[0]).GetAttribute("Algorithm"));
            var ret = NFePlugin.NFeEnviarAutorizacao(xml, NFePlugin.genLote(DateTime.Today, 1, 7201), 1, 55);
            Assert.Equal(100, ret.CStatus);
            Assert.False(string.IsNullOrEmpty(ret.Protocolo_Autorizacao));
            Assert.Equal(doc.GetElementsByTagName("DigestValue")[0].InnerText, ret.Digest_Value);
            ret.Chave_NFe = o.NFe;
            ret.Num_NFe = o.NFe_Num;
            ret.XML_NFe = xml;
            ret.Data_Saida = o.NFCe_Data_Nota;
            ret.Data_Cancelamento = new DateTime(1900, 1, 1);
            o.Dados_NFe = ret;
            NFe_Saida.saveNFe(o);
            var lido = NFe_Saida_Dados.getNFe(o.NFe, 1);
            Assert.Equal(ret.Protocolo_Autorizacao, lido.Protocolo_Autorizacao);
            Assert.StartsWith("<protNFe", lido.Xml_Autorizacao);
        }
    
        [Fact]
        public void NfceComQrCodeAutorizadaEAssinaturaAdulteradaRecusada()
        {
            var o = Preparar(7202, 65, Numero + 2);
            string xml = Assinada(o);
            Assert.Contains("<qrCode><![CDATA[http://www4.fazenda.rj.gov.br/consultaNFCe/QRCode?chNFe=" + o.NFCe, xml);
            var adulterada = xml.Replace("<vNF>120.00</vNF>", "<vNF>12.00</vNF>");
            Assert.NotEqual(xml, adulterada);
            Assert.Equal(297, NFePlugin.NFeEnviarAutorizacao(adulterada, "1", 1, 65).CStatus);
            var ret = NFePlugin.NFeEnviarAutorizacao(xml, "2", 1, 65);
            Assert.Equal(100, ret.CStatus);
            Assert.Equal(204, NFePlugin.NFeEnviarAutorizacao(xml, "3", 1, 65).CStatus);
        }

        [Fact]
        public void EnvioAssincronoEConsultaDoRecibo()
        {
            var o = Preparar(7203, 55, Numero + 3);
            var mov = new Entity.Movimento { Filial = Filial.get(1) };
            var nfe = NFePlugin.NFeEnviarAutorizacaoAssincrona(mov, Entity.Movimento_NFe.MODELO.Modelo_55, Assinada(o), "7203");
            Assert.Equal(100, nfe.Codigo_Status);
            Assert.StartsWith("<protNFe", nfe.XML_Autorizacao);
            var consulta = NFePlugin.NFeRetNFe(nfe.Numero_Recibo, 1);
            Assert.Equal(100, consulta.CStatus);
            Assert.Equal(nfe.Protocolo_Autorizacao, consulta.Protocolo_Autorizacao);
        }

        [Fact]
        public void CancelamentoInutilizacaoECartaDeCorrecao()
        {
            var o = Preparar(7204, 55, Numero + 4);
            var cert = o.Filial.getCertificado;
            var ret = NFePlugin.NFeEnviarAutorizacao(Assinada(o), "4", 1, 55);
            Assert.Equal(100, ret.CStatus);
            o.Dados_NFe.Protocolo_Autorizacao = ret.Protocolo_Autorizacao;
            string evento = NFePlugin.AssinarXML(NFePlugin.getXML_Cancelamento("33", 2, "Venda cancelada a pedido do cliente", o), "infEvento", cert, o, false);
            var canc = NFePlugin.NFeCancelamentoNFe(evento, "5", 1, 55);
            Assert.Equal(135, canc.CStatus);
            Assert.False(string.IsNullOrEmpty(canc.Protocolo_Cancelamento));
            Assert.Contains("<retEvento", canc.XML_retCancNFe);

            string inut = NFePlugin.AssinarXML(NFePlugin.getXML_Inutilizacao("33", 2, "Numeração pulada por falha no sistema", NFe_Filial.get(1), Numero + 5, Numero + 6, 55), "infInut", cert, new NFe_Saida(), false);
            Assert.Contains("<xJust>Numeracao pulada", inut);
            var r = NFePlugin.NFeInutilizacaoNFe(inut, 1, 55);
            Assert.Equal(102, r.CStatus);
            Assert.False(string.IsNullOrEmpty(r.Protocolo_Cancelamento));

            string cce = NFePlugin.getXML_CartaCorrecao("33", 2, "Corrigir o endereco de entrega para Rua B", o);
            var doc = new XmlDocument();
            doc.LoadXml(cce);
            Assert.Equal("110110", doc.GetElementsByTagName("tpEvento")[0].InnerText);
            Assert.Equal("ID110110" + o.NFe + "01", ((XmlElement)doc.GetElementsByTagName("infEvento")[0]).GetAttribute("Id"));
        }

        [Fact]
        public void RegimeNormalNaoLevaCreditoDoSimples()
        {
            Ambiente.Sql("UPDATE Classes_Imposto_Operacao SET CST_ICMS_Simples = '101' WHERE Classe_Imposto = 1 AND Operacao = 500");
            try { Assert.DoesNotContain("pCredSN", NFePlugin.getXML(Preparar(7205, 55, Numero + 7))); }
            finally { Ambiente.Sql("UPDATE Classes_Imposto_Operacao SET CST_ICMS_Simples = '102' WHERE Classe_Imposto = 1 AND Operacao = 500"); }
        }
    }
}
