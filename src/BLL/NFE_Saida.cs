/*
 * Holds one saída or entrada invoice, with header data, totals, carrier, observations, payments,
 * products and a Dados_NFe status object, and loads, saves and prints it. Static list methods
 * fetch rows from the DAL or from Movimento data, attach Dados_NFe by key and filter on the
 * one-letter situation that NFe_Situacao derives from it. getNFe assembles a full record, balances
 * payments against Total_Final and recomputes ICMS, ICMS ST, PIS and COFINS per item from tax
 * classes. saveNFe, setSaida and updateChaveAcesso each run their DAL writes in one
 * SqlTransaction. printTermicaNFCe draws a receipt through shared drawing fields that the private
 * print helpers read.
 */
using Entity;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;

namespace BLL
{
    /// <summary>
    /// Instances start from the constructor with empty child objects and lists, then get filled by
    /// DAL loaders or convertMovimento_NFeSaida. Many getters dereference Filial, Fornecedor and
    /// Dados_NFe without null checks, so those must stay assigned.
    /// </summary>
    public class NFe_Saida
    {
        /// <summary>
        /// Drawing surface of the page being printed. It is assigned inside the PrintPage handler
        /// of printTermicaNFCe and read by printDash, printDefault, printCenter and printTitulo2,
        /// so those helpers only work while that handler runs.
        /// </summary>
        private Graphics g;
        /// <summary>
        /// Comma-separated state codes checked by Fornecedor__indIEDest with string.Contains, which
        /// is a substring test: "SP" matches because it occurs somewhere in this text.
        /// </summary>
        private string estados_nao_contribuintes = "AM, BA, CE, GO, MG, MS, MT, PE, RN, SE, SP";
        /// <summary>
        /// Vertical drawing position. The print helpers add to it before drawing, so each call
        /// moves the next line down; printTermicaNFCe resets it to 10 at the start of each page.
        /// </summary>
        private int height = 0;
        /// <summary>
        /// Left edge and width of the page's margin bounds, stored per page so printCenter can
        /// place text at marginLeft + marginWidth / 2.
        /// </summary>
        private int marginLeft = 0;
        private int marginWidth = 0;

