// Stand-in for the tax authority's (SEFAZ) NF-e/NFC-e web services, layout 3.10: SOAP 1.2 over HTTPS
// on 127.0.0.1 with a TLS client certificate. Each service is served at its own path,
// /ws/<service>.asmx (NfeStatusServico2, NfeAutorizacao, NfeRetAutorizacao, RecepcaoEvento,
// NfeInutilizacao2). It reads each request, checks the path and the SOAP action against the envelope,
// the XML signatures (RSA-SHA1 with a SHA-1 digest, as the layout requires) and the access keys, and
// answers in the authority's layout with values it computes: status, authorisation (synchronous and
// by receipt), cancellation event and number voiding. Nothing it answers is canned.
// Usage: Sefaz --porta 14443 --cert run/certs/servidor.pfx --senha sefaz
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Microsoft.AspNetCore.Server.Kestrel.Https;

const string NS = "http://www.portalfiscal.inf.br/nfe";
int porta = 14443;
string pfx = "run/certs/servidor.pfx", senha = "sefaz";
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--porta") porta = int.Parse(args[++i]);
    else if (args[i] == "--cert") pfx = args[++i];
    else if (args[i] == "--senha") senha = args[++i];
}

var autorizadas = new ConcurrentDictionary<string, string>();   // chave -> protocolo
var recibos = new ConcurrentDictionary<string, string>();       // recibo -> protNFe (xml)
long sequencia = DateTime.UtcNow.Ticks % 1000000000;
string Numero() => Interlocked.Increment(ref sequencia).ToString("000000000");
string Agora() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "-03:00";

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k => k.Listen(System.Net.IPAddress.Loopback, porta, l => l.UseHttps(new HttpsConnectionAdapterOptions
{
    ServerCertificate = X509CertificateLoader.LoadPkcs12FromFile(pfx, senha),
    ClientCertificateMode = ClientCertificateMode.RequireCertificate,
    ClientCertificateValidation = (c, ch, e) => true,
})));
var app = builder.Build();

app.MapPost("/ws/{nome}.asmx", async (string nome, HttpContext ctx) =>
{
    string corpo = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
    string acao = ctx.Request.ContentType?.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("action="))?.Substring(7).Trim('"') ?? "";
    var env = new XmlDocument { PreserveWhitespace = true };
    try { env.LoadXml(corpo); }
    catch (XmlException e) { return Falha(ctx, "XML mal formado: " + e.Message); }

    var cabecalho = env.SelectSingleNode("//*[local-name()='nfeCabecMsg']") as XmlElement;
    var dados = env.SelectSingleNode("//*[local-name()='nfeDadosMsg']") as XmlElement;
    if (cabecalho == null || dados == null || dados.FirstChild == null)
        return Falha(ctx, "Envelope sem nfeCabecMsg ou nfeDadosMsg");
    string servico = cabecalho.NamespaceURI;
    if (!acao.StartsWith(servico + "/") || dados.NamespaceURI != servico)
        return Falha(ctx, "A ação SOAP '" + acao + "' não corresponde ao serviço " + servico);
    if (servico != "http://www.portalfiscal.inf.br/nfe/wsdl/" + nome)
        return Falha(ctx, "O serviço " + servico + " não é servido em " + ctx.Request.Path);
    var pedido = dados.ChildNodes.OfType<XmlElement>().First();
    string cUF = Texto(cabecalho, "cUF");
    string resposta = (nome, pedido.LocalName) switch
    {
        ("NfeStatusServico2", "consStatServ") => $"<retConsStatServ versao=\"3.10\" xmlns=\"{NS}\"><tpAmb>{Texto(pedido, "tpAmb")}</tpAmb><verAplic>SEFAZ-STANDIN</verAplic><cStat>107</cStat><xMotivo>Servico em Operacao</xMotivo><cUF>{Texto(pedido, "cUF")}</cUF><dhRecbto>{Agora()}</dhRecbto><tMed>1</tMed></retConsStatServ>",
        ("NfeAutorizacao", "enviNFe") => Lote(pedido, cUF),
        ("NfeRetAutorizacao", "consReciNFe") => Recibo(pedido, cUF),
        ("RecepcaoEvento", "envEvento") => Eventos(pedido),
        ("NfeInutilizacao2", "inutNFe") => Inutilizar(pedido),
        _ => null,
    };
    if (resposta == null) return Falha(ctx, "Pedido desconhecido: " + pedido.LocalName);
    return Results.Content($"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body><nfeResultMsg xmlns=\"{servico}\">{resposta}</nfeResultMsg></soap:Body></soap:Envelope>", "application/soap+xml; charset=utf-8");
});

