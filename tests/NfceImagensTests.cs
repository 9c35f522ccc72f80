using System;
using System.Drawing;
using System.IO;
using BLL;
using Xunit;
using ZXing;

namespace Testes
{
    [Collection("banco")]
    public class NfceImagensTests
    {
        public NfceImagensTests() { Ambiente.Modo(0); }

        static string Ler(Bitmap imagem, BarcodeFormat formato)
        {
            // margem branca em volta, como no papel
            var com = new Bitmap(imagem.Width + 40, imagem.Height + 40);
            using (var g = Graphics.FromImage(com)) { g.Clear(Color.White); g.DrawImage(imagem, 20, 20, imagem.Width, imagem.Height); }
            var leitor = new BarcodeReader { AutoRotate = false };
            leitor.Options.PossibleFormats = new[] { formato };
            leitor.Options.TryHarder = true;
            var r = leitor.Decode(com);
            return r == null ? null : r.Text;
        }

        static NFe_Saida Nfce(int seq, string chave)
        {
            Vendas.Criar(seq, chave);
            var o = NFe_Saida.getNFe(1, seq, 1, 65);
            o.Dados_NFe.Chave_NFe = chave;
            o.Dados_NFe.Digest_Value = "aGVsbG8gd29ybGQ=";
            o.NFCe_Data_Nota = new DateTime(2026, 12, 14, 10, 30, 0);
            return o;
        }

        [Fact]
        public void CodigoDeBarrasDaChave()
        {
            string chave = "33261211111111000191650010000000461000070048";
            var png = Convert.FromBase64String(NFe_Saida.getCodigoBarras(chave));
            var imagem = new Bitmap(new MemoryStream(png));
            Assert.Equal(1680, imagem.Width);
            Assert.Equal(chave, Ler(imagem, BarcodeFormat.CODE_128));
            var o = Nfce(7101, chave);
            Assert.Equal(chave, Ler(new Bitmap(new MemoryStream(Convert.FromBase64String(o.getCodigo_Barras))), BarcodeFormat.CODE_128));
        }

        [Fact]
        public void QrCodeDaConsulta()
        {
            var o = Nfce(7102, "33261211111111000191650010000000471000070055");
            string url = o.getURL_QRCode(o.Dados_NFe.Digest_Value);
            Assert.StartsWith("http://www4.fazenda.rj.gov.br/consultaNFCe/QRCode?chNFe=33261211111111000191650010000000471000070055&nVersao=100&tpAmb=2&cDest=22222222000100", url);
            string semToken = url.Substring(url.IndexOf('?') + 1, url.IndexOf("&cHashQRCode=") - url.IndexOf('?') - 1);
            string hash;
            using (var sha = System.Security.Cryptography.SHA1.Create())
                hash = BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(semToken + "TOKEN123"))).Replace("-", "").ToLower();
            Assert.EndsWith("&cHashQRCode=" + hash, url);
            Assert.Contains("&cIdToken=000001", url);
            Assert.Equal("<![CDATA[" + url + "]]>", o.getURL_QRCode_para_o_XML(o.Dados_NFe.Digest_Value));
            Assert.Equal(url, Ler((Bitmap)o.getQRCode(url), BarcodeFormat.QR_CODE));
        }
    
        [Fact]
        public void CupomTermicoNaImpressoraDaFilial()
        {
            var o = Nfce(7103, "33261211111111000191650010000000481000070062");
            Assert.Equal("PDF", o.Filial.Impressora);
            var pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(pasta);
            int antes = Directory.GetFiles(pasta, "*.pdf").Length;
            o.printTermicaNFCe();
            var limite = DateTime.Now.AddSeconds(30);
            while (Directory.GetFiles(pasta, "*.pdf").Length == antes && DateTime.Now < limite)
                System.Threading.Thread.Sleep(200);
            Assert.Equal(antes + 1, Directory.GetFiles(pasta, "*.pdf").Length);
        }
    }
}