        public NFe_Filial Filial { get; set; }
        public int Sequencia { get; set; }
        public NFe_Operacao Operacao { get; set; }
        public DateTime Data { get; set; }
        public Fornecedor Fornecedor { get; set; }
        /// <summary>
        /// When Filial.Ambiente is 2 the recipient name is replaced by a fixed notice; any other
        /// Ambiente returns Fornecedor.Nome. printTermicaNFCe prints this value next to the
        /// consumer's document number.
        /// </summary>
        public string Fornecedor__Nome
        {
            get
            {
                if (this.Filial.Ambiente == 2)
                    return "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";
                else
                    return this.Fornecedor.Nome;
            }
        }
        /// <summary>
        /// Header totals. calcTotais rebuilds all of them from Produtos, and getNFe rebuilds the
        /// ICMS, ICMS ST, PIS and COFINS ones from the tax classes.
        /// </summary>
        public decimal Total_Produtos { get; set; }
        public decimal Total_Desconto { get; set; }
        public decimal Total_Final { get; set; }
        public decimal Base_ICMS { get; set; }
        public decimal Valor_ICMS { get; set; }
        public decimal Base_ICMS_ST { get; set; }
        public decimal Valor_ICMS_ST { get; set; }
        public decimal Valor_PIS { get; set; }
        public decimal Valor_COFINS { get; set; }
        public decimal Valor_Aprox_Trib { get; set; }
        /// <summary>
        /// 0 Frete por conta do emitente; 1 – Frete por conta do destinatário;2 – Frete por conta de terceiros;3 – Transporte próprio por conta do remetente; 
        /// 4 – Transporte próprio por conta do destinatário[1]; 9 – Sem Frete
        /// </summary>
        public string Frete_Tipo { get; set; }
        /// <summary>
        /// Returns 1 when Fornecedor__indIEDest yields 9 and 0 for its other results (1 or 2). For
        /// NF_Modelo 65 the result is therefore 1.
        /// </summary>
        public int getIndicador_Operacao
        {
            get
            {
                if (Fornecedor__indIEDest == 9)
                    return 1;
                return 0;
            }
        }
        public int NFe_Num { get; set; }
        /// <summary>
        /// Key used by the list methods and getNFe to look up the status object with
        /// NFe_Saida_Dados.getNFe; NFCe plays the same role for model 65 through getNFCe.
        /// </summary>
        public string NFe { get; set; }
        public string Cod_CRT { get; set; }
        /// <summary>
        /// A value of 1 selects saída handling in getNFe, saveNFe and getChaveNFe_Referenciada; any
        /// other value selects entrada handling.
        /// </summary>
        public int Tipo_NFe { get; set; }
        public decimal Valor_Frete { get; set; }
        public decimal Valor_Seguro { get; set; }
        public decimal Valor_Outras_Desp_Acessorias { get; set; }
        public decimal IPI_Valor { get; set; }
        public Fornecedor Transportadora { get; set; }
        public string Transportadora__Placa { get; set; }
        public string Transportadora__Placa_UF { get; set; }
        public string Transportadora__Qtde { get; set; }
        /// <summary>
        /// When Transportadora__Qtde is exactly "00", the volume count is replaced by the sum of
        /// Qtde over Produtos, formatted with no decimals: quantities 2 and 3.4 give 5.4, shown as
        /// "5". Any other value, including an empty string, is returned unchanged.
        /// Transportadora__Qtde must not be null, since Equals is called on it.
        /// </summary>
        public string getTransportadora__Qtde
        {
            get
            {
                if (Transportadora__Qtde.Equals("00"))
                {
                    decimal vol = 0;
                    foreach (NFe_Saida_Produto p in Produtos)
                        vol = vol + p.Qtde;
                    return vol.ToString("0");
                }
                else
                    return Transportadora__Qtde;
            }
        }
        public string Transportadora__Especie { get; set; }
        public string Transportadora__Marca { get; set; }
        public string Transportadora__Numeracao { get; set; }
        /// <summary>
        /// Quilogramas para fazer registro em XLM
        /// </summary>
        public string Transportadora__Peso_Bruto { get; set; }
        /// <summary>
        /// Quilogramas para fazer registro em XLM.
        /// </summary>
        public string Transportadora__Peso_Liquido { get; set; }
        public string Transportadora__ANTT { get; set; }
        /// <summary>
        /// Obs1 to Obs8 feed both information texts. Obs8 also holds the referenced key for saída
        /// devolução notes, as read by getChaveNFe_Referenciada.
        /// </summary>
        public string Obs1 { get; set; }
        public string Obs2 { get; set; }
        public string Obs3 { get; set; }
        public string Obs4 { get; set; }
        public string Obs5 { get; set; }
        public string Obs6 { get; set; }
        public string Obs7 { get; set; }
        public string Obs8 { get; set; }
        /// <summary>
        /// Builds the additional-information text as a single line. The four Filial observations
        /// come first, then Obs1 to Obs8, each trimmed and preceded by a space; null or empty ones
        /// are skipped. The cupom reference is appended when Cupom_Fiscal is positive and the tax
        /// estimate when Valor_Aprox_Trib is positive. The final Trim drops the leading space.
        /// </summary>
        public string Informacoes_Complementares
        {
            get
            {
                string info = string.Empty;
                if (!string.IsNullOrEmpty(this.Filial.Obs1))
                    info = info + " " + this.Filial.Obs1.Trim();
                if (!string.IsNullOrEmpty(this.Filial.Obs2))
                    info = info + " " + this.Filial.Obs2.Trim();
                if (!string.IsNullOrEmpty(this.Filial.Obs3))
                    info = info + " " + this.Filial.Obs3.Trim();
                if (!string.IsNullOrEmpty(this.Filial.Obs4))
                    info = info + " " + this.Filial.Obs4.Trim();
                if (!string.IsNullOrEmpty(Obs1))
                    info = info + " " + Obs1.Trim();
                if (!string.IsNullOrEmpty(Obs2))
                    info = info + " " + Obs2.Trim();
                if (!string.IsNullOrEmpty(Obs3))
                    info = info + " " + Obs3.Trim();
                if (!string.IsNullOrEmpty(Obs4))
                    info = info + " " + Obs4.Trim();
                if (!string.IsNullOrEmpty(Obs5))
                    info = info + " " + Obs5.Trim();
                if (!string.IsNullOrEmpty(Obs6))
                    info = info + " " + Obs6.Trim();
                if (!string.IsNullOrEmpty(Obs7))
                    info = info + " " + Obs7.Trim();
                if (!string.IsNullOrEmpty(Obs8))
                    info = info + " " + Obs8.Trim();
                if (Cupom_Fiscal > 0)
                    info = info + "Cupom Fiscal Referenciado num. " + Cupom_Fiscal.ToString();
                if (Valor_Aprox_Trib > 0)
                {
                    // Share of Total_Final taken by the tax estimate: 15 over a total of 200 gives
                    // 15 / 200 * 100 = 7.5, printed with the current culture's "n" format.
                    // Total_Final must be nonzero here, otherwise the decimal division throws.
                    decimal perc = Valor_Aprox_Trib / Total_Final * 100M;
                    info = info + " Valor Aprox Tributos R$ " + Valor_Aprox_Trib.ToString("n") + " (" + perc.ToString("n") + "%) Fonte: IBPT";
                }
                return info.Trim();
            }
        }
        /// <summary>
        /// Print variant that builds five lines instead of one, each started by a newline. They
        /// hold Filial Obs1+Obs2, Filial Obs3+Obs4, Obs1 to Obs3, Obs4 to Obs6, and Obs7+Obs8.
        /// Texts on a line are joined with no separator and are not trimmed. A line whose
        /// observations are all empty stays a bare newline, and the final Trim removes leading and
        /// trailing newlines.
        /// </summary>
        public string Informacoes_Complementares_Print
        {
            get
            {
                string info = string.Empty;
                string linhaFilial1 = string.Empty + Environment.NewLine;
                string linhaFilial2 = string.Empty + Environment.NewLine;
                string linhaObs1 = string.Empty + Environment.NewLine;
                string linhaObs2 = string.Empty + Environment.NewLine;
                string linhaObs3 = string.Empty + Environment.NewLine;
                if (!string.IsNullOrEmpty(this.Filial.Obs1))
                    linhaFilial1 += this.Filial.Obs1;
                if (!string.IsNullOrEmpty(this.Filial.Obs2))
                    linhaFilial1 += this.Filial.Obs2;
                if (!string.IsNullOrEmpty(this.Filial.Obs3))
                    linhaFilial2 += this.Filial.Obs3;
                if (!string.IsNullOrEmpty(this.Filial.Obs4))
                    linhaFilial2 += this.Filial.Obs4;
                if (!string.IsNullOrEmpty(Obs1))
                    linhaObs1 += Obs1;
                if (!string.IsNullOrEmpty(Obs2))
                    linhaObs1 += Obs2;
                if (!string.IsNullOrEmpty(Obs3))
                    linhaObs1 += Obs3;
                if (!string.IsNullOrEmpty(Obs4))
                    linhaObs2 += Obs4;
                if (!string.IsNullOrEmpty(Obs5))
                    linhaObs2 += Obs5;
                if (!string.IsNullOrEmpty(Obs6))
                    linhaObs2 += Obs6;
                if (!string.IsNullOrEmpty(Obs7))
                    linhaObs3 += Obs7;
                if (!string.IsNullOrEmpty(Obs8))
                    linhaObs3 += Obs8;
                info = info + linhaFilial1 + linhaFilial2 + linhaObs1 + linhaObs2 + linhaObs3;
                // Places the cupom and tax-estimate texts after a line break, below the
                // observation lines.
                info += Environment.NewLine;
                if (Cupom_Fiscal > 0)
                    info = info + "Cupom Fiscal Referenciado Num. " + Cupom_Fiscal.ToString() + ". ";
                if (Valor_Aprox_Trib > 0)
                {
                    decimal perc = Valor_Aprox_Trib / Total_Final * 100M;
                    info = info + " Valor Aprox Tributos R$ " + Valor_Aprox_Trib.ToString("n") + " (" + perc.ToString("n") + "%) Fonte: IBPT";
                }
                return info.Trim();
            }
        }
        /// <summary>
        /// Maps the stored freight code to a label. Only codes 0, 1, 2 and 9 have labels; any other
        /// code, including 3 and 4 from the list above, gives an empty string. Frete_Tipo must not
        /// be null.
        /// </summary>
        public string getFrete_Tipo
        {
            get
            {
                if (Frete_Tipo.Equals("0"))
                    return "0 - Emitente";
                else if (Frete_Tipo.Equals("1"))
                    return "1 - Destinatário";
                else if (Frete_Tipo.Equals("2"))
                    return "2 - Terceiros";
                else if (Frete_Tipo.Equals("9"))
                    return "9 - Sem frete";
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// This getter and the two below read straight from Dados_NFe. They reflect whatever status
        /// object was last attached by getNFe, the list methods or covnertNFe_Saida.
        /// </summary>
        public int getNum_NFe
        {
            get
            {
                return Dados_NFe.Num_NFe;
            }
        }
        public string getChave
        {
            get
            {
                return Dados_NFe.Chave_NFe;
            }
        }
        public string getProtocolo_Autorizacao
        {
            get
            {
                return Dados_NFe.Protocolo_Autorizacao;
            }
        }
        /// <summary>
        /// Tipo de impressão NFe de Entrada: 0- Retrato; 1- Paisagem; 2- Termica Entrada e Saída; 3- Termica Saída; 4- Termica NFCe; 5- Termica MDF-E
        /// </summary>
        public int Tipo_Impressao { get; set; }
        /// <summary>
        /// 1- Normal; 2 - Complementar; 3 - De Ajuste; 4 - De Devolução
        /// </summary>
        public int Finalidade_NFe { get; set; }
        /// <summary>
        /// 0 – Operação Presencial; 1 – Operação não presencial, pela Internet; 2 – Operação não presencial, Teleatendimento; 3 – NFC-e em operação com entrega a domicílio; 
        /// 4 – Operação presencial, fora do estabelecimento; 9 – Operação não presencial, outros.
        /// </summary>
        public int Indicador_Operacao { get; set; }
        /// <summary>
        /// 1 – Operação Presencial; 2 – Operação não presencial, pela Internet; 3 – Operação não presencial, Teleatendimento; 
        /// 4 – NFC-e em operação com entrega a domicílio; 9 – Operação não presencial, outros
        /// </summary>
        public int Indicador_Presenca { get; set; }
        public decimal Valor_ICMS_Desonerado { get; set; }
        /// <summary>
        /// Status text for lists. A non-empty NFe_Situacao_Etrade wins; otherwise a derived
        /// situation of "C" gives "Canc." and anything else gives an empty string. The setter
        /// writes NFe_Situacao_Etrade, which is how covnertNFe_Saida carries a status over from
        /// Movimento data.
        /// </summary>
        public string getNFe_Cancelado
        {
            get
            {
                if (!string.IsNullOrEmpty(NFe_Situacao_Etrade))
                    return NFe_Situacao_Etrade;
                else if (NFe_Situacao.Equals("C"))
                    return "Canc.";
                else
                    return "";
            }
            set
            {
                NFe_Situacao_Etrade = value;
            }
        }
        /// <summary>
        /// Builds one line of installments from Recebimentos in list order. Each entry is
        /// number/parcel, short date and value, followed by ";  ". With NFe_Num 123 and parcel 2 an
        /// entry starts "123/2". An empty list gives an empty string.
        /// </summary>
        public string Fatura
        {
            get
            {
                string fatura = string.Empty;
                foreach (NFe_Saida_Recebimento p in Recebimentos)
                {
                    fatura = fatura + this.NFe_Num.ToString() + "/" + p.Parcela.ToString() + " " + p.Vencimento.ToShortDateString() + "  " + p.Valor.ToString("n") + ";  ";
                }
                return fatura;
            }
        }
        public string NFCe { get; set; }
        public int NFCe_Numero { get; set; }
        /// <summary>
        /// Payment amounts by form. getNFe balances them against Total_Final, and
        /// ajusteRecebimentoParaNFCe reconciles them again while the NFC-e receipt is printed.
        /// </summary>
        public decimal Recebe_Dinheiro { get; set; }
        public decimal Recebe_Credito_Cliente { get; set; }
        public decimal Recebe_Cheques { get; set; }
        public decimal Recebe_Cheques_Pre { get; set; }
        public decimal Recebe_Parcelamento { get; set; }
        public decimal Recebe_Cartao_Debito { get; set; }
        public decimal Recebe_Cartao_Credito { get; set; }
        public decimal Recebe_Troco { get; set; }
        public decimal Recebe_Outros { get; set; }

        /// <summary>
        /// Emission time that getURL_QRCode formats, hex-encodes and puts into the QR query.
        /// </summary>
        public DateTime NFCe_Data_Nota { get; set; }
        public string ChaveNFe_Referenciada { get; set; }
        /// <summary>
        /// True = informa que o frete é absorvido pelo fornecedor.
        /// False = informa que o frete não é absotido, portato não soma no valor total da nota fiscal
        /// </summary>
        public bool Frete_Soma { get; set; }
        /// <summary>
        /// A positive value adds a cupom reference to both information texts.
        /// </summary>
        public int Cupom_Fiscal { get; set; }
        public decimal Total_IPI { get; set; }
        public decimal Despesa_Acessoriais { get; set; }
        /// <summary>
        /// Renders Dados_NFe.Chave_NFe as a Code 128 set C barcode of 1680 by 320 pixels and
        /// returns it as Base64 PNG text through ImageToBase64. Set C encodes pairs of digits, so
        /// the key is expected to be numeric.
        /// </summary>
        public string getCodigo_Barras
        {
            get
            {
                BarcodeLib.Barcode b = new BarcodeLib.Barcode(Dados_NFe.Chave_NFe, BarcodeLib.TYPE.CODE128C);
                string c = "";
                c = ImageToBase64(b.Encode(BarcodeLib.TYPE.CODE128C, Dados_NFe.Chave_NFe, 1680, 320), System.Drawing.Imaging.ImageFormat.Png);
                return c;
            }
        }
        /// <summary>
        /// Static form of getCodigo_Barras for a key supplied by the caller, with the same
        /// symbology, size and image format.
        /// </summary>
        public static string getCodigoBarras(string chavenfe)
        {
            BarcodeLib.Barcode b = new BarcodeLib.Barcode(chavenfe, BarcodeLib.TYPE.CODE128C);
            string c = "";
            c = ImageToBase64(b.Encode(BarcodeLib.TYPE.CODE128C, chavenfe, 1680, 320), System.Drawing.Imaging.ImageFormat.Png);
            return c;
        }
        /// <summary>
        /// Cash amount after change and any excess are removed. Only ajusteRecebimentoParaNFCe sets
        /// it.
        /// </summary>
        public decimal Format_Recebe_Dinheiro { get; set; }

        /// <summary>
        /// 55 and 65 are the values the code branches on. getNFe sets it from its modelo argument.
        /// </summary>
        public int NF_Modelo { get; set; }
        public string NFe_Situacao_Etrade {get;set;}
        /// <summary>
        /// Derives a one-letter situation from Dados_NFe, checked in this order: CStatus 100 and
        /// not cancelled gives "A", CStatus 9 gives "T", a cancelled flag gives "C", a non-empty
        /// key gives "E", and anything else gives empty. The order matters: a record with CStatus
        /// 100 that is flagged cancelled falls through to "C". Chave_NFe must not be null when the
        /// Length check is reached.
        /// </summary>
        public string NFe_Situacao
        {
            get
            {
                if ((Dados_NFe.CStatus == 100) && (!Dados_NFe.Nota_Cancelada))
                    return "A";
                else if (Dados_NFe.CStatus == 9)
                    return "T";
                else if (Dados_NFe.Nota_Cancelada)
                    return "C";
                else if (Dados_NFe.Chave_NFe.Length > 0)
                    return "E";
                else
                    return string.Empty;
            }
        }
        public bool getNFe_Email_Enviado
        {
            get { return Dados_NFe.Email_Enviado; }
        }
        public List<NFe_Saida_Produto> Produtos { get; set; }
        public List<NFe_Saida_Recebimento> Recebimentos { get; set; }
        /// <summary>
        /// Status, key, number, protocol and receipt data that the situation, print and QR getters
        /// read.
        /// </summary>
        public NFe_Saida_Dados Dados_NFe { get; set; }

        /// <summary>
        /// Derives a recipient indicator of 9, 2 or 1. NF_Modelo 65 always gives 9. Otherwise
        /// Fisica_Juridica "F", an empty formatted state registration, or "EXTERIOR" gives 9.
        /// Because empty registrations are caught first, the later checks only act on "ISENTO": it
        /// gives 9 when Fornecedor.Estado is found in estados_nao_contribuintes and 2 otherwise.
        /// Any other non-empty registration gives 1. Example: a "J" client with "ISENTO" gives 2 in
        /// "RJ" and 9 in "SP".
        /// </summary>
        public int Fornecedor__indIEDest
        {
            get
            {
                if (NF_Modelo == 65)
                {
                    return 9;
                }
                else
                {
                    if (this.Fornecedor.Fisica_Juridica.Equals("F"))
                        return 9;
                    else if (this.Fornecedor.getFormatInscricaoEstadual.Length == 0)
                        return 9;
                    else if (this.Fornecedor.getFormatInscricaoEstadual.Equals("EXTERIOR"))
                        return 9;
                    else if ((this.Fornecedor.getFormatInscricaoEstadual.Equals("ISENTO") || (this.Fornecedor.getFormatInscricaoEstadual.Length == 0))
                      && estados_nao_contribuintes.Contains(this.Fornecedor.Estado))
                        return 9;
                    else if (this.Fornecedor.getFormatInscricaoEstadual.Equals("ISENTO") || (this.Fornecedor.getFormatInscricaoEstadual.Length == 0))
                        return 2;
                    else
                        return 1;
                }
            }
        }

        /// <summary>
        /// Sets every child object and list to a new empty instance. That way the getters that
        /// dereference Filial, Fornecedor, Transportadora, Produtos, Recebimentos and Dados_NFe do
        /// not meet null on a fresh object. Data starts at today's date without time.
        /// </summary>
        public NFe_Saida()
        {
            this.Filial = new NFe_Filial();
            Data = DateTime.Now.Date;
            this.Operacao = new NFe_Operacao();
            this.Fornecedor = new Fornecedor();
            Total_Produtos = 0;
            Total_Desconto = 0;
            Total_Final = 0;
            Base_ICMS = 0;
            Valor_ICMS = 0;
            Base_ICMS_ST = 0;
            Valor_ICMS_ST = 0;
            Valor_PIS = 0;
            Valor_COFINS = 0;
            Valor_Aprox_Trib = 0;

            Frete_Tipo = "9"; // 9= SEM FRETE
            this.NFe = string.Empty;
            NFe_Num = 0;
            Valor_Frete = decimal.Zero;
            Valor_Seguro = decimal.Zero;
            Valor_Outras_Desp_Acessorias = decimal.Zero;
            IPI_Valor = decimal.Zero;
            Transportadora = new Fornecedor();
            Transportadora__Placa = string.Empty;
            Transportadora__Placa_UF = string.Empty;
            Transportadora__Qtde = string.Empty;
            Transportadora__Especie = string.Empty;
            Transportadora__Marca = string.Empty;
            Transportadora__Numeracao = string.Empty;
            Transportadora__Peso_Bruto = string.Empty;
            Transportadora__Peso_Liquido = string.Empty;
            Obs1 = string.Empty;
            Obs2 = string.Empty;
            Obs3 = string.Empty;
            Obs4 = string.Empty;
            Obs5 = string.Empty;
            Obs6 = string.Empty;
            Obs7 = string.Empty;
            Obs8 = string.Empty;
            Tipo_Impressao = 1; // Retrato
            Finalidade_NFe = 1; // 1 = Normal
            Indicador_Operacao = 0;
            Indicador_Presenca = 1; // 1= Operação presencial
            Valor_ICMS_Desonerado = decimal.Zero;
            NFCe = string.Empty;
            NFCe_Numero = 0;
            Recebe_Dinheiro = decimal.Zero;
            Recebe_Credito_Cliente = decimal.Zero;
            Recebe_Cheques = decimal.Zero;
            Recebe_Cheques_Pre = decimal.Zero;
            Recebe_Parcelamento = decimal.Zero;
            Recebe_Cartao_Debito = decimal.Zero;
            Recebe_Cartao_Credito = decimal.Zero;
            Recebe_Troco = decimal.Zero;
            Format_Recebe_Dinheiro = decimal.Zero;
            ChaveNFe_Referenciada = string.Empty;
            Cupom_Fiscal = 0;
            Total_IPI = 0;
            Despesa_Acessoriais = 0;

            Produtos = new List<NFe_Saida_Produto>();
            Recebimentos = new List<NFe_Saida_Recebimento>();
            Dados_NFe = new NFe_Saida_Dados();
        }
        /// <summary>
        /// Retorna a chave atual de acesso da NFC-e referenciada
        /// </summary>
        public string getChaveNFe_Referenciada
        {
            // Only a Finalidade_NFe of 4 yields a key. For Tipo_NFe 1 the key is read from Obs8,
            // so that observation must hold it; for other types it comes from
            // ChaveNFe_Referenciada. Every other finality gives an empty string.
            get
            {
                if (this.Finalidade_NFe == 4) // NFe de Devolução
                {
                    if (this.Tipo_NFe == 1) // NFe Saída
                        return this.Obs8;
                    else
                        return this.ChaveNFe_Referenciada;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Prepares the payment fields for NFC-e output without changing Recebe_Dinheiro. The
        /// adjusted cash goes into Format_Recebe_Dinheiro and any shortfall into Recebe_Outros.
        /// Recebe_Credito_Cliente and Recebe_Outros are left out of the received total.
        /// </summary>
        public void ajusteRecebimentoParaNFCe()
        {
            //Remove o troco em dinheiro para igualar polo menos ao valor total da nota fiscal
            this.Format_Recebe_Dinheiro = this.Recebe_Dinheiro;
            // Change is subtracted only when cash stays above it. Cash 50 with change 10 leaves
            // 40, while cash 10 with change 10 leaves 10.
            if (this.Recebe_Troco > 0)
            {
                if (this.Recebe_Dinheiro - this.Recebe_Troco > 0)
                    this.Format_Recebe_Dinheiro = this.Format_Recebe_Dinheiro - this.Recebe_Troco;
            }
            // Example: total 60, cash 50, no change and credit card 20 give 70 received and a
            // difference of 10. Since 50 - 10 > 0, the formatted cash drops to 40 and the received
            // total matches the note.
            decimal Total_Recebido = Format_Recebe_Dinheiro + this.Recebe_Cheques + this.Recebe_Cheques_Pre + this.Recebe_Parcelamento + this.Recebe_Cartao_Debito + this.Recebe_Cartao_Credito;
            // A positive difference means overpayment; a negative one means a shortfall. Example:
            // total 100 with 90 received sets Recebe_Outros to 10. With a difference of zero
            // neither field changes, so a Recebe_Outros left by an earlier call is kept.
            decimal diferenca = Total_Recebido - this.Total_Final;
            // The excess is taken from cash only when cash stays positive afterwards; otherwise it
            // is left in place.
            if (diferenca > 0)
            {
                if (this.Format_Recebe_Dinheiro - diferenca > 0)
                    this.Format_Recebe_Dinheiro = this.Format_Recebe_Dinheiro - diferenca;
            }
            else if (diferenca < 0)
            {
                // Remove para que o valor total da nota fique igual ao valor recebido.
                this.Recebe_Outros = diferenca * -1;
            }
             
        }
               
        /// <summary>
        /// Encodes value as UTF-8 bytes into a black-on-white QR image with scale 2, byte mode and
        /// error correction level Q. printTermicaNFCe passes the URL from getURL_QRCode and then
        /// rescales the image to Filial.Tam_QRCode.
        /// </summary>
        public Image getQRCode(string value)
        {
            ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            qrCodeEncoder.QRCodeBackgroundColor = System.Drawing.Color.White;
            qrCodeEncoder.QRCodeForegroundColor = System.Drawing.Color.Black;
            qrCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
            qrCodeEncoder.QRCodeScale = 2;
            qrCodeEncoder.QRCodeVersion = 0;
            qrCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.Q;

            Image image;
            String data = value;
            image = qrCodeEncoder.Encode(data, Encoding.UTF8);
            return image;
        }

        /// <summary>
        /// Turns the one-letter NFe_Situacao into a label. The empty situation and any unmatched
        /// letter read as not sent.
        /// </summary>
        public string getNFe_Situacao
        {
            get
            {
                if (this.NFe_Situacao.Equals("A"))
                    return "Autorizada";
                else if (this.NFe_Situacao.Equals("C"))
                    return "Cancelada";
                else if (this.NFe_Situacao.Equals("E"))
                    return "Enviada";
                else if (this.NFe_Situacao.Equals("T"))
                    return "Contingência";
                else
                    return "Não enviada";
            }
        }
        /// <summary>
        /// Função para zerar e recalcular as informações de totais da nota fiscal.
        /// </summary>
        public void calcTotais()
        {
            // Totals are reset first, so repeated calls do not double count. After the loop each
            // total is the plain sum of the matching product field, and an empty Produtos list
            // leaves all of them at zero.
            Total_Produtos = decimal.Zero;
            Total_Desconto = decimal.Zero;    //Somatório do valor de desconto nos itens
            Total_Final = decimal.Zero;
            Base_ICMS = decimal.Zero;
            Valor_ICMS = decimal.Zero;
            Base_ICMS_ST = decimal.Zero;
            Valor_ICMS_ST = decimal.Zero;
            Valor_PIS = decimal.Zero;
            Valor_COFINS = decimal.Zero;
            Valor_Aprox_Trib = decimal.Zero;
            Total_IPI = decimal.Zero;
            foreach (NFe_Saida_Produto p in Produtos)
            {
                Total_Produtos = Total_Produtos + p.Valor_Total;
                Total_Desconto = Total_Desconto + p.Desconto;
                Total_Final = Total_Final + p.Valor_Final;
                Base_ICMS = Base_ICMS + p.Base_ICMS;
                Valor_ICMS = Valor_ICMS + p.Valor_ICMS;
                Base_ICMS_ST = Base_ICMS_ST + p.Base_ICMS_ST;
                Valor_ICMS_ST = Valor_ICMS_ST + p.Valor_ICMS_ST;
                Valor_PIS = Valor_PIS + p.Valor_PIS;
                Valor_COFINS = Valor_COFINS + p.Valor_COFINS;
                Valor_Aprox_Trib = Valor_Aprox_Trib + p.Valor_Aprox_Trib;
                Total_IPI = Total_IPI + p.Valor_IPI;                
            }
        }
        /// <summary>
        /// Saves the image in the given format to an in-memory stream and returns the bytes as
        /// Base64 text. The stream is disposed on return; the image is not.
        /// </summary>
        public static string ImageToBase64(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Convert Image to byte[]
                image.Save(ms, format);
                byte[] imageBytes = ms.ToArray();
      
                // Convert byte[] to Base64 String
                string base64String = Convert.ToBase64String(imageBytes);
                return base64String;
            }
        }

        /// <summary>
        /// Reads Produto__CST, which getNFe fills from the tax class's ICMS_CST_Simples. On
        /// products loaded by getNFe, this returns true when any item's class code is "900". A null
        /// Produto__CST throws.
        /// </summary>
        public bool existeCST_900()
        {
            foreach (NFe_Saida_Produto p in Produtos)
            {
                if (p.Produto__CST.Equals("900"))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Only NF_Modelo 65 can skip the recipient. There, an empty formatted CNPJ gives false, as
        /// does a formatted value of eleven zeros for "F" or fourteen zeros for "J". Any other
        /// value, or any other Fisica_Juridica code, gives true. Every other model gives true.
        /// </summary>
        public bool exigeDestinatario
        {
            get
            {
                if (NF_Modelo == 65)
                {
                    if (string.IsNullOrEmpty(this.Fornecedor.getFormatCNPJ))
                        return false;
                    else
                    {
                        if (this.Fornecedor.Fisica_Juridica.Equals("F"))
                        {
                            if (this.Fornecedor.getFormatCNPJ.Equals("00000000000"))
                                return false;
                            else
                                return true;
                        }
                        else if (this.Fornecedor.Fisica_Juridica.Equals("J"))
                        {
                            if (this.Fornecedor.getFormatCNPJ.Equals("00000000000000"))
                                return false;
                            else
                                return true;
                        }
                        else
                            return true;
                    }
                }
                else
                    return true;
            }
        }
        /// <summary>
        /// For NF_Modelo 65 the address is required only when Fornecedor.Endereco has at least
        /// three characters; other models always require it. Endereco must not be null on the model
        /// 65 path.
        /// </summary>
        public bool exigeEndereco
        {
            get
            {
                if (NF_Modelo == 65)
                {
                    if (this.Fornecedor.Endereco.Length < 3)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }
        }

        

        /// <summary>
        /// Only tipo 1 loads anything, through NFe_ADV.listTxt with 55; any other tipo returns an
        /// empty list. Each loaded movement that also exists locally (Sequencia above zero) takes
        /// the local NFe and NFCe identifiers and the model 55 emission type. Movements not found
        /// locally keep their loaded values.
        /// </summary>
        public static List<Movimento> listSaidasEtradeNFe(DateTime datain, DateTime datafn, short filial, int seq, int tipo, long cliente)
        {
            List<Movimento> Dados = new List<Movimento>();
            if (tipo == 1)
                Dados = NFe_ADV.listTxt(55, filial);

            foreach (Movimento m in Dados)
            {
                //Verifica se a nota existe no sistema

                Movimento GetNota = MovimentoBLL.get(m.Filial.Codigo, m.Sequencia);
                if (GetNota.Sequencia > 0)
                {
                    m.NFe = GetNota.NFe;
                    m.NFCe = GetNota.NFCe;
                    m.setTipo_NFe_Emissao = Entity.Movimento_NFe.MODELO.Modelo_55;
                }

            }
            return Dados;
        }
        /// <summary>
        /// Loads the list with model argument 0 for the filial of the logged-in user.
        /// </summary>
        public static List<Movimento> listSaidasEtradeNFe_NFCe()
        {
            return NFe_ADV.listTxt(0, Entity.Login.get.Filial.Codigo);
        }
        /// <summary>
        /// filtro is a SQL fragment passed on to the DAL. A cliente filter is combined with
        /// the Sequencia filter.
        /// </summary>
        public static List<NFe_Saida> listSaidasNFe(DateTime datain, DateTime datafn, short filial, int seq, int tipo, long cliente)
        {
            // Each fragment begins with AND and is handed to the DAL as built here; seq and
            // cliente add nothing when they are zero or negative.
            string filtro = string.Empty;

            if (seq > 0)
                filtro = "AND (Sequencia = " + seq.ToString() + ") ";

            if (cliente > 0)
            {
                // tipo 1 filters on the Cliente column and any other tipo on Fornecedor, matching
                // the saída and entrada queries chosen below.
                if (tipo == 1) // Saída
                    filtro += "AND (Cliente = " + cliente.ToString() + ") ";
                else
                    filtro += " AND (Fornecedor = " + cliente.ToString() + ") ";
            }

            List<NFe_Saida> Dados = new List<NFe_Saida>();
            if (tipo == 1) //Saída
                Dados = DAL.NFe_SaidaDAL.listSaidaNFe(datain, datafn, filial, filtro);
            else
                Dados = DAL.NFe_SaidaDAL.listEntradaNFe(datain, datafn, filial, filtro);


            // Each row's status object is looked up by its NFe key, one call per row, so
            // NFe_Situacao and the getters that read Dados_NFe work on the returned items.
            foreach (NFe_Saida p in Dados)
            {
                p.Dados_NFe = BLL.NFe_Saida_Dados.getNFe(p.NFe, tipo);

            }
            return Dados;
        }
        public static List<NFe_Saida> listSaidasNFCe(DateTime datain, DateTime datafn, short filial, int seq, int tipo)
        {
            string filtro = string.Empty;

            if (seq > 0)
                filtro = "AND (Sequencia = " + seq.ToString() + ") ";


            List<NFe_Saida> Dados = new List<NFe_Saida>();
            if (tipo == 1) //Saída
            {
                // Rows come from the DAL only when Integracao is 0.
                if (BLL.ConfiguracaoPluginBLL.Integracao == 0)
                    Dados = DAL.NFe_SaidaDAL.listSaidaNFCe(datain, datafn, filial, filtro);
            }
            if (BLL.ConfiguracaoPluginBLL.Integracao == 1)
            {
                foreach (NFe_Saida p in Dados)
                {
                    NFe_Saida em = getNFe(p.Filial.Codigo, p.Sequencia, tipo, 65);

                    if (em.Sequencia > 0)
                        p.NFCe = em.NFCe;
                }
            }
            foreach (NFe_Saida p in Dados)
            {
                // NFC-e rows take their status through getNFCe keyed by NFCe, not NFe.
                p.Dados_NFe = BLL.NFe_Saida_Dados.getNFCe(p.NFCe, tipo);
            }
            return Dados;
        }
        /// <summary>
        /// Same flow as listSaidasEtradeNFe with model 65: only tipo 1 loads, and locally known
        /// movements take the local identifiers and the model 65 emission type.
        /// </summary>
        public static List<Movimento> listSaidasEtradeNFCe(DateTime datain, DateTime datafn, short filial, int seq, int tipo)
        {
            List<Movimento> Dados = new List<Movimento>();
            if (tipo == 1)
                Dados = NFe_ADV.listTxt(65, filial);

            foreach (Movimento m in Dados)
            {
                //Verifica se a nota existe no sistema
                Movimento GetNota = MovimentoBLL.get(m.Filial.Codigo, m.Sequencia);
                if (GetNota.Sequencia > 0)
                {
                    m.NFe = GetNota.NFe;
                    m.NFCe = GetNota.NFCe;
                    m.setTipo_NFe_Emissao = Entity.Movimento_NFe.MODELO.Modelo_65;
                }
            }
            return Dados;
        }
        /// <summary>
        /// Keeps items whose derived situation is "A" or "C", so cancelled notes stay in this list
        /// together with authorized ones.
        /// </summary>
        public static List<NFe_Saida> listSaidas_NFeAutorizadas(DateTime datain, DateTime datafn, short filial, int tipo, long cliente)
        {
            List<NFe_Saida> Dados = new List<NFe_Saida>();
            List<NFe_Saida> SR = new List<NFe_Saida>();
            if (tipo == 1) //Saída
            {
                string filtro = string.Empty;
                if (cliente > 0)
                    filtro = " AND (Cliente = " + cliente.ToString() + ") ";

                Dados = DAL.NFe_SaidaDAL.listSaidaComNFe(datain, datafn, filial, filtro);
            }
            else
            {
                string filtro = string.Empty;
                if (cliente > 0)
                    filtro = " AND (Fornecedor = " + cliente.ToString() + ") ";

                Dados = DAL.NFe_SaidaDAL.listEntradaComNFe(datain, datafn, filial, filtro);
            }
            foreach (NFe_Saida p in Dados)
            {
                p.Dados_NFe = BLL.NFe_Saida_Dados.getNFe(p.NFe, tipo);

                if (p.NFe_Situacao.Equals("A") || p.NFe_Situacao.Equals("C")) // A = AUTORIZADA
                    SR.Add(p);
            }
            return SR;
        }
        /// <summary>
        /// With somente_autorizada set, only the "E" and "T" situations are dropped, so "A", "C"
        /// and the empty situation all pass. Without it every row is returned.
        /// </summary>
        public static List<NFe_Saida> listRelatorioSaidas_NFe(DateTime datain, DateTime datafn, short filial, int tipo, long cliente, bool somente_autorizada)
        {
            List<NFe_Saida> Dados = new List<NFe_Saida>();

            List<NFe_Saida> SR = new List<NFe_Saida>();

            if (tipo == 1) //Saída
            {
                string filtro = string.Empty;
                if (cliente > 0)
                    filtro = " AND (Cliente = " + cliente.ToString() + ") ";

                Dados = DAL.NFe_SaidaDAL.listSaidaComNFe(datain, datafn, filial, filtro);
            }
            else
            {
                string filtro = string.Empty;
                if (cliente > 0)
                    filtro = " AND (Fornecedor = " + cliente.ToString() + ") ";

                Dados = DAL.NFe_SaidaDAL.listEntradaComNFe(datain, datafn, filial, filtro);
            }

            foreach (NFe_Saida p in Dados)
            {
                p.Dados_NFe = BLL.NFe_Saida_Dados.getNFe(p.NFe, tipo);

                if (somente_autorizada)
                {
                    if (!p.NFe_Situacao.Equals("E") && (!p.NFe_Situacao.Equals("T")))
                        SR.Add(p);
                }
                else
                    SR.Add(p);
            }
            return SR;
        }
        /// <summary>
        /// NFC-e variant that reads the status through getNFCe and keeps only "A", unlike the NF-e
        /// list, which also keeps "C".
        /// </summary>
        public static List<NFe_Saida> listSaidas_NFCeAutorizadas(DateTime datain, DateTime datafn, short filial, int tipo, long cliente)
        {
            List<NFe_Saida> Dados = new List<NFe_Saida>();
            List<NFe_Saida> SR = new List<NFe_Saida>();

            string filtro = string.Empty;
            if (cliente > 0)
                filtro = " AND (Cliente = " + cliente.ToString() + ") ";

            Dados = DAL.NFe_SaidaDAL.listSaidaComNFCe(datain, datafn, filial, filtro);

            foreach (NFe_Saida p in Dados)
            {
                p.Dados_NFe = BLL.NFe_Saida_Dados.getNFCe(p.NFCe, tipo);

                if (p.NFe_Situacao.Equals("A")) // A = AUTORIZADA
                    SR.Add(p);
            }
            return SR;
        }
        /// <summary>
        /// Same filter as listRelatorioSaidas_NFe: somente_autorizada drops only "E" and "T".
        /// </summary>
        public static List<NFe_Saida> listRelatorioSaidas_NFCe(DateTime datain, DateTime datafn, short filial, int tipo, long cliente, bool somente_autorizada)
        {
            List<NFe_Saida> Dados = new List<NFe_Saida>();
            List<NFe_Saida> SR = new List<NFe_Saida>();

            string filtro = string.Empty;
            if (cliente > 0)
                filtro = " AND (Cliente = " + cliente.ToString() + ") ";

            Dados = DAL.NFe_SaidaDAL.listSaidaComNFCe(datain, datafn, filial, filtro);

            foreach (NFe_Saida p in Dados)
            {
                p.Dados_NFe = BLL.NFe_Saida_Dados.getNFCe(p.NFCe, tipo);

                if (somente_autorizada)
                {
                    if (!p.NFe_Situacao.Equals("E") && (!p.NFe_Situacao.Equals("T")))
                        SR.Add(p);
                }
                else
                    SR.Add(p);

            }
            return SR;
        }
        /// <summary>
        /// Per-date summary. listDatasComNFCe gives one row per date, and each row adds up cash and
        /// card amounts from that day's NFC-e sales. The method returns those date rows, with
        /// Recebe_Dinheiro and Recebe_Cartao_Credito raised by the sums; their other fields stay as
        /// the DAL loaded them.
        /// </summary>
        public static List<NFe_Saida> listVendas_PorRecebimento(DateTime datain, DateTime datafn, short filial, bool somente_autorizada)
        {
            List<NFe_Saida> SR = DAL.NFe_SaidaDAL.listDatasComNFCe(datain, datafn, filial);
            List<NFe_Saida> SR1 = new List<NFe_Saida>();
            foreach (NFe_Saida p in SR)
            {
                SR1 = DAL.NFe_SaidaDAL.listSaidaComNFCe(p.Data, p.Data, filial, string.Empty);
                foreach (NFe_Saida p1 in SR1)
                {
                    p1.Dados_NFe = NFe_Saida_Dados.getNFCe(p1.NFCe, 65);

                    // Items rejected by the filter keep this empty record, whose payment fields
                    // are zero, so they add nothing below.
                    NFe_Saida n = new NFe_Saida();
                    if (somente_autorizada)
                    {
                        if (!p1.NFe_Situacao.Equals("E") && (!p1.NFe_Situacao.Equals("T")))
                            n = DAL.NFe_SaidaDAL.getSaidaNFe(filial, p1.Sequencia);
                    }
                    else
                        n = DAL.NFe_SaidaDAL.getSaidaNFe(filial, p1.Sequencia);

                    p.Recebe_Dinheiro = p.Recebe_Dinheiro + n.Recebe_Dinheiro;
                    // Debit is folded into the credit total: a sale with 30 credit and 20 debit
                    // adds 50 to the day's Recebe_Cartao_Credito.
                    p.Recebe_Cartao_Credito = p.Recebe_Cartao_Credito + n.Recebe_Cartao_Credito + n.Recebe_Cartao_Debito ;
                }
            }
            return SR;
        }
        /// <summary>
        /// Runs all writes for one invoice in one transaction on a new connection. The header
        /// update is chosen by Tipo_NFe. Model 55 then adds the conditional receivables update, the
        /// status data and the product movement; model 65 adds only the NFC-e status data. Any
        /// exception rolls everything back and is rethrown, and the connection is closed in both
        /// cases.
        /// </summary>
        public static void saveNFe(NFe_Saida o)
        {
            SqlConnection Conexao = new SqlConnection(DAL.Dados.StringDeConexao);
            Conexao.Open();
            SqlTransaction objSqlTransaction = Conexao.BeginTransaction();
            try
            {
                if (o.Tipo_NFe == 1)
                    DAL.NFe_SaidaDAL.upSaida(o, objSqlTransaction);
                else
                    DAL.NFe_SaidaDAL.upEntrada(o, objSqlTransaction);

                if (o.NF_Modelo == 55)
                {
                    if (o.Tipo_NFe == 1)
                    {
                        // Receivables are updated only for saída notes whose key passes
                        // valSaidaNFe, checked inside the same transaction.
                        if (DAL.NFe_Saida_DadosDAL.valSaidaNFe(o.Dados_NFe.Chave_NFe, objSqlTransaction))
                            DAL.NFe_SaidaDAL.upContas_Receber(o, objSqlTransaction); //Baixa só quando for uma nota de saida
                    }
                    // The status data is saved before upMov_Produtos; both share the header's
                    // transaction, so a failure in either undoes the header update too.
                    NFe_Saida_Dados.saveNFe(o.Dados_NFe, objSqlTransaction, o.Tipo_NFe);
                    DAL.NFe_SaidaDAL.upMov_Produtos(o, objSqlTransaction);
                }
                else if (o.NF_Modelo == 65)
                    NFe_Saida_Dados.saveNFCe(o.Dados_NFe, objSqlTransaction);


                objSqlTransaction.Commit();
            }
            catch
            {
                objSqlTransaction.Rollback();
                throw;
            }
            finally
            {
                Conexao.Close();
            }
        }
        /// <summary>
        /// Replaces an NFC-e access key in two tables in one transaction. Either both end up
        /// holding the new key or, on failure, both keep the old one.
        /// </summary>
        public static void updateChaveAcesso(string chaveAntiga, string chaveNova)
        {
            SqlConnection Conexao = new SqlConnection(DAL.Dados.StringDeConexao);
            Conexao.Open();
            SqlTransaction objSqlTransaction = Conexao.BeginTransaction();
            try
            {
                DAL.NFe_SaidaDAL.upChaveAcessoNFCe(chaveAntiga, chaveNova, objSqlTransaction);
                DAL.NFe_Saida_DadosDAL.upChaveAcessoNFCe(chaveAntiga, chaveNova, objSqlTransaction);

                objSqlTransaction.Commit();
            }
            catch
            {
                objSqlTransaction.Rollback();
                throw;
            }
            finally
            {
                Conexao.Close();
            }
        }

        /// <summary>
        /// Builds a record from MovimentoBLL data for the integration path of getNFe. When no
        /// movement is found (Sequencia 0) it returns a fresh default object, so callers can test
        /// Sequencia. Filial, Fornecedor and the carrier are reloaded by code rather than copied
        /// from the movement.
        /// </summary>
        private static NFe_Saida convertMovimento_NFeSaida(short filial, int seq)
        {
            NFe_Saida o = new NFe_Saida();
            Movimento m = MovimentoBLL.get(int.Parse(filial.ToString()), seq);
            if (m.Sequencia > 0)
            {
                o.Filial = NFe_Filial.get(short.Parse(m.Filial.Codigo.ToString()));
                o.Sequencia = m.Sequencia;
                o.Operacao.Codigo = m.Operacao.Codigo;
                o.Operacao.Nome = m.Operacao.Nome;
                o.Data = m.Data;
                o.Fornecedor = Fornecedor.getFornecedor(m.Cli_For.Codigo.ToString());
                o.Total_Produtos = m.Total_Produtos;
                o.Total_Desconto = m.Total_Desconto;
                o.Total_Final = m.Total_Final;
                o.Base_ICMS = m.Base_ICMS;
                o.Valor_ICMS = m.Valor_ICMS;
                o.Base_ICMS_ST = m.Base_ICMS_ST;
                o.Valor_ICMS_ST = m.Valor_ICMS_ST;
                o.Valor_PIS = m.Valor_PIS;
                o.Valor_COFINS = m.Valor_COFINS;
                o.Valor_Aprox_Trib = m.Valor_Aprox_Trib;
                o.Frete_Tipo = m.Frete_Tipo.ToString();
                o.NFe_Num = m.NFe.Numero_Nota;
                o.NFe = m.NFe_Identificador.ToString();
                o.Valor_Frete = m.Valor_Frete;
                o.Obs1 = m.Observacao;
          
                // The carrier is loaded only for a positive id; otherwise the empty Fornecedor
                // from the constructor stays.
                if (m.Transportadora_ID > 0)
                    o.Transportadora = Fornecedor.getFornecedor(m.Transportadora_ID.ToString());

                o.Transportadora__ANTT = m.Transp_RNTC;
                o.Transportadora__Numeracao = m.Transp_Numero;
                o.Transportadora__Placa = m.Transp_Placa;
                o.Transportadora__Placa_UF = m.Transp_Placa_UF;
                o.Transportadora__Marca = m.Transp_Marca;
                o.Transportadora__Qtde = m.Transp_Qtde;
                o.Transportadora__Especie = m.Transp_Especie;
                // Weights are stored as text with no decimals.
                o.Transportadora__Peso_Liquido = m.Peso_Liquido.ToString("0");
                o.Transportadora__Peso_Bruto = m.Peso_Bruto.ToString("0");

                o.NFCe = m.NFCe_Identificador.ToString();
                o.NFCe_Numero = m.NFCe__Numero_Nota;
                o.Recebe_Dinheiro = m.Recebido_Dinheiro;
                // Recebido_Outro goes into Recebe_Credito_Cliente and the single card amount into
                // Recebe_Cartao_Credito. Debit, pre-dated cheques and Recebe_Outros stay at their
                // zero defaults.
                o.Recebe_Credito_Cliente = m.Recebido_Outro;
                o.Recebe_Cheques = m.Recebido_Cheques;
                o.Recebe_Parcelamento = m.Recebido_Parcelamento;
                o.Recebe_Cartao_Credito = m.Recebido_Cartao;
                o.Recebe_Troco = m.Recebido_Troco;

                o.NFCe_Data_Nota = m.NFCe.Data_Autorizacao;
                o.Frete_Tipo = m.Frete_Tipo.ToString();
                o.Cupom_Fiscal = m.CCF;
                o.Total_IPI = m.Base_IPI;

                // Each financial row becomes one receipt. An empty or null installment number
                // becomes parcel 0; a non-numeric one makes short.Parse throw.
                foreach (Entity.Movimento_Financeiro mf in m.Financeiro)
                {
                    NFe_Saida_Recebimento nf = new NFe_Saida_Recebimento();
                    nf.Filial = short.Parse(mf.Filial.ToString());
                    nf.Sequencia = mf.Sequencia;
                    nf.Parcela = short.Parse(string.IsNullOrEmpty(mf.Parcelamento_Numero) ? "0" : mf.Parcelamento_Numero);
                    nf.Vencimento = mf.Vencimento;
                    nf.Valor = mf.Valor;
                    nf.Tipo = mf.Tipo;
                    o.Recebimentos.Add(nf);
                }
            }
            return o;
        }
        /// <summary>
        /// Loads one complete record. tipo 1 loads header and payments, from the DAL when
        /// Integracao is 0 and from Movimento data otherwise; other types load the header only.
        /// Then come the operation, the products with recomputed taxes, and the status object for
        /// the given model. existeST10 records whether any item's class had ICMS_CST_Simples "900",
        /// which decides at the end whether a Simples filial keeps its ICMS totals.
        /// </summary>
        public static NFe_Saida getNFe(short filial, int seq, int tipo, int modelo)
        {
            bool existeST10 = false;

            NFe_Saida o = new NFe_Saida();
            if (tipo == 1)
            {
                if (BLL.ConfiguracaoPluginBLL.Integracao == 0)
                {
                    o = DAL.NFe_SaidaDAL.getSaidaNFe(filial, seq);
                    o.Recebimentos = NFe_Saida_Recebimento.listAll(filial, seq);
                }
                else
                    o = convertMovimento_NFeSaida(filial, seq);
                // Reloads the operation by code and tipo so that Tipo, read below, is filled.
                o.Operacao = NFe_Operacao.get(o.Operacao.Codigo, tipo);

                // Payment fields are balanced against Total_Final. Example: a total of 100 with
                // cash 30 and credit 80 means 110 received and valor of -10; since 30 > 10, cash
                // becomes 20.
                decimal Valor_Recebido = o.Recebe_Dinheiro + o.Recebe_Cartao_Credito + o.Recebe_Cartao_Debito + o.Recebe_Cheques + o.Recebe_Cheques_Pre + o.Recebe_Outros + o.Recebe_Parcelamento;
                if (o.Total_Final != Valor_Recebido)
                {
                    decimal valor = o.Total_Final - Valor_Recebido;
                    // An excess comes off the first field, in the order cash, credit, debit,
                    // parcelamento, cheques, pre-dated cheques, others, that is strictly larger
                    // than it; if none is larger, nothing changes. A shortfall, such as 90
                    // received on a total of 100, is added to cash.
                    if (valor < 0)
                    {
                       if (o.Recebe_Dinheiro > (valor * -1))
                            o.Recebe_Dinheiro = o.Recebe_Dinheiro + valor;
                        else if (o.Recebe_Cartao_Credito > (valor * -1))
                            o.Recebe_Cartao_Credito = o.Recebe_Cartao_Credito + valor;
                        else if (o.Recebe_Cartao_Debito > (valor * -1))
                            o.Recebe_Cartao_Debito = o.Recebe_Cartao_Debito + valor;
                        else if (o.Recebe_Parcelamento > (valor * -1))
                            o.Recebe_Parcelamento = o.Recebe_Parcelamento + valor;
                        else if (o.Recebe_Cheques > (valor * -1))
                            o.Recebe_Cheques = o.Recebe_Cheques + valor;
                        else if (o.Recebe_Cheques_Pre > (valor * -1))
                            o.Recebe_Cheques_Pre = o.Recebe_Cheques_Pre + valor;
                        else if (o.Recebe_Outros > (valor * -1))
                            o.Recebe_Outros = o.Recebe_Outros + valor;
                    }
                    else
                        o.Recebe_Dinheiro = o.Recebe_Dinheiro + valor;
                }

                // 1= Normal; 2= complementar; 3= Ajuste; 4= Devolução
                if (o.Operacao.Tipo.Equals("DVF"))
                {
                    // An operation of type "DVF" sets finality 4, which getChaveNFe_Referenciada
                    // needs before it returns a referenced key. Presence is 1 in both branches.
                    o.Finalidade_NFe = 4;
                    o.Indicador_Presenca = 1;
                }
                else
                {
                    o.Finalidade_NFe = 1;
                    o.Indicador_Presenca = 1;
                }
            }
            else
            {
                // Entrada notes load without payment balancing, and an operation type of "DEV"
                // gives finality 4.
                o = DAL.NFe_SaidaDAL.getEntradaNFe(filial, seq);
                o.Operacao = NFe_Operacao.get(o.Operacao.Codigo, tipo);
                if (o.Operacao.Tipo.Equals("DEV"))
                    o.Finalidade_NFe = 4;
                else
                    o.Finalidade_NFe = 1;
                o.Indicador_Presenca = 1;
            }
            // Model and type are stored before the products are read, since the steps below branch
            // on NF_Modelo and Tipo_NFe.
            o.NF_Modelo = modelo;
            o.Tipo_NFe = tipo;
            // Products are loaded by filial, seq and tipo. Each item's tax class for this
            // operation drives the recalculation below.
            o.Produtos = NFe_Saida_Produto.listAll(filial, seq, tipo);
            // The ICMS and PIS/COFINS totals are zeroed here and rebuilt per item below.
            o.Base_ICMS = decimal.Zero;
            o.Valor_ICMS = decimal.Zero;
            o.Base_ICMS_ST = decimal.Zero;
            o.Valor_ICMS_ST = decimal.Zero;
            o.Valor_PIS = decimal.Zero;
            o.Valor_COFINS = decimal.Zero;
            foreach (NFe_Saida_Produto p in o.Produtos)
            {
                // Each item's CST and CFOP are overwritten from the tax class, so existeCST_900
                // afterwards reflects ICMS_CST_Simples.
                NFe_Classe_Imposto_Operacao ci = p.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo);
                p.Produto__CST = ci.ICMS_CST_Simples;
                p.Produto__CFOP = ci.CFOP.ToString();

                // PIS and COFINS are recomputed only for PIS_COFINS_Tipo "99". Example: a value of
                // 200 with PIS at 1.65% and COFINS at 7.6% gives 3.30 and 15.20. Base and quantity
                // are set only when the rate is above zero. Items of other types keep their loaded
                // values but add nothing to the note totals zeroed above.
                if (ci.PIS_COFINS_Tipo.Equals("99"))
                {
                    if (ci.PIS_Perc > decimal.Zero)
                    {
                        p.Valor_PIS_Base_Calculo = p.Valor_Total;
                        p.Valor_PIS_QBCVendida = p.Qtde;
                    }
                    if (ci.COFINS_Perc > decimal.Zero)
                    {
                        p.Valor_COFINS_Base_Calculo = p.Valor_Total;
                        p.Valor_COFINS_QBCVendida = p.Qtde;
                    }
                    p.Valor_PIS = (ci.PIS_Perc / 100M) * p.Valor_Total;
                    p.Valor_COFINS = (ci.COFINS_Perc / 100M) * p.Valor_Total;
                    o.Valor_PIS = o.Valor_PIS + p.Valor_PIS;
                    o.Valor_COFINS = o.Valor_COFINS + p.Valor_COFINS;
                }
                // Class code "900" is checked before the filial-regime branches below and applies
                // to Simples filiais too. Within it, ICMS_CST picks the formula.
                if (ci.ICMS_CST_Simples.Equals("900"))
                {
                    existeST10 = true;
                    if (ci.ICMS_CST.Equals("10"))
                    {
                        // The full value is the ICMS base, and the ST base is ICMS_Base_Perc_Valor
                        // percent of the value. Example: value 100, ICMS 18%, base percent 140 and
                        // ST 18% give ICMS 18, an ST base of 140 and ST 25.2.
                        p.Base_ICMS = p.Valor_Total;
                        p.Valor_ICMS = (ci.ICMS_Perc / 100M) * p.Valor_Total;
                        o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                        o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;

                        p.Base_ICMS_ST = (ci.ICMS_Base_Perc_Valor) / 100M * p.Valor_Total;
                        p.Valor_ICMS_ST = (ci.ICMS_Perc_ST) / 100M * p.Base_ICMS_ST;
                        o.Base_ICMS_ST = o.Base_ICMS_ST + p.Base_ICMS_ST;
                        o.Valor_ICMS_ST = o.Valor_ICMS_ST + p.Valor_ICMS_ST;
                    }
                    else if (ci.ICMS_CST.Equals("60"))
                    {
                        // CST "60" here still charges ICMS on the full value but no ST; the item's
                        // ST fields are zeroed.
                        p.Base_ICMS = p.Valor_Total;
                        p.Valor_ICMS = (ci.ICMS_Perc / 100M) * p.Valor_Total;
                        o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                        o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;
                        p.Base_ICMS_ST = 0;
                        p.Valor_ICMS_ST = 0;
                        o.Base_ICMS_ST = o.Base_ICMS_ST + p.Base_ICMS_ST;
                        o.Valor_ICMS_ST = o.Valor_ICMS_ST + p.Valor_ICMS_ST;
                    }
                    else if (ci.ICMS_CST.Equals("20"))
                    {
                        // Reduced base: a value of 100 with base percent 60 and ICMS 18% gives a
                        // base of 60 and ICMS of 10.8.
                        p.Base_ICMS = ci.ICMS_Base_Perc_Valor / 100M * p.Valor_Total;
                        p.Valor_ICMS = ci.ICMS_Perc / 100M * p.Base_ICMS;
                        o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                        o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;
                        p.Base_ICMS_ST = 0;
                        p.Valor_ICMS_ST = 0;
                        o.Base_ICMS_ST = o.Base_ICMS_ST + p.Base_ICMS_ST;
                        o.Valor_ICMS_ST = o.Valor_ICMS_ST + p.Valor_ICMS_ST;
                    }
                    else
                    {
                        // Any other ICMS_CST under "900" uses the full value. The item's ST fields
                        // stay as loaded and add nothing to the ST totals.
                        p.Base_ICMS = p.Valor_Total;
                        p.Valor_ICMS = (ci.ICMS_Perc / 100M) * p.Valor_Total;
                        o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                        o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;
                    }
                }
                else if (!o.Filial.Optante_Simples && ci.ICMS_CST.Equals("00"))
                {
                    // This branch and the three after it apply only to filiais not opting for
                    // Simples, keyed by ICMS_CST. Items matching none of them, including every
                    // non-"900" item of a Simples filial, keep their loaded ICMS values and add
                    // nothing to the totals.
                    p.Base_ICMS = p.Valor_Total;
                    p.Valor_ICMS = (ci.ICMS_Perc / 100M) * p.Valor_Total;
                    o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                    o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;
                }
                else if (!o.Filial.Optante_Simples && ci.ICMS_CST.Equals("10"))
                {
                    p.Base_ICMS = p.Valor_Total;
                    p.Valor_ICMS = (ci.ICMS_Perc / 100M) * p.Valor_Total;
                    o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                    o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;

                    // This branch takes the ST base from ICMS_Base_Perc_Red, while the "900"
                    // branch uses ICMS_Base_Perc_Valor. Example: value 100 with 140 percent and ST
                    // 18% gives a base of 140 and ST of 25.2.
                    p.Base_ICMS_ST = (ci.ICMS_Base_Perc_Red) / 100M * p.Valor_Total;
                    p.Valor_ICMS_ST = (ci.ICMS_Perc_ST) / 100M * p.Base_ICMS_ST;
                    o.Base_ICMS_ST = o.Base_ICMS_ST + p.Base_ICMS_ST;
                    o.Valor_ICMS_ST = o.Valor_ICMS_ST + p.Valor_ICMS_ST;
                }
                else if (!o.Filial.Optante_Simples && ci.ICMS_CST.Equals("60"))
                {
                    // For these filiais, CST "60" adds nothing to either the ICMS or the ST
                    // totals.
                    p.Base_ICMS = 0;
                    p.Valor_ICMS = 0;
                    o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                    o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;
                    p.Base_ICMS_ST = 0;
                    p.Valor_ICMS_ST = 0;
                    o.Base_ICMS_ST = o.Base_ICMS_ST + p.Base_ICMS_ST;
                    o.Valor_ICMS_ST = o.Valor_ICMS_ST + p.Valor_ICMS_ST;
                }
                else if (!o.Filial.Optante_Simples && ci.ICMS_CST.Equals("20"))
                {
                    // Same reduced-base formula as the "20" case under "900".
                    p.Base_ICMS = ci.ICMS_Base_Perc_Valor / 100M * p.Valor_Total;
                    p.Valor_ICMS = ci.ICMS_Perc / 100M * p.Base_ICMS;
                    o.Base_ICMS = o.Base_ICMS + p.Base_ICMS;
                    o.Valor_ICMS = o.Valor_ICMS + p.Valor_ICMS;
                    p.Base_ICMS_ST = 0;
                    p.Valor_ICMS_ST = 0;
                    o.Base_ICMS_ST = o.Base_ICMS_ST + p.Base_ICMS_ST;
                    o.Valor_ICMS_ST = o.Valor_ICMS_ST + p.Valor_ICMS_ST;
                }
            }
            // Model 55 gets printing type 1, Indicador_Operacao 0 and a status looked up by NFe.
            // Model 65 gets printing type 4, Indicador_Operacao 1, freight code 9 and a status
            // looked up by NFCe. Other models keep the constructor's empty Dados_NFe.
            if (o.NF_Modelo == 55)
            {
                o.Tipo_Impressao = 1;
                o.Indicador_Operacao = 0;
                o.Dados_NFe =
                NFe_Saida_Dados.getNFe(o.NFe, tipo);
            }
            else if (o.NF_Modelo == 65)
            {
                o.Tipo_Impressao = 4;
                o.Indicador_Operacao = 1;
                o.Frete_Tipo = "9";
                o.Dados_NFe =
                NFe_Saida_Dados.getNFCe(o.NFCe, tipo);
            }

            // A Simples filial with no "900" item reports zero ICMS base and value; the per-item
            // fields are left as they are.
            if (o.Filial.Optante_Simples && !existeST10)
            {
                o.Valor_ICMS = decimal.Zero;
                o.Base_ICMS = decimal.Zero;
            }

            return o;
        }
        /// <summary>
        /// Prints a single-page NFC-e receipt on Filial.Impressora. The PrintPage handler stores g
        /// and the margin fields, then draws from top to bottom with the helpers, each of which
        /// advances height. Text lines are laid out for 56 characters, matching the rules and
        /// column widths below.
        /// </summary>
        public void printTermicaNFCe()
        {
            PrintDocument p = new PrintDocument();
            p.PrinterSettings.PrinterName = Filial.Impressora;

            var fontName = "Courier New";
            Font printFontTitulo = new System.Drawing.Font("Courier New", 12);
            Font printFontTitulo1 = new System.Drawing.Font("Courier New", 6);
            Font printFontTitulo2 = new System.Drawing.Font("Arial", 9, FontStyle.Bold);
            Font printFontNormal = new System.Drawing.Font("Courier New", 6, FontStyle.Bold);

            // The handler runs per page once Print is called. It sets HasMorePages to false, so
            // the whole receipt is drawn on one page.
            p.PrintPage += new PrintPageEventHandler((object sender1, PrintPageEventArgs e) =>
            {

                g = e.Graphics;
                marginWidth = e.MarginBounds.Width;
                marginLeft = e.MarginBounds.Left;


                #region Header

                int mTop = e.MarginBounds.Top;

                System.Drawing.Bitmap bmlogo = pluginv3.Properties.Resources.logo;
                // height restarts at 10 for the logo, independent of the top margin, so positions
                // are counted from the page top.
                height = 10;

                e.Graphics.DrawImage(bmlogo, (e.MarginBounds.Left + (e.MarginBounds.Width / 2)) - (bmlogo.Width / 2), height); //Altura ser de 10 da margem

                using (StringFormat drawFormat = new StringFormat())
                {
                    var text = "NFC-e";
                    Color color = Color.Blue; //Cor do texto
                    float textWidth = e.Graphics.MeasureString(text, printFontTitulo).Width;
                    // The title goes below the logo: with a logo 100 high, height becomes 10 + 50
                    // + 50 + 15 = 125.
                    height = height + 50 + (bmlogo.Height / 2) + 15;

                    drawFormat.LineAlignment = StringAlignment.Center;
                    drawFormat.Alignment = StringAlignment.Center;
                    e.Graphics.DrawString(text, new Font(fontName, 10), new SolidBrush(color), e.MarginBounds.Left + (e.MarginBounds.Width / 2), height, drawFormat);
                }

                printDefault(Filial.Razao_Social);
                printDefault("CNPJ: " + Filial.CNPJ + "   IE: " + Filial.InscricaoEstadual);
                printDefault(Filial.Endereco_Completo + " - " + Filial.Cidade + " - " + Filial.UF);
                printDash(new string('_', 56));

                height = height + 5;
                var text1 = "DANFE NFC-e - Documento Auxiliar";
                printCenter(text1, printFontTitulo1, e.Graphics.MeasureString(text1, printFontTitulo1).Width);
                text1 = "da Nota Fiscal de Consumidor Eletronica";
                printCenter(text1, printFontTitulo1, e.Graphics.MeasureString(text1, printFontTitulo1).Width);
                text1 = "Não permite aproveitamento de crédito de ICMS";
                printCenter(text1, printFontTitulo1, e.Graphics.MeasureString(text1, printFontTitulo1).Width);
                printDash(new string('_', 56));
                printDefault("Cod.          Descrição                  QtUn  V.Total");
                printDash(new string('_', 56));

                foreach (NFe_Saida_Produto np in Produtos)
                {
                    // Each item row is 13 + 1 + 24 + 5 + 2 + 9 = 54 characters. Code, name and
                    // unit are truncated or padded left-aligned; quantity and total are
                    // right-aligned.
                    printDefault(formatStringPrint(np.Produto.Codigo, 13, true) + " " + formatStringPrint(np.Produto__Nome, 24, true) + formatStringPrint(np.getQtde, 5, false) + formatStringPrint(np.Produto.Unidade_Venda, 2, true) + formatStringPrint(np.Valor_Total.ToString("n"), 9, false));
                }
                printDash(new string('_', 56));
                // The label and the right-aligned value fill 55 characters, such as 20 for this
                // label plus 35, or 8 for "Dinheiro" plus 47 below.
                printDefault("QTD. TOTAL DE ITENS " + formatStringPrint(Produtos.Count.ToString(), 35, false));
                printDefault("VALOR TOTAL R$ " + formatStringPrint(Total_Final.ToString("n"), 40, false));

                if (Total_Desconto > 0)
                    printDefault("VALOR DESCONTO R$ " + formatStringPrint(Total_Desconto.ToString("n"), 37, false));

                printDefault("FORMA DE PAGAMENTO" + formatStringPrint("Valor pago R$", 37, false));

                // The adjustment runs during printing and writes Format_Recebe_Dinheiro and
                // Recebe_Outros on this object. The cash line below still prints Recebe_Dinheiro,
                // while the "Outros" line now shows any shortfall.
                ajusteRecebimentoParaNFCe();

                if (Recebe_Dinheiro > 0)
                    printDefault("Dinheiro" + formatStringPrint(Recebe_Dinheiro.ToString("n"), 47, false));
                if (Recebe_Cheques > 0)
                    printDefault("Cheque" + formatStringPrint(Recebe_Cheques.ToString("n"), 49, false));
                if (Recebe_Cheques_Pre > 0)
                    printDefault("Cheque" + formatStringPrint(Recebe_Cheques_Pre.ToString("n"), 49, false));
                if (Recebe_Parcelamento > 0)
                    printDefault("Crédito Loja" + formatStringPrint(Recebe_Parcelamento.ToString("n"), 43, false));
                if (Recebe_Cartao_Debito > 0)
                    printDefault("Cartão Débito" + formatStringPrint(Recebe_Cartao_Debito.ToString("n"), 42, false));
                if (Recebe_Cartao_Credito > 0)
                    printDefault("Cartão Crédito" + formatStringPrint(Recebe_Cartao_Credito.ToString("n"), 41, false));
                if (Recebe_Credito_Cliente > 0)
                    printDefault("Outros" + formatStringPrint(Recebe_Credito_Cliente.ToString("n"), 49, false));
                if (Recebe_Outros > 0)
                    printDefault("Outros" + formatStringPrint(Recebe_Outros.ToString("n"), 49, false));
                if (Recebe_Troco > 0)
                    printDefault("Troco" + formatStringPrint(Recebe_Troco.ToString("n"), 50, false));
                printDash(new string('_', 56));
                if (Valor_Aprox_Trib > 0)
                {
                    printDefault("Trib Totais Incid. (Lei Fed. 12.741/2012): R$ " + formatStringPrint(Valor_Aprox_Trib.ToString("n"), 9, false));
                }
                else
                    printDefault("Trib Totais Incid. (Lei Fed. 12.741/2012): R$      0,00");
                printDash(new string('_', 56));

                printDefault("Seq: " + Sequencia.ToString());

                printDash(new string('_', 56));

                height = height + 5;
                // When Data_Recebimento equals the fixed date in this test, the note's own Data is
                // printed with the contingency label. Otherwise the receipt date and time are
                // printed with the normal label.
                if (Dados_NFe.Data_Recebimento == new DateTime(1900, 1, 1))
                {
                    printCenter("Número: " + NFCe_Numero.ToString() + " Série " + Filial.NFe_Serie + " Emissao " + Data.ToString("dd/MM/yyyy"), printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                    printCenter("EMISSÃO CONTINGÊNCIA", printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                }
                else
                {
                    printCenter("Número: " + NFCe_Numero.ToString() + " Série " + Filial.NFe_Serie + " Emissao " + Dados_NFe.Data_Recebimento.ToString("dd/MM/yyyy") + " " + Dados_NFe.Hora_Recebimento, printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                    printCenter("EMISSÃO NORMAL", printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                }
                printCenter("Consulte pela Chave de Acesso em: ", printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                printCenter("http://nfce.fazenda.rj.gov.br/consulta", printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                height = height + 5;
                printCenter("CHAVE DE ACESSO", printFontNormal, e.Graphics.MeasureString(text1, printFontTitulo2).Width);
                height = height + 5;
                printDefault(Dados_NFe.Chave_NFe_Formatada);

                printDash(new string('_', 56));

                height = height + 5;
                printCenter("CONSUMIDOR", printFontTitulo2, e.Graphics.MeasureString(text1, printFontTitulo2).Width);
                height = height + 5;

                // The consumer block follows exigeDestinatario and exigeEndereco. The document
                // label is CPF for "F" and CNPJ otherwise, and the name comes from
                // Fornecedor__Nome, so in Ambiente 2 the fixed notice appears instead.
                if (exigeDestinatario)
                {
                    var indicador = this.Fornecedor.Fisica_Juridica.Equals("F") ? "CPF: " : "CNPJ: ";
                    printCenter(indicador + this.Fornecedor.CNPJ + " " + Fornecedor__Nome, printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                    if (exigeEndereco)
                    {
                        printCenter(this.Fornecedor.Endereco + " - " +
                                    this.Fornecedor.Bairro + " - " +
                                    this.Fornecedor.Cidade + " - " +
                                    this.Fornecedor.Estado, printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);
                    }
                }
                else
                    printCenter("Consumidor não identificado", printFontNormal, e.Graphics.MeasureString(text1, printFontNormal).Width);

                printDash(new string('_', 56));
                height = height + 5;
                printCenter("Consulta via leitor de QR Code", printFontTitulo2, e.Graphics.MeasureString(text1, printFontTitulo2).Width);

                height = height + 10;
                // The QR content is the full consultation URL built from Dados_NFe.Digest_Value.
                // It is encoded at scale 2 and then resized to a w by w square.
                string urlQRCode = getURL_QRCode(Dados_NFe.Digest_Value);
                Image qrCodeImage = getQRCode(urlQRCode);

                // Tam_QRCode must parse as an integer; otherwise int.Parse throws FormatException
                // inside the handler and printing stops.
                int w = int.Parse(Filial.Tam_QRCode);

                Image newImage = new Bitmap(qrCodeImage, new Size(w, w));

                e.Graphics.DrawImage(newImage, (e.MarginBounds.Left + (e.MarginBounds.Width / 2)) - (newImage.Width / 2), height);

                // height moves past the image plus a gap of 10, so the protocol lines start below
                // the QR code.
                height = height + w + 10;

                printCenter("Protocolo de autorização", printFontTitulo1, e.Graphics.MeasureString(text1, printFontTitulo1).Width);
                printCenter(Dados_NFe.Protocolo_Autorizacao + " " + Dados_NFe.Data_Recebimento.ToString("dd/MM/yyyy") + " " + Dados_NFe.Hora_Recebimento, printFontTitulo1, e.Graphics.MeasureString(text1, printFontTitulo1).Width);

                #endregion Header
                e.HasMorePages = false;
            });
            p.Print();
        }
        /// <summary>
        /// Same chunking as printDefault, with 53-character pieces and a 12-point font.
        /// </summary>
        private void printTitulo2(string value)
        {
            for (int i = 0; i <= value.Length; i = i + 53)
            {
                height = height + 10;
                Font printFont = new System.Drawing.Font("Courier New", 12);
                string valor1 = string.Empty;
                if (value.Length < 53)
                    valor1 = value;
                else if (i + 53 < value.Length)
                    valor1 = value.Substring(i, 53);
                else if (i + 53 > value.Length)
                    valor1 = value.Substring(i, value.Length - i);
                else
                    valor1 = value;
                g.DrawString(valor1, printFont, Brushes.Black, 1, height);
            }
        }
        /// <summary>
        /// Adds 2 before and 2 after drawing, so a rule takes 4 units of height, less than the 10
        /// each text line takes.
        /// </summary>
        private void printDash(string value)
        {
            height = height + 2;
            Font printFont = new System.Drawing.Font("Courier New", 6, FontStyle.Bold);
            g.DrawString(value, printFont, Brushes.Black, 1, height);
            height = height + 2;
        }
        private void printDefault(string value)
        {
            //Dividi a linha da quantidade de digito
            for (int i = 0; i <= value.Length; i = i + 56)
            {
                height = height + 10;
                Font printFont = new System.Drawing.Font("Courier New", 6, FontStyle.Bold);
                string valor1 = string.Empty;
                if (value.Length < 56)
                    valor1 = value;
                else if (i + 56 < value.Length)
                    valor1 = value.Substring(i, 56);
                else if (i + 56 > value.Length)
                    valor1 = value.Substring(i, value.Length - i);
                else
                    valor1 = value;
                g.DrawString(valor1, printFont, Brushes.Black, 1, height);
            }
        }
        /// <summary>
        /// Centers the string both ways on the point midway across the margins, at the new height.
        /// </summary>
        private void printCenter(string value, Font font, float width)
        {
            height = height + 10;
            using (StringFormat drawFormat = new StringFormat())
            {
                drawFormat.LineAlignment = StringAlignment.Center;
                drawFormat.Alignment = StringAlignment.Center;
                g.DrawString(value, font, Brushes.Black, marginLeft + (marginWidth / 2), height, drawFormat);
            }
        }
        /// <summary>
        /// Wraps the QR URL in a CDATA section, so its ampersands can sit inside XML text without
        /// escaping.
        /// </summary>
        public string getURL_QRCode_para_o_XML(string digi)
        {
            return "<![CDATA[" + getURL_QRCode(digi) + "]]>";
        }
        /// <summary>
        /// Builds the version 100 QR query from key, version, environment, optional cDest, hex
        /// emission time, total, ICMS, hex digest and token id. The hash is SHA-1 over that query
        /// text with Filial.NFCe_Token appended. Only the hash, not the token, goes into the
        /// returned URL.
        /// </summary>
        public string getURL_QRCode(string digi)
        {
            //Pegar a data de emissão e converter para  HEX
            string value = NFCe_Data_Nota.ToString("yyyy-MM-ddTHH:mm:ss") + (DateTime.Now.IsDaylightSavingTime() ? "-02:00" : "-03:00"); //Sei que esta forçado essa coisa de horriolo aqui
            // The emission time is NFCe_Data_Nota with an offset chosen by whether the current
            // moment, not the note's date, is in daylight saving time. That text is then
            // hex-encoded by convertHex.
            string dEmi = convertHex(value);

            //Pegar o DigestValue e converter para HEX
            string DigestValue = convertHex(digi);

            // cDest is added only when the formatted CNPJ is non-empty, so it becomes part of both
            // the URL and the hashed text.
            string CNPJ_Destinatario__ = "";
            if (!string.IsNullOrEmpty(this.Fornecedor.getFormatCNPJ))
                CNPJ_Destinatario__ = "&cDest=" + Fornecedor.getFormatCNPJ;

            string Token = Filial.NFCe_Token;

            string URL_DF = string.Empty;
            // The base address depends on Filial.UF, with a separate homologation address for SP
            // when Ambiente is 2. Any other UF leaves it empty, so the result begins with "?".
            if (Filial.UF.Equals("RJ"))
            { URL_DF = "http://www4.fazenda.rj.gov.br/consultaNFCe/QRCode"; }
            else if (Filial.UF.Equals("SP"))
            {
                if (Filial.Ambiente == 2) //E para tipo de operação Homologação
                    URL_DF = "https://www.homologacao.nfce.fazenda.sp.gov.br/NFCeConsultaPublica/Paginas/ConsultaQRCode.aspx";
                else
                    URL_DF = "https://www.nfce.fazenda.sp.gov.br/NFCeConsultaPublica/Paginas/ConsultaQRCode.aspx";
            }

            string URLSemToken =
            "chNFe=" + NFCe +
            "&nVersao=100" +
            "&tpAmb=" + Filial.Ambiente.ToString() + CNPJ_Destinatario__ +
            "&dhEmi=" + dEmi +
            "&vNF=" + NFePlugin.formatDecimalForNFe(Total_Final) +
            "&vICMS=" + NFePlugin.formatDecimalForNFe(Valor_ICMS) +
            "&digVal=" + DigestValue +
            "&cIdToken=" + Filial.NFCe_Seq_Token; //Usar a versão 100

            string URL_QRcode = URL_DF + "?" + URLSemToken;

            // The token is concatenated right after the query text, with no separator, before
            // hashing.
            string URLHashQRCode = URLSemToken + Token;

            string cHashQRCode = convertHexSHA1(URLHashQRCode);

            return URL_QRcode + "&cHashQRCode=" + cHashQRCode;
        }

        /// <summary>
        /// Função que converte uma string em hexadecimal
        /// </summary>
        /// <param name="value">Valor para convertter em hex</param>
        /// <returns>Valor convertido</returns>
        static public string convertHex(string value)
        {
            // Takes Encoding.Default bytes, then BitConverter's dashed uppercase hex with the
            // dashes removed: "A1" becomes "4131".
            byte[] bytes = Encoding.Default.GetBytes(value);
            string grupos = BitConverter.ToString(bytes);
            grupos = grupos.Replace("-", "");
            return grupos;
        }
        static public string convertHexSHA1(string value)
        {
            // Hashes the ASCII bytes of value, where characters outside ASCII become '?'. It
            // returns 40 lowercase hex digits, two for each byte of the 20-byte digest.
            System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create();
            ASCIIEncoding encoder = new ASCIIEncoding();
            byte[] combined = encoder.GetBytes(value);
            combined = sha1.ComputeHash(combined);
            StringBuilder stringB = new StringBuilder();
            foreach (byte b in combined)
            {
                stringB.Append(b.ToString("x2"));
    }
            return stringB.ToString();
        }

        /// <summary>
        /// Fits a value into exactly max characters: longer text is cut and shorter text padded
        /// with spaces. Example: ("12,50", 9, false) gives four spaces and then "12,50". A null
        /// value throws.
        /// </summary>
        private string formatStringPrint(string value, int max, bool alignLeft)
        {
            if (value.Length > max)
                return value.Substring(0, max);
            else
            {
                if (alignLeft)
                    return value.PadRight(max);
                else
                    return value.PadLeft(max);
            }
        }

        /// <summary>
        /// Calls getNFe first, outside the transaction, only to choose between insert and update.
        /// Sequencia 0 there means no saved row, so header and products are inserted; otherwise
        /// both are updated. The writes share one transaction that rolls back and rethrows on
        /// error.
        /// </summary>
        public static void setSaida(NFe_Saida o)
        {
            NFe_Saida n = getNFe(o.Filial.Codigo, o.Sequencia, o.Tipo_NFe, o.NF_Modelo);

            SqlConnection Conexao = new SqlConnection(DAL.Dados.StringDeConexao);
            Conexao.Open();
            SqlTransaction objSqlTransaction = Conexao.BeginTransaction();
            try
            {
                if (n.Sequencia == 0) //primeira venda
                {
                    DAL.NFe_SaidaDAL.setSaidaADV(o, objSqlTransaction);
                    NFe_Saida_Produto.setAllProdutos(o.Produtos, objSqlTransaction);
                }
                else
                {
                    DAL.NFe_SaidaDAL.upSaidaADV(o, objSqlTransaction);
                    NFe_Saida_Produto.upAllProdutos(o.Produtos, objSqlTransaction);
                }

                objSqlTransaction.Commit();
            }
            catch
            {
                objSqlTransaction.Rollback();
                throw;
            }
            finally
            {
                Conexao.Close();
            }
        }
        /// <summary>
        /// Maps each Movimento to a light record with date, sequence and total, plus key, number
        /// and protocol in Dados_NFe. Assigning getNFe_Cancelado stores the movement's situation in
        /// NFe_Situacao_Etrade, which then overrides the derived status text.
        /// </summary>
        public static List<NFe_Saida> covnertNFe_Saida(List<Movimento> lmp)
        {
            List<NFe_Saida> SR = new List<NFe_Saida>();
            foreach (Movimento m in lmp)
            {
                NFe_Saida r = new NFe_Saida();
                r.Data = m.Dados_NFe.Data_Autorizacao;
                r.Sequencia = m.Sequencia;
                r.Dados_NFe.Chave_NFe = m.Dados_NFe.Chave_Acesso;
                r.Dados_NFe.Num_NFe = m.Dados_NFe.Numero_Nota;
                r.Dados_NFe.Protocolo_Autorizacao = m.Dados_NFe.Protocolo_Autorizacao;
                r.Total_Final = m.Total_Final;
                r.getNFe_Cancelado = m.Dados_NFe.NFe_Situacao;
                SR.Add(r);
            }
            return SR;
        }
    }
}