Console.WriteLine("SEFAZ stand-in on https://127.0.0.1:" + porta);
app.Run();

IResult Falha(HttpContext ctx, string motivo) =>
    Results.Content($"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body><soap:Fault><soap:Code><soap:Value>soap:Sender</soap:Value></soap:Code><soap:Reason><soap:Text xml:lang=\"pt-BR\">{System.Security.SecurityElement.Escape(motivo)}</soap:Text></soap:Reason></soap:Fault></soap:Body></soap:Envelope>",
        "application/soap+xml; charset=utf-8", Encoding.UTF8, 500);

static string Texto(XmlNode no, string nome) => no.SelectSingleNode(".//*[local-name()='" + nome + "']")?.InnerText ?? "";

// The signature of the element (NFe, evento, inutNFe): the Reference must point at its info
// element, the algorithms must be RSA-SHA1 and SHA-1, and the digest and signature must verify with
// the certificate in KeyInfo. Returns null when valid, else the rejection's cStat and reason.
static string Assinatura(XmlElement raiz, string info, out string digest)
{
    const string Difere = "297 Rejeicao: Assinatura difere do calculado";
    digest = "";
    var doc = new XmlDocument { PreserveWhitespace = true };
    doc.LoadXml(raiz.OuterXml);
    var sig = doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#").OfType<XmlElement>().FirstOrDefault();
    var alvo = doc.GetElementsByTagName(info, "http://www.portalfiscal.inf.br/nfe").OfType<XmlElement>().FirstOrDefault();
    if (sig == null || alvo == null) return Difere;
    var signed = new SignedXml(doc);
    signed.LoadXml(sig);
    var refs = signed.SignedInfo.References.OfType<Reference>().ToList();
    if (refs.Count != 1 || refs[0].Uri != "#" + alvo.GetAttribute("Id")) return Difere;
    if (signed.SignatureMethod != SignedXml.XmlDsigRSASHA1Url || refs[0].DigestMethod != SignedXml.XmlDsigSHA1Url)
        return "298 Rejeicao: Assinatura difere do padrao do Projeto";
    var cert = signed.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(k => k.Certificates.OfType<X509Certificate2>()).FirstOrDefault();
    if (cert == null) return Difere;
    digest = Convert.ToBase64String(refs[0].DigestValue);
    try { return signed.CheckSignature(cert, true) ? null : Difere; }
    catch (CryptographicException) { return Difere; }
}

// Check digit of the access key: modulus 11 with weights 2 to 9 from the right.
static int DV(string chave43)
{
    int soma = 0, peso = 2;
    for (int i = chave43.Length - 1; i >= 0; i--)
    {
        soma += (chave43[i] - '0') * peso;
        peso = peso == 9 ? 2 : peso + 1;
    }
    int resto = soma % 11;
    return resto < 2 ? 0 : 11 - resto;
}

// The key the invoice's own fields make: cUF, AAMM of dhEmi, CNPJ, mod, serie, nNF, tpEmis, cNF, cDV.
static string ChaveDosCampos(XmlElement infNFe)
{
    string dhEmi = Texto(infNFe, "dhEmi");
    string aamm = dhEmi.Length >= 7 ? dhEmi.Substring(2, 2) + dhEmi.Substring(5, 2) : "";
    var emit = infNFe.SelectSingleNode("*[local-name()='emit']");
    string corpo = Texto(infNFe, "cUF") + aamm + (emit == null ? "" : Texto(emit, "CNPJ")) + Texto(infNFe, "mod").PadLeft(2, '0') +
                   Texto(infNFe, "serie").PadLeft(3, '0') + Texto(infNFe, "nNF").PadLeft(9, '0') + Texto(infNFe, "tpEmis") + Texto(infNFe, "cNF").PadLeft(8, '0');
    return corpo + Texto(infNFe, "cDV");
}

string Protocolo(XmlElement nfe, string cUF)
{
    var infNFe = nfe.SelectSingleNode("*[local-name()='infNFe']") as XmlElement;
    string chave = infNFe == null ? "" : infNFe.GetAttribute("Id").Replace("NFe", "");
    string tpAmb = infNFe == null ? "" : Texto(infNFe, "tpAmb");
    string cStat, motivo, nProt = "", digVal;
    string erro = Assinatura(nfe, "infNFe", out digVal);
    if (erro != null) { cStat = erro[..3]; motivo = erro[4..]; }
    else if (chave.Length != 44 || chave != ChaveDosCampos(infNFe) || DV(chave.Substring(0, 43)).ToString() != chave.Substring(43))
    { cStat = "502"; motivo = "Rejeicao: Erro na Chave de Acesso - Campo Id nao corresponde a concatenacao dos campos correspondentes"; }
    else if (autorizadas.ContainsKey(chave)) { cStat = "204"; motivo = "Rejeicao: Duplicidade de NF-e"; }
    else
    {
        cStat = "100"; motivo = "Autorizado o uso da NF-e";
        nProt = cUF + "3" + Numero().PadLeft(11, '0');
        autorizadas[chave] = nProt;
    }
    return $"<protNFe versao=\"3.10\"><infProt><tpAmb>{tpAmb}</tpAmb><verAplic>SEFAZ-STANDIN</verAplic><chNFe>{chave}</chNFe><dhRecbto>{Agora()}</dhRecbto>" +
           (nProt.Length > 0 ? $"<nProt>{nProt}</nProt>" : "") + $"<digVal>{digVal}</digVal><cStat>{cStat}</cStat><xMotivo>{motivo}</xMotivo></infProt></protNFe>";
}

string Lote(XmlElement envi, string cUF)
{
    var notas = envi.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "NFe").ToList();
    string tpAmb = notas.Count > 0 ? Texto(notas[0], "tpAmb") : "";
    string cabeca = $"<tpAmb>{tpAmb}</tpAmb><verAplic>SEFAZ-STANDIN</verAplic>";
    if (notas.Count == 0)
        return $"<retEnviNFe versao=\"3.10\" xmlns=\"{NS}\">{cabeca}<cStat>225</cStat><xMotivo>Rejeicao: Falha no Schema XML do lote de NFe</xMotivo><cUF>{cUF}</cUF><dhRecbto>{Agora()}</dhRecbto></retEnviNFe>";
    string protocolos = string.Concat(notas.Select(n => Protocolo(n, cUF)));
    if (Texto(envi, "indSinc") == "1")
        return $"<retEnviNFe versao=\"3.10\" xmlns=\"{NS}\">{cabeca}<cStat>104</cStat><xMotivo>Lote processado</xMotivo><cUF>{cUF}</cUF><dhRecbto>{Agora()}</dhRecbto>{protocolos}</retEnviNFe>";
    string nRec = cUF + "1" + Numero().PadLeft(12, '0');
    recibos[nRec] = protocolos;
    return $"<retEnviNFe versao=\"3.10\" xmlns=\"{NS}\">{cabeca}<cStat>103</cStat><xMotivo>Lote recebido com sucesso</xMotivo><cUF>{cUF}</cUF><dhRecbto>{Agora()}</dhRecbto><infRec><nRec>{nRec}</nRec><tMed>1</tMed></infRec></retEnviNFe>";
}

string Recibo(XmlElement cons, string cUF)
{
    string nRec = Texto(cons, "nRec");
    string cabeca = $"<tpAmb>{Texto(cons, "tpAmb")}</tpAmb><verAplic>SEFAZ-STANDIN</verAplic><nRec>{nRec}</nRec>";
    if (!recibos.TryGetValue(nRec, out var protocolos))
        return $"<retConsReciNFe versao=\"3.10\" xmlns=\"{NS}\">{cabeca}<cStat>106</cStat><xMotivo>Lote nao localizado</xMotivo><cUF>{cUF}</cUF><dhRecbto>{Agora()}</dhRecbto></retConsReciNFe>";
    return $"<retConsReciNFe versao=\"3.10\" xmlns=\"{NS}\">{cabeca}<cStat>104</cStat><xMotivo>Lote processado</xMotivo><cUF>{cUF}</cUF><dhRecbto>{Agora()}</dhRecbto>{protocolos}</retConsReciNFe>";
}

string Eventos(XmlElement env)
{
    var sb = new StringBuilder();
    string tpAmb = "";
    foreach (var evento in env.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "evento"))
    {
        var inf = (XmlElement)evento.SelectSingleNode("*[local-name()='infEvento']");
        string chave = Texto(inf, "chNFe"), tpEvento = Texto(inf, "tpEvento");
        tpAmb = Texto(inf, "tpAmb");
        string cStat, motivo, nProt = "";
        string erro = Assinatura(evento, "infEvento", out _);
        if (erro != null) { cStat = erro[..3]; motivo = erro[4..]; }
        else if (inf.GetAttribute("Id") != "ID" + tpEvento + chave + Texto(inf, "nSeqEvento").PadLeft(2, '0'))
        { cStat = "490"; motivo = "Rejeicao: Id do evento nao corresponde a concatenacao dos campos"; }
        else if (!autorizadas.TryGetValue(chave, out var prot)) { cStat = "217"; motivo = "Rejeicao: NF-e nao consta na base de dados da SEFAZ"; }
        else if (tpEvento == "110111" && Texto(inf, "nProt") != prot) { cStat = "222"; motivo = "Rejeicao: Protocolo de Autorizacao de Uso difere do cadastrado"; }
        else
        {
            cStat = "135"; motivo = "Evento registrado e vinculado a NF-e";
            nProt = chave.Substring(0, 2) + "3" + Numero().PadLeft(11, '0');
        }
        sb.Append($"<retEvento versao=\"1.00\"><infEvento><tpAmb>{tpAmb}</tpAmb><verAplic>SEFAZ-STANDIN</verAplic><cOrgao>{Texto(inf, "cOrgao")}</cOrgao><cStat>{cStat}</cStat><xMotivo>{motivo}</xMotivo>" +
                  $"<chNFe>{chave}</chNFe><tpEvento>{tpEvento}</tpEvento><nSeqEvento>{Texto(inf, "nSeqEvento")}</nSeqEvento><dhRegEvento>{Agora()}</dhRegEvento>" +
                  (nProt.Length > 0 ? $"<nProt>{nProt}</nProt>" : "") + "</infEvento></retEvento>");
    }
    return $"<retEnvEvento versao=\"1.00\" xmlns=\"{NS}\"><idLote>{Texto(env, "idLote")}</idLote><tpAmb>{tpAmb}</tpAmb><verAplic>SEFAZ-STANDIN</verAplic><cOrgao>{Texto(env, "cOrgao")}</cOrgao><cStat>128</cStat><xMotivo>Lote de Evento Processado</xMotivo>{sb}</retEnvEvento>";
}

string Inutilizar(XmlElement inut)
{
    var inf = (XmlElement)inut.SelectSingleNode("*[local-name()='infInut']");
    string id = "ID" + Texto(inf, "cUF") + Texto(inf, "ano") + Texto(inf, "CNPJ") + Texto(inf, "mod").PadLeft(2, '0') + Texto(inf, "serie").PadLeft(3, '0') +
                Texto(inf, "nNFIni").PadLeft(9, '0') + Texto(inf, "nNFFin").PadLeft(9, '0');
    string cStat, motivo, nProt = "";
    string erro = Assinatura(inut, "infInut", out _);
    if (erro != null) { cStat = erro[..3]; motivo = erro[4..]; }
    else if (inf.GetAttribute("Id") != id) { cStat = "225"; motivo = "Rejeicao: Id da inutilizacao nao corresponde aos campos"; }
    else if (int.Parse("0" + Texto(inf, "nNFIni")) > int.Parse("0" + Texto(inf, "nNFFin"))) { cStat = "242"; motivo = "Rejeicao: Numero inicial maior que o final"; }
    else
    {
        cStat = "102"; motivo = "Inutilizacao de numero homologado";
        nProt = Texto(inf, "cUF") + "3" + Numero().PadLeft(11, '0');
    }
    return $"<retInutNFe versao=\"3.10\" xmlns=\"{NS}\"><infInut><tpAmb>{Texto(inf, "tpAmb")}</tpAmb><verAplic>SEFAZ-STANDIN</verAplic><cStat>{cStat}</cStat><xMotivo>{motivo}</xMotivo>" +
           $"<cUF>{Texto(inf, "cUF")}</cUF><ano>{Texto(inf, "ano")}</ano><CNPJ>{Texto(inf, "CNPJ")}</CNPJ><mod>{Texto(inf, "mod")}</mod><serie>{Texto(inf, "serie")}</serie>" +
           $"<nNFIni>{Texto(inf, "nNFIni")}</nNFIni><nNFFin>{Texto(inf, "nNFFin")}</nNFFin><dhRecbto>{Agora()}</dhRecbto>" + (nProt.Length > 0 ? $"<nProt>{nProt}</nProt>" : "") + "</infInut></retInutNFe>";
}
