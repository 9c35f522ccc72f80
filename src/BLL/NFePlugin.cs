using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Text;
using Entity;
using System.Data;
using System.Data.SqlClient;
using Util;
using Util.Exceptions;
using System.Text.RegularExpressions;

namespace BLL
{
    #region Autorizacao_NFe | NF-e Plugin
    /// <summary>
    /// Informações do Xml de Autorizacao
    /// </summary>
    public class NFePlugin
    {
        #region Campos
        /// <summary>
        /// Código do Status da Mensagem do Retorno do Xml da NFe
        /// </summary>
        public string cStat { get; set; }
        /// <summary>
        /// Motivo do Xml de Retorno da NFe
        /// </summary>
        public string xMotivo { get; set; }
        /// <summary>
        /// Numero do Recibo da Transmissao do Xml da NFe
        /// </summary>
        public string infRec { get; set; }
        /// <summary>
        /// Numero do Recibo da Transmissao do Xml da NFe
        /// </summary>
        public string nRec { get; set; }
        /// <summary>
        /// Data e Hora de Recebimento da Transmissão do Xml da NFe
        /// </summary>
        public string dhRecbto { get; set; }
        /// <summary>
        /// Tempo Medio da Resposta da Transmissão do Xml da NFe
        /// </summary>
        public string tMed { get; set; }
        /// <summary>
        /// Versao do Autorizador que transmitiu o Xml da NFe
        /// </summary>
        public string verAplic { get; set; }
        /// <summary>
        /// Chave da NFe retornada caso seja Denegada ou Inutilizada pelo SEFAZ
        /// </summary>
        public string chNFE { get; set; }
        /// <summary>
        /// Digest do Xml de Retorno da NFe
        /// </summary>
        public string digVal { get; set; }
        /// <summary>
        /// Tipo do Ambiente Retornado no Xml da NFe
        /// </summary>
        public string tpAmb { get; set; }
        /// <summary>
        /// Codigo do Estado Retornado no Xml da NFe
        /// </summary>
        public string cUF { get; set; }
        #endregion
        #region Construtor
        /// <summary>
        /// Contrutor da classe atribuindo Strings Vazias para seus campos
        /// </summary>
        public NFePlugin()
        {
            this.cStat = String.Empty;
            this.xMotivo = String.Empty;
            this.infRec = String.Empty;
            this.nRec = String.Empty;
            this.dhRecbto = String.Empty;
            this.tMed = String.Empty;
            this.verAplic = String.Empty;
            this.chNFE = String.Empty;
            this.digVal = String.Empty;
        }
        #endregion
        #region Métodos
        /// <summary>
        /// A two-digit branch code followed by a fixed four-digit suffix, six characters in all. A
        /// branch code of 100 or more formats as three digits and makes the result one character
        /// longer.
        /// </summary>
        public static string CODIGO_SISTEMA(short filial) { return filial.ToString("00") + "6664"; }

        /// <summary>
        /// Formata Data e Hora no Padrão ISO8601 exigido pelas NFes
        /// </summary>
        /// <param name="data">Data e Hora à serem convertidas</param>
        /// <returns>Retorna Data e Hora no Padrão correto para os XMls</returns>
        public static String formatDateTimeNFe(DateTime data)
        {
            //Formato da Data e Hora esperados: "0000-00-00T00:00:00-03:00"
            return data.ToString("yyyy-MM-ddTHH:mm:ss") + (DateTime.Now.IsDaylightSavingTime() ? "-02:00" : "-03:00");
        }

        /// <summary>
        /// Converte um valor decimal para o formato exigido pela NFe
        /// </summary>
        /// <param name="valor">Valor à ser convertido</param>
        /// <returns>Valor Formatado</returns>
        public static String formatDecimalForNFe(decimal valor)
        {
            // The "n" format follows the current culture. The conversion assumes a culture that
            // uses '.' for thousands and ',' for decimals, e.g. 1234.5 → "1.234,50" → "1234.50".
            // Under a culture with a '.' decimal separator, the decimal point itself would be
            // removed.
            string texto = valor.ToString("n");

            return texto.Replace(".", string.Empty).Replace(",", ".");
        }

        /// <summary>
        /// Converte um valor decimal para o formato exigido pela NFe, com a quantidade de decimais decidida pelo usuario
        /// </summary>
        /// <param name="valor">Valor à ser convertido</param>
        /// <param name="qtde_decimais">Quantidade de casas desejadas no formato</param>
        /// <returns>Valor Formatado</returns>
        public static String formatDecimalForNFe(decimal valor, int qtde_decimais)
        {
            // A qtde_decimais of 0 gives the format "0.", which rounds to a whole number with no
            // decimal part.
            var texto_decimal = new string('0', qtde_decimais);
            
            // This overload has no thousands separator but uses the culture's decimal mark, e.g.
            // 2.5 with 4 places → "2,5000" → "2.5000". The removal of '.' assumes ',' is the
            // decimal mark.
            string texto = valor.ToString("0." + texto_decimal);
            return texto.Replace(".", string.Empty).Replace(",", ".");
        }

        /// <summary>
        /// Corrige os Campos retirando certos caracteres e coloca os com asteriscos conforme com Acento Circunflexo, Crase, Agudo e Til pois os Xml não suportam
        /// </summary>
        /// <param name="valor">Texto á ser Corrigido ou Alterado</param>
        /// <returns>Retorna os Caracteres Corrigidos</returns>
        public static String formatStringForNFe_TiraEspeciais(string valor)
        {
            //Substitui os caracteres especias do texto para que possa enviar conforme manual da NFe
            string _novoTexto = valor.Replace("<", "").Replace(">", "").Replace("&", "").Replace("\"", "").Replace("'", "")
            .Replace("\\", "").Replace('"', ' ').Replace("ç", "c").Replace("Ç", "C").Replace("ã", "a").Replace("Ã", "A").Replace("é", "e")
            .Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("õ", "o").Replace("Õ", "O").Replace("á", "a")
            .Replace("Á", "A").Replace("ú", "u").Replace("Ú", "U").Replace("°", "o").Replace("ª", "a").Replace("ó", "o").Replace("Ó", "O")
            .Replace("â", "a").Replace("Â", "A").Replace("ê", "e").Replace("Ê", "E").Replace("ô", "o").Replace("Ô", "O").Replace("à", "a").Replace("À", "A").Trim();

            //Padrão para Substituir Caracteres Especiais de Um Texto
            String _padrao = @"(?i)[^0-9a-z.,\-\$\%\s]";
            String _padraoRep = @"";

            //Instacia Regex com o Padrão
            Regex rgx = new Regex(_padrao);

            //Substitui os Caracteres Inválidos pelos Válidos de acordo com o Padrão
            String _textoFinal = rgx.Replace(_novoTexto, _padraoRep);

            //Retorna a Valor Completo e Corrigido
            return _textoFinal.Trim();
        }

        /// <summary>
        /// Efetua o Calculo do Digito Verificador da Chave de Acesso da NFe de Acordo com as definições da Receita Federal
        /// </summary>
        /// <param name="chave">Chave de Acesso da NFe</param>
        /// <returns>Digito Verificador o Modulo de 11 calculado de acordo com a Chave de Acesso</returns>
        private static int GerarDigitoVerificadorNFe(string chave)
        {
            //Variaveis para gerar o Digito Verificador
            int acumulador = 0;
            int resto = -1;
            int DV = -1;
            int peso = 2;

            // Weights run from the rightmost digit leftwards as 2, 3, ..., 9 and then restart at
            // 2. For the key "12": '2'×2 + '1'×3 = 7, 7 % 11 = 7, and the digit is 11 − 7 = 4.
            // Convert.ToInt32 throws FormatException on any non-digit character, so every piece
            // concatenated into the key must be purely numeric.
            for (int i = chave.Length - 1; i != -1; i--)
            {
                //Recupera o Numero do Indice da Chave
                int numero_caracter_indice = Convert.ToInt32(chave[i].ToString());

                //Realizar a Multiplicacao Cumulativa
                acumulador += (numero_caracter_indice * peso);

                //Incremento do Peso
                if (peso < 9) peso++;
                else peso = 2;
            }

            //Multiplica o Acumulador pelo Modulo Exigido de 11
            resto = acumulador % 11;

            //Se o Modulo for 1 ou 0 passa o Digito Verificador para 0, diferente disso passa o Digito com 11 - Resto do Modulo
            if (resto == 0 || resto == 1) DV = 0;
            else DV = 11 - resto;

            return DV;
        }

        /// <summary>
        /// Gera a Chave da NFe de acordo com as definições da Receita Federal
        /// </summary>
        /// <param name="codigo_estado">Iniciais do Estado(Ex: SP, MG, RJ, PA)</param>
        /// <param name="data">Data de Emissão da NFe</param>
        /// <param name="filial">Filial da NFe que será modificada</param>
        /// <param name="modelo">Modelo de Acordo com a Operacao -> 55(NFe) e 65(NFCe)</param>
        /// <param name="tipo_emi">Consultar Manual da NFe para Identificar os Tipos de Emissão</param>
        /// <returns>Chave de 44 Digitos para a NFe</returns>
        public static string getChave_Acesso(short filial, Int32 num_nfe, string uf, DateTime data, Int32 modelo, Int32 tipo_emi)
        {
            //Caso o Codigo da Filial ou Sequencia seja invalido gera uma Excessao
            if (filial == 0 || num_nfe == 0) throw new Exception("Erro ao gerar Chave de Acesso para NFe");

            //Recupera dados da NFe_Config
            NFe_Filial filial_config = NFe_Filial.get(filial);

            //Concatena as Informações para a montagem da Chave de Acesso
            string chave = uf + data.Date.ToString("yyMM") + filial_config.getFormatCNPJ + modelo.ToString("00") + Int32.Parse(filial_config.NFe_Serie).ToString("000") + num_nfe.ToString("000000000") + tipo_emi.ToString("0") + CODIGO_SISTEMA(filial_config.Codigo) + filial_config.Codigo.ToString("00");

            //Gera o Digito Verificador de 1 Caracter
            int dv = GerarDigitoVerificadorNFe(chave);

            //Concatena numa única String
            chave += dv.ToString();

            return chave;
        }

        /// <summary>
        /// Formata o Lote da NFe com Ano|Mes|Filial|Sequencia
        /// </summary>
        /// <param name="data">Data do Mes/Ano do Lote</param>
        /// <param name="filial">Código da Filial da Empresa</param>
        /// <param name="sequencia">Sequencial único para cada lote de NFes enviados</param>
        /// <returns>Retorna o Lote</returns>
        public static String genLote(DateTime data, int filial, int sequencia)
        {
            // No part is padded, so the length varies. For example, March 2015, branch 1, sequence
            // 27 gives "201503127".
            return string.Concat(data.Date.ToString("yyyyMM"), filial.ToString(), sequencia.ToString());
        }

        #region Inutilização | NFe
        /// <summary>
        /// Criar o Xml para Efetuar a Inutilização de Notas
        /// </summary>
        /// <param name="cUF">Codigo da UF conforme tabela do SEFAZ</param>
        /// <param name="ambiente">Tipo de Ambiente - Produção ou Homologação</param>
        /// <param name="justificativa">Justificativa para a Inutilização</param>
        /// <param name="filial">Filial para Inutilizar</param>
        /// <param name="nf_inicial">Número Inicial para Inutilizar</param>
        /// <param name="nf_final">Número Final para Inutilizar</param>
        /// <param name="modelo">Modelo de Acordo com a Operacao -> 55(NFe) e 65(NFCe)</param>
        /// <returns>Retorna o Xml Completo</returns>
        public static String getXML_Inutilizacao(string cUF, int ambiente, string justificativa, NFe_Filial filial, int nf_inicial, int nf_final, int modelo)
        {
            try
            {
                #region Estrutura do XML
                using (TextWriter tw = new Utf8StringWriter())
                {
                    using (XmlTextWriter xmlInut = new XmlTextWriter(tw))
                    {
                        //Inicia a Struct do Documento
                        xmlInut.WriteStartElement("inutNFe");
                        xmlInut.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                        xmlInut.WriteAttributeString("versao", "3.10");

                        //Inicitar as tags deste grupo com o atributo Id
                        xmlInut.WriteStartElement("infInut");
                        // The Id concatenates the two-digit year, the CNPJ, the model, the serie
                        // padded to three digits and both numbers padded to nine digits. The year
                        // is read from the clock separately from the "ano" element, and the two
                        // must agree.
                        xmlInut.WriteAttributeString("Id", "ID" + cUF + System.DateTime.Now.ToString("yy") + filial.getFormatCNPJ + modelo.ToString() + Int32.Parse(filial.NFe_Serie).ToString("000") + nf_inicial.ToString("000000000") + nf_final.ToString("000000000"));

                        //Escreve as informações do Documento
                        xmlInut.WriteElementString("tpAmb", ambiente.ToString());
                        xmlInut.WriteElementString("xServ", "INUTILIZAR");
                        xmlInut.WriteElementString("cUF", cUF);
                        xmlInut.WriteElementString("ano", System.DateTime.Now.ToString("yy"));
                        xmlInut.WriteElementString("CNPJ", filial.getFormatCNPJ);
                        xmlInut.WriteElementString("mod", modelo.ToString());
                        // Here the serie is written as stored, while the Id uses the same value
                        // padded to three digits.
                        xmlInut.WriteElementString("serie", filial.NFe_Serie);
                        xmlInut.WriteElementString("nNFIni", nf_inicial.ToString());
                        xmlInut.WriteElementString("nNFFin", nf_final.ToString());
                        xmlInut.WriteElementString("xJust", formatStringForNFe_TiraEspeciais(justificativa));
                        xmlInut.WriteEndElement();
                        xmlInut.WriteEndElement();
                        xmlInut.Close();
                    }
                    return tw.ToString();
                }
                #endregion
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region Cancelamento | NF-e
        /// <summary>
        /// Gerar o Xml de Cancelamento da NFe
        /// </summary>
        /// <param name="cUF">Codigo da UF conforme Tabela do SEFAZ</param>
        /// <param name="ambiente">Ambiente que a NFe esta sendo gerada, Produção ou Homologação</param>
        /// <param name="justificativa">Justificativa do Cancelamento da NFe</param>
        /// <param name="o">Objeto da NFe ja Carregado</param>
        /// <returns>Retorna os Dados do Xml para realizar o Cancelamento</returns>
        public static String getXML_Cancelamento(string cUF, int ambiente, string justificativa, NFe_Saida o)
        {
            try
            {
                using (TextWriter tw = new Utf8StringWriter())
                {
                    using (XmlTextWriter xmlEvento = new XmlTextWriter(tw))
                    {
                        //Inicia a Struct do Documento
                        xmlEvento.WriteStartElement("evento");
                        xmlEvento.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                        xmlEvento.WriteAttributeString("versao", "1.00");

                        //Inicitar as tags deste grupo com o atributo Id
                        xmlEvento.WriteStartElement("infEvento");
                        // The Id is "ID" + the event type 110111 + the 44-digit key + the
                        // two-digit sequence. The trailing "01" must agree with nSeqEvento below.
                        xmlEvento.WriteAttributeString("Id", "ID110111" + o.Dados_NFe.Chave_NFe + "01");

                        //Escreve as informações do Documento
                        xmlEvento.WriteElementString("cOrgao", cUF);
                        xmlEvento.WriteElementString("tpAmb", ambiente.ToString());
                        xmlEvento.WriteElementString("CNPJ", o.Filial.getFormatCNPJ);
                        xmlEvento.WriteElementString("chNFe", o.Dados_NFe.Chave_NFe);
                        xmlEvento.WriteElementString("dhEvento", formatDateTimeNFe(DateTime.Now));
                        xmlEvento.WriteElementString("tpEvento", "110111");
                        // Always the first cancellation event for the key. If this changes, the
                        // "01" in the Id must change with it.
                        xmlEvento.WriteElementString("nSeqEvento", "1");
                        xmlEvento.WriteElementString("verEvento", "1.00");

                        xmlEvento.WriteStartElement("detEvento");
                        xmlEvento.WriteAttributeString("versao", "1.00");
                        xmlEvento.WriteElementString("descEvento", "Cancelamento");
                        xmlEvento.WriteElementString("nProt", o.Dados_NFe.Protocolo_Autorizacao);
                        // The justification passes through the character filter, so only the
                        // characters it keeps are sent.
                        xmlEvento.WriteElementString("xJust", formatStringForNFe_TiraEspeciais(justificativa)); // Tem que tirar os turbinados!
                        xmlEvento.WriteEndElement();

                        xmlEvento.WriteEndElement();
                        xmlEvento.WriteEndElement();
                        xmlEvento.Close();
                    }
                    return tw.ToString();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region Correcao | NF-e
        //Gerar o Xml de CCe da NFe
        public static String getXML_CartaCorrecao(string cUF, int ambiente, string correcao, NFe_Saida o)
        {
            try
            {
                using (TextWriter tw = new Utf8StringWriter())
                {
                    using (XmlTextWriter xmlEvento = new XmlTextWriter(tw))
                    {
                        //Inicia a Struct do Documento
                        xmlEvento.WriteStartElement("evento");
                        xmlEvento.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                        xmlEvento.WriteAttributeString("versao", "1.00");

                        //Inicitar as tags deste grupo com o atributo Id
                        xmlEvento.WriteStartElement("infEvento");
                        // The same Id layout as the cancellation, with event type 110110. The "01"
                        // must agree with nSeqEvento, so a second correction for the same note
                        // would need both changed.
                        xmlEvento.WriteAttributeString("Id", "ID110110" + o.Dados_NFe.Chave_NFe + "01");

                        //Escreve as informações do Documento
                        xmlEvento.WriteElementString("cOrgao", cUF);
                        xmlEvento.WriteElementString("tpAmb", ambiente.ToString());
                        xmlEvento.WriteElementString("CNPJ", o.Filial.getFormatCNPJ);
                        xmlEvento.WriteElementString("chNFe", o.Dados_NFe.Chave_NFe);
                        xmlEvento.WriteElementString("dhEvento", formatDateTimeNFe(DateTime.Now));
                        xmlEvento.WriteElementString("tpEvento", "110110");
                        // A fixed sequence of 1, tied to the "01" suffix of the Id above.
                        xmlEvento.WriteElementString("nSeqEvento", "1");
                        xmlEvento.WriteElementString("verEvento", "1.00");

                        xmlEvento.WriteStartElement("detEvento");
                        xmlEvento.WriteAttributeString("versao", "1.00");
                        xmlEvento.WriteElementString("descEvento", "Carta de Correcao");
                        xmlEvento.WriteElementString("xCorrecao", formatStringForNFe_TiraEspeciais(correcao));
                        // This fixed conditions-of-use text is sent with every correction letter
                        // as is.
                        xmlEvento.WriteElementString("xCondUso", "A Carta de Correcao e disciplinada pelo paragrafo 1o-A do art. 7o do Convenio S/N, de 15 de dezembro de 1970 e pode ser utilizada para regularizacao de erro ocorrido na emissao de documento fiscal, desde que o erro nao esteja relacionado com: I - as variaveis que determinam o valor do imposto tais como: base de calculo, aliquota, diferenca de preco, quantidade, valor da operacao ou da prestacao; II - a correcao de dados cadastrais que implique mudanca do remetente ou do destinatario; III - a data de emissao ou de saida.");
                        xmlEvento.WriteEndElement();

                        xmlEvento.WriteEndElement();
                        xmlEvento.WriteEndElement();
                        xmlEvento.Close();
                    }
                    return tw.ToString();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region XML's de Envio | NF-e
        /// <summary>
        /// Gerar o Xml de Envio da NFe com todas as informações, deve-se adicionar o "header" antes do envio para o Web Service SEFAZ.
        /// </summary>
        /// <param name="o">Objeto da NFe ja Carregado</param>
        /// <returns>Retorna o Xml montado de acordo com as informações enviadas</returns>
        public static string getXML(NFe_Saida o)
        {
            try
            {
                using (TextWriter tw = new Utf8StringWriter())
                {
                    using (XmlTextWriter xmlNFe = new XmlTextWriter(tw))
                    {
                        //Recupera o Registro da Filial no Config
                        NFe_Filial filial = o.Filial;

                        //Inicia o XML da NFe
                        xmlNFe.WriteStartElement("NFe");
                        xmlNFe.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");

                        #region B - Identificacao da Nota Fiscal eletronica 
                        //Struct para o Inicio da Formação do Xml
                        xmlNFe.WriteStartElement("infNFe");
                        xmlNFe.WriteAttributeString("Id", "NFe" + o.Dados_NFe.Chave_NFe);
                        //Versão 3.10 está no ar de presente data.
                        xmlNFe.WriteAttributeString("versao", "3.10");

                        //Struct para Recuperar os Dados da uma Identificação da Nota Fiscal
                        xmlNFe.WriteStartElement("ide");

                        xmlNFe.WriteStartElement("cUF");
                        xmlNFe.WriteString(filial.Cidades.Cod_UF.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("cNF");
                        // cNF repeats the same eight characters the access key embeds
                        // (CODIGO_SISTEMA plus the two-digit branch code). If either place
                        // changes, the other must change too or cNF will not match the key.
                        xmlNFe.WriteString(CODIGO_SISTEMA(filial.Codigo) + filial.Codigo.ToString("00"));
                        xmlNFe.WriteEndElement();

                        //Struct para Recuperar as Informações da Natureza de Operacao
                        xmlNFe.WriteStartElement("natOp");
                        xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Operacao.Nome));
                        xmlNFe.WriteEndElement();

                        //Indicação de Forma de Pagamento
                        //0 – Pagamento à vista;
                        //1 – Pagamento à prazo;
                        //2 – Outros.
                        xmlNFe.WriteStartElement("indPag");
                        xmlNFe.WriteString("0");
                        xmlNFe.WriteEndElement();

                        //Modelo 55 para NFe e 65 para NFCe
                        xmlNFe.WriteStartElement("mod");
                        xmlNFe.WriteString(o.NF_Modelo.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("serie");
                        xmlNFe.WriteString(filial.NFe_Serie);
                        xmlNFe.WriteEndElement();

                        //Caso o Modelo Seja 55-NFe
                        if (o.NF_Modelo == 55)
                        {
                            //Struct para Recuperar o "Número da Nota Fiscal"
                            xmlNFe.WriteStartElement("nNF");
                            xmlNFe.WriteString(o.NFe_Num.ToString());
                            xmlNFe.WriteEndElement();
                        }
                        //Caso o Modelo Seja 65-NFCe
                        else if (o.NF_Modelo == 65)
                        {
                            //Struct para Recuperar o "Número da Nota Fiscal"
                            xmlNFe.WriteStartElement("nNF");
                            xmlNFe.WriteString(o.NFCe_Numero.ToString());
                            xmlNFe.WriteEndElement();
                        }

                        //Struct para Recuperar a "Emissão da NFe"
                        xmlNFe.WriteStartElement("dhEmi");
                        // dhEmi always comes from NFCe_Data_Nota, whatever the model.
                        xmlNFe.WriteString(formatDateTimeNFe(o.NFCe_Data_Nota));
                        xmlNFe.WriteEndElement();

                        //Recupera o Data de Saida/Entrada atraves do modelo da Nota Fiscal
                        if (o.NF_Modelo == 55)
                        {
                            //Struct para Recuperar a "Saída/Entrada da NFe"
                            xmlNFe.WriteStartElement("dhSaiEnt");
                            // Only model 55 sends the exit/entry date.
                            xmlNFe.WriteString(formatDateTimeNFe(o.Dados_NFe.Data_Saida));
                            xmlNFe.WriteEndElement();
                        }

                        //Struct para Recuperar o Tipo de Nota Fiscal que pode ser:
                        //0 : Entrada
                        //1 : Saida
                        xmlNFe.WriteStartElement("tpNF");
                        xmlNFe.WriteString(o.Tipo_NFe.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("idDest");
                        xmlNFe.WriteString(o.Operacao.getTipo_Estado(o.NF_Modelo).ToString());
                        xmlNFe.WriteEndElement();

                        //Struct para Recuperar o Código do Municipio
                        xmlNFe.WriteStartElement("cMunFG");
                        xmlNFe.WriteString(filial.Cidades.Cod_Cidade.ToString());
                        xmlNFe.WriteEndElement();

                        //Struct para Identificação do Tipo de Impressao da NFe
                        xmlNFe.WriteStartElement("tpImp");
                        xmlNFe.WriteString(o.Tipo_Impressao.ToString());
                        xmlNFe.WriteEndElement();

                        //Verificar se a NF é em Contingência Offline
                        if (o.NFe_Situacao.Equals("T"))
                        {
                            //Struct para Identificação do Tipo de Emissão do Contribuinte
                            xmlNFe.WriteStartElement("tpEmis");
                            xmlNFe.WriteString("9");
                            xmlNFe.WriteEndElement();
                        }
                        else
                        {
                            //Struct para Identificação do Tipo de Emissão do Contribuinte
                            xmlNFe.WriteStartElement("tpEmis");
                            xmlNFe.WriteString("1");
                            xmlNFe.WriteEndElement();
                        }

                        //Struct para Recuperar o Dígito Verificador da Chave de Acesso da NFe, sendo que o mesmo é gerado na montagem da Chave
                        xmlNFe.WriteStartElement("cDV");
                        // The check digit is not recomputed here. It is read back as the last
                        // character of the stored key, so Chave_NFe must already be the complete
                        // 44-character key.
                        xmlNFe.WriteString(o.Dados_NFe.Chave_NFe.Substring(o.Dados_NFe.Chave_NFe.Length - 1, 1));
                        xmlNFe.WriteEndElement();

                        //Struct para Recuperar o Tipo de Ambiente no Config
                        xmlNFe.WriteStartElement("tpAmb");
                        xmlNFe.WriteString(o.Filial.Ambiente.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("finNFe");
                        xmlNFe.WriteString(o.Finalidade_NFe.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("indFinal");
                        xmlNFe.WriteString(o.getIndicador_Operacao.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("indPres");
                        xmlNFe.WriteString(o.Indicador_Presenca.ToString());
                        xmlNFe.WriteEndElement();

                        //Struct para Recuperar o Processo da NFe como 0-Aplicativo do Contrinuinte
                        xmlNFe.WriteStartElement("procEmi");
                        xmlNFe.WriteString("0");
                        xmlNFe.WriteEndElement();

                        //Struct para Recuperar a Versão da Construção do Xml
                        xmlNFe.WriteStartElement("verProc");
                        xmlNFe.WriteString("2.2.26");
                        xmlNFe.WriteEndElement();

                        //Caso seja NFe Offline Edita a Tag com a Data que foi salva no DB para efetuar o Envio da Nota em Contingencia Offline
                        if (o.NFe_Situacao.Equals("T"))
                        {
                            //Struct para Recuperar a Data da Contigencia da NF
                            xmlNFe.WriteStartElement("dhCont");
                            xmlNFe.WriteString(formatDateTimeNFe(o.NFCe_Data_Nota));
                            xmlNFe.WriteEndElement();

                            //Struct para Recuperar o MOtivo da Contigencia da NFe
                            xmlNFe.WriteStartElement("xJust");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais("Problemas tecnicos no contribuinte"));
                            xmlNFe.WriteEndElement();
                        }

                        //Caso tenha NFe Referenciada informa as Tags Obrigatorias
                        if ((o.Finalidade_NFe == 4 && !string.IsNullOrEmpty(o.getChaveNFe_Referenciada)) || (o.NF_Modelo == 55 && !string.IsNullOrEmpty(o.NFCe)))
                        {
                            xmlNFe.WriteStartElement("NFref");
                            xmlNFe.WriteStartElement("refNFe");
                            // This repeats the second half of the condition above, so an NFCe key
                            // wins whenever both kinds of reference are present.
                            if (o.NF_Modelo == 55 && !string.IsNullOrEmpty(o.NFCe))
                                xmlNFe.WriteString(o.NFCe);
                            else
                                xmlNFe.WriteString(o.getChaveNFe_Referenciada);
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement();
                        }
                        //Caso tenha Cupom Ficsal Referenciado
                        else if (o.Cupom_Fiscal > 0)
                        {
                            xmlNFe.WriteStartElement("NFref");
                            xmlNFe.WriteStartElement("refECF");
                            xmlNFe.WriteStartElement("mod");
                            xmlNFe.WriteString("2D");
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteStartElement("nECF");
                            // The coupon reference always uses ECF number 1 and model "2D".
                            xmlNFe.WriteString("1");
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteStartElement("nCOO");
                            xmlNFe.WriteString(o.Cupom_Fiscal.ToString());
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement();
                        }

                        xmlNFe.WriteEndElement();
                        #endregion
                        #region C - Identificacao do Emitente da Nota Fiscal Eletronica 
                        //Struct para Recuperar os Dados do Emitente como: CNPJ, Name, Name Fantasia e Endereco Completo tambem no Config
                        xmlNFe.WriteStartElement("emit");

                        xmlNFe.WriteStartElement("CNPJ");
                        xmlNFe.WriteString(filial.getFormatCNPJ);
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("xNome");
                        xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Razao_Social));
                        xmlNFe.WriteEndElement();

                        if (!String.IsNullOrEmpty(filial.Nome))
                        {
                            xmlNFe.WriteStartElement("xFant");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Nome));
                            xmlNFe.WriteEndElement();
                        }

                        xmlNFe.WriteStartElement("enderEmit");

                        xmlNFe.WriteStartElement("xLgr");
                        xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Endereco));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("nro");
                        xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Num));
                        xmlNFe.WriteEndElement();

                        if (!String.IsNullOrEmpty(filial.Comp))
                        {
                            xmlNFe.WriteStartElement("xCpl");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Comp));
                            xmlNFe.WriteEndElement();
                        }

                        xmlNFe.WriteStartElement("xBairro");
                        xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Bairro));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("cMun");
                        xmlNFe.WriteString(filial.Cidades.Cod_Cidade.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("xMun");
                        xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Cidade));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("UF");
                        xmlNFe.WriteString(filial.UF);
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("CEP");
                        xmlNFe.WriteString(filial.getFormatCEP);
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("cPais");
                        xmlNFe.WriteString("1058");
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("xPais");
                        xmlNFe.WriteString("BRASIL");
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("fone");
                        xmlNFe.WriteString(filial.getFormatTelefone);
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("IE");
                        xmlNFe.WriteString(filial.getFormatInscricaoEstadual);
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("CRT");
                        xmlNFe.WriteString(o.Cod_CRT.ToString());
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteEndElement();
                        #endregion
                        #region E - Destinatario da Nota Fiscal
                        // As informações abaixo não são obrigatórias em NFCe e em NFe Saidas para Consumidor Final
                        if (o.exigeDestinatario)
                        {
                            xmlNFe.WriteStartElement("dest");
                            // For a natural person the CPF tag receives the same formatted
                            // document field used for the CNPJ.
                            if (o.Fornecedor.Fisica_Juridica.Equals("F"))
                            {
                                xmlNFe.WriteStartElement("CPF");
                                xmlNFe.WriteString(o.Fornecedor.getFormatCNPJ);
                                xmlNFe.WriteEndElement();
                            }
                            else
                            {
                                xmlNFe.WriteStartElement("CNPJ");
                                xmlNFe.WriteString(o.Fornecedor.getFormatCNPJ);
                                xmlNFe.WriteEndElement();
                            }

                            //Verifica se o Cliente possui Nome
                            if (!String.IsNullOrEmpty(o.Fornecedor__Nome))
                            {
                                xmlNFe.WriteStartElement("xNome");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Fornecedor__Nome));
                                xmlNFe.WriteEndElement();
                            }
                            // Informações de endereço do Destinatário
                            if (o.exigeEndereco)
                            {
                                xmlNFe.WriteStartElement("enderDest");

                                xmlNFe.WriteStartElement("xLgr");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Fornecedor.Endereco_SemNumero));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("nro");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Fornecedor.Num));
                                xmlNFe.WriteEndElement();

                                if (!String.IsNullOrEmpty(o.Fornecedor.Complemento))
                                {
                                    xmlNFe.WriteStartElement("xCpl");
                                    xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Fornecedor.Complemento));
                                    xmlNFe.WriteEndElement();
                                }

                                xmlNFe.WriteStartElement("xBairro");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Fornecedor.Bairro));
                                xmlNFe.WriteEndElement();

                                NFe_Cidades cp = NFe_Cidades.get(o.Fornecedor.Estado, o.Fornecedor.Cidade);

                                xmlNFe.WriteStartElement("cMun");
                                xmlNFe.WriteString(cp.Cod_Cidade.ToString());
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("xMun");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Fornecedor.Cidade));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("UF");
                                xmlNFe.WriteString(o.Fornecedor.Estado);
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("CEP");
                                xmlNFe.WriteString(o.Fornecedor.getFormatCEP);
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("cPais");
                                xmlNFe.WriteString("1058");
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("xPais");
                                xmlNFe.WriteString("BRASIL");
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("fone");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Fornecedor.getFormatTelefone));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteEndElement();
                            }
                            // Informações de IE do Destinatário
                            xmlNFe.WriteStartElement("indIEDest");
                            // indIEDest is always written, but the state registration follows only
                            // when the value is 1.
                            xmlNFe.WriteString(o.Fornecedor__indIEDest.ToString());
                            xmlNFe.WriteEndElement();
                            // Verifica se o Cliente é Contribuinte
                            if (o.Fornecedor__indIEDest == 1)
                            {
                                xmlNFe.WriteStartElement("IE");
                                xmlNFe.WriteString(o.Fornecedor.getFormatInscricaoEstadual);
                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteEndElement();
                        }
                        #endregion
                        #region F- Local de Entrega da Nota Fiscal - Caso Necessario/Opcional
                        // Caso indific. Operacao seja Entrada Obrigatorio Informar Local de Entrega
                        // Caso seja Opcional Informar Entrega em Outro Endereco que não o do Destinatario                    
                        // Só deve ser preenchido quando o local de entrega for diferente do endereço do destinatário, o que não ocorrerá no nosso negócio
                        if (o.getIndicador_Operacao.ToString().Equals("1") && (o.Fornecedor__indIEDest.ToString().Equals("9") && o.exigeDestinatario && o.exigeEndereco))
                        {
                            xmlNFe.WriteStartElement("entrega");

                            //Verifica se o tipo do fornecedor de Entrega é CPF ou CNPJ
                            if (o.Fornecedor.Fisica_Juridica.Equals("F"))
                            {
                                xmlNFe.WriteStartElement("CPF");
                                xmlNFe.WriteString(o.Fornecedor.getFormatCNPJ);
                                xmlNFe.WriteEndElement();
                            }
                            else
                            {
                                xmlNFe.WriteStartElement("CNPJ");
                                xmlNFe.WriteString(o.Fornecedor.getFormatCNPJ);
                                xmlNFe.WriteEndElement();
                            }

                            //Informa os dados do Local de Entrega de Mercadorias
                            xmlNFe.WriteStartElement("xLgr");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Endereco));
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteStartElement("nro");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Num));
                            xmlNFe.WriteEndElement();

                            if (!String.IsNullOrEmpty(filial.Comp))
                            {
                                xmlNFe.WriteStartElement("xCpl");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Comp));
                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteStartElement("xBairro");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Bairro));
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteStartElement("cMun");
                            xmlNFe.WriteString(filial.Cidades.Cod_Cidade.ToString());
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteStartElement("xMun");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(filial.Cidade));
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteStartElement("UF");
                            xmlNFe.WriteString(filial.UF);
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteEndElement();
                        }
                        #endregion
                        #region H´s - Pegar todos os Itens da Nota Fiscal
                        Int32 linha = 1;
                        foreach (NFe_Saida_Produto produto in o.Produtos)
                        {
                            xmlNFe.WriteStartElement("det");
                            // nItem comes from the stored line number, not from the local counter,
                            // so the stored lines must already be unique and sequential.
                            xmlNFe.WriteAttributeString("nItem", produto.Linha.ToString());

                            xmlNFe.WriteStartElement("prod");

                            xmlNFe.WriteStartElement("cProd");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(produto.Produto.Codigo));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("cEAN");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(produto.Produto.EAN));
                            xmlNFe.WriteEndElement();

                            // In the test environment (2) only the first item's description is
                            // replaced by the notice text, and the local counter decides which
                            // item is first.
                            if (filial.Ambiente == 2 && linha == 1)
                            {
                                xmlNFe.WriteStartElement("xProd");
                                xmlNFe.WriteString("NOTA FISCAL EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL");
                                xmlNFe.WriteEndElement();
                            }
                            else
                            {
                                xmlNFe.WriteStartElement("xProd");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(produto.Produto__Nome));
                                xmlNFe.WriteEndElement();
                            }
                            linha++;

                            xmlNFe.WriteStartElement("NCM");
                            // The NCM is sent as digits only, e.g. "8471.30-12" becomes
                            // "84713012".
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(produto.Produto.NCM).Replace(".", String.Empty).Replace("-", String.Empty));
                            xmlNFe.WriteEndElement();

                            string CEST_Formatar = produto.Produto.getCEST();
                            if (CEST_Formatar.Length > 0)
                            {
                                xmlNFe.WriteStartElement("CEST");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(CEST_Formatar));
                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteStartElement("CFOP");
                            xmlNFe.WriteString(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).CFOP.ToString());
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("uCom");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(produto.Produto.Unidade_Venda));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("qCom");
                            xmlNFe.WriteString(formatDecimalForNFe(produto.Qtde, 4));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("vUnCom");
                            xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_Unit, 10));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("vProd");
                            xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_Total));
                            xmlNFe.WriteEndElement();

                            // cEANTrib is always written as an empty element.
                            xmlNFe.WriteStartElement("cEANTrib");
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("uTrib");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(produto.Produto.Unidade_Venda));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("qTrib");
                            xmlNFe.WriteString(formatDecimalForNFe(produto.Qtde, 4));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("vUnTrib");
                            xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_Unit, 10));
                            xmlNFe.WriteEndElement();

                            //<!--Informar apenas para tag vProd preenchida com valor diferente de zero-->
                            if (produto.Valor_Frete > 0)
                            {
                                xmlNFe.WriteStartElement("vFrete");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_Frete));
                                xmlNFe.WriteEndElement();
                            }

                            //<!--Informar apenas para tag vProd preenchida com valor diferente de zero-->
                            if (produto.Desconto > 0)
                            {
                                xmlNFe.WriteStartElement("vDesc");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Desconto));
                                xmlNFe.WriteEndElement();
                            }

                            //<!--Informar apenas para tag vProd preenchida com valor diferente de zero-->
                            if (produto.Despesa_Acessoria > 0)
                            {
                                xmlNFe.WriteStartElement("vOutro");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Despesa_Acessoria));
                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteStartElement("indTot");
                            xmlNFe.WriteString("1");
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteEndElement(); // encerra a tag de Produtos da NF - Inicio na prod

                            xmlNFe.WriteStartElement("imposto");
                            // Obrigatorio para as NFs a partir de 01/04/2013
                            xmlNFe.WriteStartElement("vTotTrib");
                            xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_Aprox_Trib));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("ICMS");
                            // The group name returned depends on whether the branch is in the
                            // simplified regime, which decides between CST and CSOSN children
                            // below.
                            xmlNFe.WriteStartElement(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).getICMS_CST_Tag_Grupo(o.Filial.Optante_Simples));

                            xmlNFe.WriteStartElement("orig");
                            // Origin is always 0.
                            xmlNFe.WriteString("0");
                            xmlNFe.WriteEndElement();

                            //<!-- Tributado apenas par empresa normal -->
                            if (!o.Filial.Optante_Simples)
                            {
                                xmlNFe.WriteStartElement("CST");
                                xmlNFe.WriteString(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST);
                                xmlNFe.WriteEndElement();
                            }

                            if (!o.Filial.Optante_Simples)
                            {
                                //<!-- Opçoes Item The CST = 60 - ICMS cobrado por substituição tributaria em operação anterior unicamente para empresa normal -->
                                if (produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST.Equals("60"))
                                {
                                    xmlNFe.WriteStartElement("vBCSTRet");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.Base_ICMS_ST));
                                    xmlNFe.WriteEndElement();

                                    xmlNFe.WriteStartElement("vICMSSTRet");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_ICMS_ST));
                                    xmlNFe.WriteEndElement();
                                }
                                //<!-- CST 40, 41 e 50 não informam base nem valor do ICMS -->
                                else if (!produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST.Equals("40")
                                    && !produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST.Equals("50")
                                    && !produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST.Equals("41"))
                                {
                                    //<!--controla a redução da base de cálculo do icms - Se pRedBC, vBC e vICMS preenchidos //<!-- contribuinte deverá ter preenchido os dados do IE da UF -->
                                    if (produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST.Equals("20"))
                                    {
                                        xmlNFe.WriteStartElement("modBC");
                                        xmlNFe.WriteString("3");
                                        xmlNFe.WriteEndElement();

                                        xmlNFe.WriteStartElement("pRedBC");
                                        xmlNFe.WriteString(formatDecimalForNFe(produto.Margem_Valor_Agregado));
                                        xmlNFe.WriteEndElement();

                                        xmlNFe.WriteStartElement("vBC");
                                        xmlNFe.WriteString(formatDecimalForNFe(produto.Base_ICMS));
                                        xmlNFe.WriteEndElement();

                                        xmlNFe.WriteStartElement("pICMS");
                                        xmlNFe.WriteString(formatDecimalForNFe(produto.Perc_ICMS));
                                        xmlNFe.WriteEndElement();

                                        xmlNFe.WriteStartElement("vICMS");
                                        xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_ICMS));
                                        xmlNFe.WriteEndElement();
                                    }
                                    else
                                    {
                                        xmlNFe.WriteStartElement("modBC");
                                        xmlNFe.WriteString("3");
                                        xmlNFe.WriteEndElement();

                                        xmlNFe.WriteStartElement("vBC");
                                        xmlNFe.WriteString(formatDecimalForNFe(produto.Base_ICMS));
                                        xmlNFe.WriteEndElement();

                                        xmlNFe.WriteStartElement("pICMS");
                                        xmlNFe.WriteString(formatDecimalForNFe(produto.Perc_ICMS));
                                        xmlNFe.WriteEndElement();

                                        xmlNFe.WriteStartElement("vICMS");
                                        xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_ICMS));
                                        xmlNFe.WriteEndElement();
                                    }
                                }
                            }
                            //<!-- Opçoes Item from The CST = 101 - Tributada Simples Nacional -->
                            //Exclusivo para Empresas Simples Nacional
                            if (o.Filial.Optante_Simples)
                            {
                                xmlNFe.WriteStartElement("CSOSN");
                                xmlNFe.WriteString(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST_Simples.ToString());
                                xmlNFe.WriteEndElement();
                            }

                            //<!--Se o aliquota de credito e o valor do credito do icms simples nacional estiverem preenchidos-->
                            if (o.Filial.Optante_Simples && produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST_Simples.Equals("101"))
                            {
                                xmlNFe.WriteStartElement("pCredSN");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Perc_Cred_ICMS_SN));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("vCredICMSSN");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_Cred_ICMS_SN));
                                xmlNFe.WriteEndElement();
                            }

                            //<!-- Opçoes Item from The CST = 201 - Tributada Simples Nacional e com permicao de credito e com cobranca de ICMS ST - CSOSN 201-->
                            //<!-- Opçoes Item from The CST = 202 - Tributada Simples Nacional e com Sem permicao de credito e com cobranca de ICMS ST - CSOSN 202-->
                            if ((produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST_Simples.Equals("201")
                                || produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST_Simples.Equals("202")
                                || produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST.Equals("10"))
                                // <!-- Opçoes Item from The CSOSN = 900 - Outros e com permicao de credito e com cobranca de ICMS ST - CSOSN 900-->
                                || produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST_Simples.Equals("900"))
                            {
                                // Incluso em 09/12/2014 para operacoes efetuadas em estado onde não exista ST
                                if (produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST_Simples.Equals("900"))
                                {
                                    xmlNFe.WriteStartElement("modBC");
                                    xmlNFe.WriteString("3");
                                    xmlNFe.WriteEndElement();

                                    xmlNFe.WriteStartElement("vBC");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.Base_ICMS));
                                    xmlNFe.WriteEndElement();

                                    xmlNFe.WriteStartElement("pICMS");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.Perc_ICMS));
                                    xmlNFe.WriteEndElement();

                                    xmlNFe.WriteStartElement("vICMS");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_ICMS));
                                    xmlNFe.WriteEndElement();
                                }

                                xmlNFe.WriteStartElement("modBCST");
                                xmlNFe.WriteString("4");
                                xmlNFe.WriteEndElement();

                                //Se o Campo Margem for Maior que Zero Passa TAG, senão não preenche
                                if (produto.getMargem_Valor_Agregado > 0)
                                {
                                    xmlNFe.WriteStartElement("pMVAST");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.getMargem_Valor_Agregado));
                                    xmlNFe.WriteEndElement();
                                }

                                xmlNFe.WriteStartElement("vBCST");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Base_ICMS_ST));
                                xmlNFe.WriteEndElement();

                                //tag com o valor percentual da aliquota do ICMS - Obrigatoria se o Valor do ICMS ST for maior que 0.01
                                xmlNFe.WriteStartElement("pICMSST");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Perc_ICMS_ST));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("vICMSST");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_ICMS_ST));
                                xmlNFe.WriteEndElement();

                                //Se o CST = 201 Passa percentual e valor do credito - CSOSN
                                if (o.Filial.Optante_Simples && produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).ICMS_CST_Simples.Equals("201"))
                                {
                                    xmlNFe.WriteStartElement("pCredSN");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.Perc_Cred_ICMS_SN));
                                    xmlNFe.WriteEndElement();

                                    xmlNFe.WriteStartElement("vCredICMSSN");
                                    xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_Cred_ICMS_SN));
                                    xmlNFe.WriteEndElement();
                                }
                            }
                            // Fecha a flag do ICMS
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement();

                            //<!-- Incio do Tag do IPI - Opcional caso o total do ipi seja 0 -->
                            if (o.Total_IPI > 0)
                            {
                                xmlNFe.WriteStartElement("IPI");

                                xmlNFe.WriteStartElement("cEnq");
                                xmlNFe.WriteString("999");
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("IPITrib");

                                xmlNFe.WriteStartElement("CST");
                                xmlNFe.WriteString(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).IPI_CST);
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("vBC");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Base_IPI));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("pIPI");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Perc_IPI));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("vIPI");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_IPI));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteEndElement();
                                xmlNFe.WriteEndElement();
                            }

                            //<!-- PIS Início -->
                            xmlNFe.WriteStartElement("PIS");
                            //<!--campo e' opcional neste ponto-->
                            xmlNFe.WriteStartElement(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).getGrupo_PIS_Tipo);

                            xmlNFe.WriteStartElement("CST");
                            xmlNFe.WriteString(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).PIS_COFINS_Tipo);
                            xmlNFe.WriteEndElement();

                            // Base, rate and value are sent only for PIS/COFINS type 01 or 99.
                            // Other types send the CST alone.
                            if (
                                produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).PIS_COFINS_Tipo.Equals("99")
                                || produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).PIS_COFINS_Tipo.Equals("01")
                               )
                            {
                                xmlNFe.WriteStartElement("vBC");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_PIS_Base_Calculo));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("pPIS");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).PIS_Perc));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("vPIS");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_PIS));
                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement(); //<!-- PIS Fim -->

                            xmlNFe.WriteStartElement("COFINS");
                            //<!--campo de ser tag para produtos com PIS/COFINS - caso sejam opcionais-->
                            xmlNFe.WriteStartElement(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).getGrupo_COFINS_Tipo);

                            xmlNFe.WriteStartElement("CST");
                            xmlNFe.WriteString(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).PIS_COFINS_Tipo);
                            xmlNFe.WriteEndElement();

                            if (
                                produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).PIS_COFINS_Tipo.Equals("99")
                                || produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).PIS_COFINS_Tipo.Equals("01")
                               )
                            {
                                xmlNFe.WriteStartElement("vBC");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_COFINS_Base_Calculo));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("pCOFINS");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Produto.getClasse_Imposto_Operacao(o.Operacao.Codigo).COFINS_Perc));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("vCOFINS");
                                xmlNFe.WriteString(formatDecimalForNFe(produto.Valor_COFINS));
                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement();

                            // //<!-- Fim do Imposto e do Item da NF-->
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement();
                        }
                        #endregion
                        #region H´s - Informar os Totalizadores
                        xmlNFe.WriteStartElement("total");

                        xmlNFe.WriteStartElement("ICMSTot");

                        xmlNFe.WriteStartElement("vBC");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Base_ICMS));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vICMS");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Valor_ICMS));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vICMSDeson");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Valor_ICMS_Desonerado));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vBCST");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Base_ICMS_ST));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vST");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Valor_ICMS_ST));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vProd");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Total_Produtos));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vFrete");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Valor_Frete));
                        xmlNFe.WriteEndElement();

                        //<!-- Valor do Seguro -->
                        xmlNFe.WriteStartElement("vSeg");
                        // Insurance and import tax are always zero.
                        xmlNFe.WriteString("0.00");
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vDesc");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Total_Desconto));
                        xmlNFe.WriteEndElement();

                        //<!-- Valor do II - Incluso diponivel a partir da versao 2.00  //-->
                        xmlNFe.WriteStartElement("vII");
                        xmlNFe.WriteString("0.00");
                        xmlNFe.WriteEndElement();

                        //<!-- Valor do IPI -->
                        xmlNFe.WriteStartElement("vIPI");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Total_IPI));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vPIS");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Valor_PIS));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vCOFINS");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Valor_COFINS));
                        xmlNFe.WriteEndElement();

                        //<!-- Outras despesas acessórias -->
                        xmlNFe.WriteStartElement("vOutro");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Despesa_Acessoriais));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteStartElement("vNF");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Total_Final));
                        xmlNFe.WriteEndElement();

                        //Obrigatorio para as NFs a partir de 01/04/2013
                        xmlNFe.WriteStartElement("vTotTrib");
                        xmlNFe.WriteString(formatDecimalForNFe(o.Valor_Aprox_Trib));
                        xmlNFe.WriteEndElement();

                        xmlNFe.WriteEndElement();
                        xmlNFe.WriteEndElement();
                        #endregion
                        #region X´s - Pegar Informações da Transportadora
                        xmlNFe.WriteStartElement("transp");

                        xmlNFe.WriteStartElement("modFrete");
                        xmlNFe.WriteString(o.Frete_Tipo);
                        xmlNFe.WriteEndElement();

                        //<!--- obrigatorio se o caso de a pessoa for uma pessoa Jurídica -->
                        if (o.Transportadora.Codigo != 0)
                        {
                            xmlNFe.WriteStartElement("transporta");
                            if (!String.IsNullOrEmpty(o.Transportadora.getFormatCNPJ))
                            {
                                if (o.Transportadora.Fisica_Juridica.Equals("F"))
                                {
                                    xmlNFe.WriteStartElement("CPF");
                                    xmlNFe.WriteString(o.Transportadora.getFormatCNPJ);
                                    xmlNFe.WriteEndElement();
                                }
                                else
                                {
                                    xmlNFe.WriteStartElement("CNPJ");
                                    xmlNFe.WriteString(o.Transportadora.getFormatCNPJ);
                                    xmlNFe.WriteEndElement();
                                }
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora.Nome))
                            {
                                xmlNFe.WriteStartElement("xNome");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora.Nome));
                                xmlNFe.WriteEndElement();
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora.getFormatInscricaoEstadual))
                            {
                                // The carrier's state registration is sent only for a legal
                                // person.
                                if (o.Transportadora.Fisica_Juridica.Equals("J"))
                                {
                                    xmlNFe.WriteStartElement("IE");
                                    xmlNFe.WriteString(o.Transportadora.getFormatInscricaoEstadual);
                                    xmlNFe.WriteEndElement();
                                }
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora.Endereco))
                            {
                                xmlNFe.WriteStartElement("xEnder");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora.Endereco));
                                xmlNFe.WriteEndElement();
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora.Cidade))
                            {
                                xmlNFe.WriteStartElement("xMun");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora.Cidade));
                                xmlNFe.WriteEndElement();
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora.Estado))
                            {
                                xmlNFe.WriteStartElement("UF");
                                xmlNFe.WriteString(o.Transportadora.Estado);
                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteEndElement();
                        }

                        if (!String.IsNullOrEmpty(o.Transportadora__Placa))
                        {
                            xmlNFe.WriteStartElement("veicTransp");
                            xmlNFe.WriteStartElement("placa");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora__Placa));
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteStartElement("UF");
                            xmlNFe.WriteString(o.Transportadora__Placa_UF);
                            xmlNFe.WriteEndElement();
                            if (!String.IsNullOrEmpty(o.Transportadora__ANTT))
                            {
                                xmlNFe.WriteStartElement("RNTC");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora__ANTT));
                                xmlNFe.WriteEndElement();
                            }
                            xmlNFe.WriteEndElement();
                        }

                        if (!String.IsNullOrEmpty(o.Transportadora__Qtde))
                        {
                            xmlNFe.WriteStartElement("vol");

                            if (!String.IsNullOrEmpty(o.Transportadora__Qtde))
                            {
                                xmlNFe.WriteStartElement("qVol");
                                xmlNFe.WriteString(o.getTransportadora__Qtde);
                                xmlNFe.WriteEndElement();
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora__Especie))
                            {
                                xmlNFe.WriteStartElement("esp");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora__Especie));
                                xmlNFe.WriteEndElement();
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora__Marca))
                            {
                                xmlNFe.WriteStartElement("marca");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora__Marca));
                                xmlNFe.WriteEndElement();
                            }

                            if (!String.IsNullOrEmpty(o.Transportadora__Numeracao))
                            {
                                xmlNFe.WriteStartElement("nVol");
                                xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Transportadora__Numeracao));
                                xmlNFe.WriteEndElement();
                            }

                            //<!--Peso Liquido(em Kg)-->
                            if (!String.IsNullOrEmpty(o.Transportadora__Peso_Liquido))
                            {
                                decimal convert = 0;
                                // A weight that fails to parse or is zero is silently left out.
                                if (Decimal.TryParse(o.Transportadora__Peso_Liquido, out convert))
                                {
                                    if (convert > 0)
                                    {
                                        xmlNFe.WriteStartElement("pesoL");
                                        xmlNFe.WriteString(formatDecimalForNFe(decimal.Parse(o.Transportadora__Peso_Liquido), 3));
                                        xmlNFe.WriteEndElement();
                                    }
                                }
                            }

                            //<!--Peso Bruto(em Kg)-->
                            if (!String.IsNullOrEmpty(o.Transportadora__Peso_Bruto))
                            {
                                decimal convert = 0;
                                if (Decimal.TryParse(o.Transportadora__Peso_Bruto, out convert))
                                {
                                    if (convert > 0)
                                    {
                                        xmlNFe.WriteStartElement("pesoB");
                                        xmlNFe.WriteString(formatDecimalForNFe(decimal.Parse(o.Transportadora__Peso_Bruto), 3));
                                        xmlNFe.WriteEndElement();
                                    }
                                }
                            }


                            xmlNFe.WriteEndElement();
                        }
                        xmlNFe.WriteEndElement();
                        #endregion
                        #region Y´s - Informar os Dados de Cobrança, Recebimentos / Duplicatas
                        /*Informações adicionais de cobrança são apresentadas
                        apenas em NF modelo 55.*/
                        if (o.Recebimentos.Count > 0 && o.NF_Modelo == 55)
                        {
                            xmlNFe.WriteStartElement("cobr");

                            xmlNFe.WriteStartElement("fat");

                            xmlNFe.WriteStartElement("nFat");
                            xmlNFe.WriteString(o.NFe_Num.ToString());
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("vOrig");
                            xmlNFe.WriteString(formatDecimalForNFe(o.Total_Final));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteStartElement("vLiq");
                            xmlNFe.WriteString(formatDecimalForNFe(o.Total_Final));
                            xmlNFe.WriteEndElement();

                            xmlNFe.WriteEndElement();

                            foreach (NFe_Saida_Recebimento recebimento in o.Recebimentos)
                            {
                                xmlNFe.WriteStartElement("dup");

                                xmlNFe.WriteStartElement("nDup");
                                xmlNFe.WriteString(recebimento.getNum_Duplicata(o.NFe_Num.ToString()));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("dVenc");
                                xmlNFe.WriteString(recebimento.Vencimento.ToString("yyyy-MM-dd"));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteStartElement("vDup");
                                xmlNFe.WriteString(formatDecimalForNFe(recebimento.Valor));
                                xmlNFe.WriteEndElement();

                                xmlNFe.WriteEndElement();
                            }

                            xmlNFe.WriteEndElement();
                        }

                        //Pagamentos com a NFCe
                        if (o.NF_Modelo == 65)
                        {
                            // The receipt amounts are adjusted before they are read below, so this
                            // call must stay ahead of the pag groups.
                            o.ajusteRecebimentoParaNFCe();

                            if (o.Format_Recebe_Dinheiro > 0)
                            {
                                xmlNFe.WriteStartElement("pag");

                                xmlNFe.WriteElementString("tPag", "01");
                                xmlNFe.WriteElementString("vPag", formatDecimalForNFe(o.Format_Recebe_Dinheiro));

                                xmlNFe.WriteEndElement();
                            }
                            // Cheques and post-dated cheques both use payment type 02 and produce
                            // two separate pag groups.
                            if (o.Recebe_Cheques > 0)
                            {
                                xmlNFe.WriteStartElement("pag");

                                xmlNFe.WriteElementString("tPag", "02");
                                xmlNFe.WriteElementString("vPag", formatDecimalForNFe(o.Recebe_Cheques));

                                xmlNFe.WriteEndElement();
                            }
                            if (o.Recebe_Cheques_Pre > 0)
                            {
                                xmlNFe.WriteStartElement("pag");

                                xmlNFe.WriteElementString("tPag", "02");
                                xmlNFe.WriteElementString("vPag", formatDecimalForNFe(o.Recebe_Cheques_Pre));

                                xmlNFe.WriteEndElement();
                            }
                            if (o.Recebe_Parcelamento > 0)
                            {
                                xmlNFe.WriteStartElement("pag");

                                xmlNFe.WriteElementString("tPag", "05");
                                xmlNFe.WriteElementString("vPag", formatDecimalForNFe(o.Recebe_Parcelamento));

                                xmlNFe.WriteEndElement();
                            }
                            if (o.Recebe_Cartao_Debito > 0)
                            {
                                xmlNFe.WriteStartElement("pag");

                                xmlNFe.WriteElementString("tPag", "04");
                                xmlNFe.WriteElementString("vPag", formatDecimalForNFe(o.Recebe_Cartao_Debito));

                                xmlNFe.WriteEndElement();
                            }
                            if (o.Recebe_Cartao_Credito > 0)
                            {
                                xmlNFe.WriteStartElement("pag");

                                xmlNFe.WriteElementString("tPag", "03");
                                xmlNFe.WriteElementString("vPag", formatDecimalForNFe(o.Recebe_Cartao_Credito));

                                xmlNFe.WriteEndElement();
                            }
                            if (o.Recebe_Outros > 0)
                            {
                                xmlNFe.WriteStartElement("pag");

                                xmlNFe.WriteElementString("tPag", "99");
                                xmlNFe.WriteElementString("vPag", formatDecimalForNFe(o.Recebe_Outros));


                                xmlNFe.WriteEndElement();
                            }
                        }
                        #endregion
                        #region Z´s - Informações Adicionais - Consiste nas informacoes do ICMS e outras por NCM ou CFOP
                        // infAdic is omitted entirely when the complementary information is empty.
                        if (!string.IsNullOrEmpty(o.Informacoes_Complementares))
                        {
                            xmlNFe.WriteStartElement("infAdic");
                            xmlNFe.WriteStartElement("infCpl");
                            xmlNFe.WriteString(formatStringForNFe_TiraEspeciais(o.Informacoes_Complementares));
                            xmlNFe.WriteEndElement();
                            xmlNFe.WriteEndElement();
                        }
                        #endregion
                        #region Fim do XML da Estrutura
                        xmlNFe.WriteEndElement(); //Fim do Xml refente ao infNFe
                        xmlNFe.WriteEndElement(); //Fim do Xml referente ao NFe
                        xmlNFe.Close();
                        #endregion
                    }
                    return tw.ToString();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region Métodos | Web Service NF-e
        //Container de Cookies para as Requisições ao Web Service do SEFAZ
        private static CookieContainer cookies = new CookieContainer();

        /// <summary>
        /// Verifica o Status do Servico do Governo para realziar o Envio dos Dados
        /// </summary>
        /// <param name="filial">Filial para gerar o "cUF"</param>
        /// <returns>Retorna o Status do Serviço (cStat - xMotivo)</returns>
        public static string NFeStatusServico(short filial)
        {
            string retorno = string.Empty;

            try
            {
                NFe_Filial f = NFe_Filial.get(filial);
                var certificado = f.getCertificado;
                // The SOAP action must match the service namespace used in the envelope's header.
                string SOAP_ACTION = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2/nfeStatusServicoNF2";

                //Obtém HEADER e XML do SOAP
                var soap_message_xml = soapXmlStatusServico(f.Cidades.Cod_UF.ToString(), f.Ambiente);

                //Obtém a URL do Web Service
                var url_web_service = NFe_WebServices.getStatus(f.Ambiente, f.UF);

                //Realiza o Envio da NFe para o Webservice
                var xmlRetorno = RequestWebService(url_web_service, soap_message_xml, SOAP_ACTION, certificado);

                //Captura o XML de Retorno do Webservice   
                var doc = new XmlDocument();
                // The response is loaded without whitespace so that tag lookups see only elements.
                doc.PreserveWhitespace = false;
                doc.LoadXml(xmlRetorno);

                //Verifica se existe nó de resposta
                if (doc.GetElementsByTagName("cStat").Count == 0)
                    throw new Exception("Erro ao recuperar dados, não foi encontrado Tag de Status no XML de retorno!");

                // A missing xMotivo throws a NullReferenceException here, since only cStat is
                // checked above.
                retorno = doc.GetElementsByTagName("cStat").Item(0).InnerText + " - " + doc.GetElementsByTagName("xMotivo").Item(0).InnerText;
            }
            catch (Exception ex)
            {
                // The SSL/TLS failure is recognised by its exact English message text. A localized
                // or differently worded framework message falls through and is rethrown as is.
                if (ex.Message.Equals("The request was aborted: Could not create SSL/TLS secure channel."))
                    throw new Exception("Não foi encontrato um certificado válido!");
                else
                    throw;
            }
            return retorno;
        }

        /// <summary>
        /// Envia a Solicitação para Inutilizacao da NFe para o Web Service do SEFAZ
        /// </summary>
        /// <param name="xml">XML Montado com os Dados para o Cancelamento</param>
        /// <param name="filial">Filial atraves do "cUF"</param>
        /// <param name="modelo">Modelo do documento fiscal de acordo com a Operacao -> 55(NFe) e 65(NFCe)</param>
        /// <returns>Retorna os Dados da Inutilização para Salvar no Banco de Dados</returns>
        public static NFe_Saida_Dados NFeInutilizacaoNFe(string xml, short filial, int modelo)
        {
            NFe_Saida_Dados retorno = new NFe_Saida_Dados();

            try
            {
                NFe_Filial f = NFe_Filial.get(filial);
                var certificado = f.getCertificado;
                string SOAP_ACTION = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2/nfeInutilizacao2";

                //Obtém HEADER e XML do SOAP
                var soap_message_xml = soapXmlInutilizacaoNFe(f.Cidades.Cod_UF, xml, f.Ambiente);

                //Obtém a URL do Web Service
                var url_web_service = NFe_WebServices.getInutilizacao(f.Ambiente, modelo, f.UF);

                //Realiza o Envio da NFe para o Webservice
                var xmlRetorno = RequestWebService(url_web_service, soap_message_xml, SOAP_ACTION, certificado);

                //Captura o XML de Retorno do Webservice   
                var doc = new XmlDocument();
                doc.PreserveWhitespace = false;
                doc.LoadXml(xmlRetorno);

                //Verifica se existe nó de resposta
                if (doc.GetElementsByTagName("cStat").Count == 0)
                    throw new Exception("Erro ao recuperar dados, não foi encontrado Tag de Status no XML de retorno!");

                retorno.CStatus = int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText);
                retorno.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(0).InnerText;

                // Only status 102 fills the protocol and keeps the raw response. Other codes
                // return just cStat and xMotivo.
                if (retorno.CStatus == 102)
                {
                    retorno.dhRecbto = doc.GetElementsByTagName("dhRecbto").Item(0).InnerText;
                    retorno.Protocolo_Cancelamento = doc.GetElementsByTagName("nProt").Item(0).InnerText;

                    retorno.XML_retCancNFe = xmlRetorno;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Equals("The request was aborted: Could not create SSL/TLS secure channel."))
                    throw new Exception("Não foi encontrato um certificado válido!");
                else
                    throw;
            }
            return retorno;
        }

        /// <summary>
        /// Envia a Solicitação para Cancelamento da NFe para o Web Service do SEFAZ
        /// </summary>
        /// <param name="xml">XML Montado com os Dados para o Cancelamento</param>
        /// <param name="lote">Código do Lote para o Evento</param>
        /// <param name="filial">Filial atraves do "cUF"</param>
        /// <param name="modelo">Modelo do documento fiscal de acordo com a Operacao -> 55(NFe) e 65(NFCe)</param>
        /// <returns>Retorna os Dados do Cancelamento para Salvar no Banco de Dados</returns>
        public static NFe_Saida_Dados NFeCancelamentoNFe(string xml, string lote, short filial, int modelo)
        {
            NFe_Saida_Dados retorno = new NFe_Saida_Dados();

            try
            {
                NFe_Filial f = NFe_Filial.get(filial);
                var certificado = f.getCertificado;
                string SOAP_ACTION = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento/nfeRecepcaoEvento";

                //Obtém HEADER e XML do SOAP
                var soap_message_xml = soapXmlCancelamentoNFe(f.Cidades.Cod_UF, xml, lote, f.Ambiente);

                //Obtém a URL do Web Service
                var url_web_service = NFe_WebServices.getRecepcaoEvento(f.Ambiente, modelo, f.UF);

                //Realiza o Envio da NFe para o Webservice
                var xmlRetorno = RequestWebService(url_web_service, soap_message_xml, SOAP_ACTION, certificado);

                //Captura o XML de Retorno do Webservice   
                var doc = new XmlDocument();
                doc.PreserveWhitespace = false;
                doc.LoadXml(xmlRetorno);

                //Verifica se existe nó de resposta
                if (doc.GetElementsByTagName("cStat").Count == 0)
                    throw new Exception("Erro ao recuperar dados, não foi encontrado Tag de Status no XML de retorno!");

                retorno.CStatus = int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText);
                retorno.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(0).InnerText;

                //Verifica Status do Lote
                if (retorno.CStatus == 128)
                {
                    //Caso 128 Lote de Evento Processado verifica o Status.
                    retorno.CStatus = int.Parse(doc.GetElementsByTagName("cStat").Item(1).InnerText);
                    retorno.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(1).InnerText;

                    // 135 is the only event status for which the cancellation protocol and return
                    // XML are stored. Any other status leaves those fields empty.
                    if (retorno.CStatus == 135)
                    {
                        retorno.dhRecbto = doc.GetElementsByTagName("dhRegEvento").Item(0).InnerText;
                        retorno.Protocolo_Cancelamento = doc.GetElementsByTagName("nProt").Item(0).InnerText;

                        // Only the InnerXml of the first retEvento is kept.
                        retorno.XML_retCancNFe = NFe_Saida_Dados.createXML_Ret_Cancelamento(doc.GetElementsByTagName("retEvento").Item(0).InnerXml);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Equals("The request was aborted: Could not create SSL/TLS secure channel."))
                    throw new Exception("Não foi encontrato um certificado válido!");
                else
                    throw;
            }
            return retorno;
        }

        /// <summary>
        /// Envia a NFe para o Web Service do SEFAZ
        /// </summary>
        /// <param name="xml">XML Montado com os Dados</param>
        /// <param name="lote">Código do Lote para o Envio de NFes ao SEFAZ</param>
        /// <param name="filial">Filial atraves do "cUF"</param>
        /// <param name="modelo">Modelo do documento fiscal de acordo com a Operacao -> 55(NFe) e 65(NFCe)</param>
        /// <returns>Retorna os Dados da Autorizacao de NFe para Salvar Retorno ao Banco de Dados</returns>
        public static NFe_Saida_Dados NFeEnviarAutorizacao(string xml, string lote, short filial, int modelo)
        {
            NFe_Saida_Dados retorno = new NFe_Saida_Dados();

            try
            {
                NFe_Filial f = NFe_Filial.get(filial);
                var certificado = f.getCertificado;
                string SOAP_ACTION = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao/nfeAutorizacaoLote";
                // Here the URL is resolved before the envelope is built, unlike the other calls,
                // and the order has no effect on the result.
                var url_web_service = NFe_WebServices.getAutorizacao(f.Ambiente, modelo, f.UF);

                //Obtém HEADER e XML do SOAP
                var soap_message_xml = soapXmlAutorizacaoNFe(f.Cidades.Cod_UF, xml, lote, f.Ambiente);

                //Realiza o Envio da NFe para o Webservice
                var xmlRetorno = RequestWebService(url_web_service, soap_message_xml, SOAP_ACTION, certificado);

                //Captura o XML de Retorno do Webservice   
                var doc = new XmlDocument();
                doc.PreserveWhitespace = false;
                doc.LoadXml(xmlRetorno);

                //Verifica se existe nó de resposta
                if (doc.GetElementsByTagName("cStat").Count == 0)
                    throw new Exception("Erro ao recuperar dados, não foi encontrado Tag de Status no XML de retorno!");

                retorno.CStatus = int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText);
                retorno.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(0).InnerText;

                //Se o Retorno for 104 - Lote Processado Continua o Processamento do Retorno
                if (int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText) == 104)
                {
                    retorno.CStatus = int.Parse(doc.GetElementsByTagName("cStat").Item(1).InnerText);
                    retorno.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(1).InnerText;

                    //Se o Retorno da Transmissao for 100 (Autorizado o Uso NFe) Exibe Dados do Protocolo
                    if (retorno.CStatus == 100)
                    {
                        retorno.Versao_Aplicativo_RF = doc.GetElementsByTagName("verAplic").Item(0).InnerText;
                        retorno.dhRecbto = doc.GetElementsByTagName("dhRecbto").Item(0).InnerText;
                        retorno.Digest_Value = doc.GetElementsByTagName("digVal").Item(0).InnerText;
                        retorno.Tipo_Ambiente = int.Parse(doc.GetElementsByTagName("tpAmb").Item(0).InnerText);
                        retorno.UF_Enviada = doc.GetElementsByTagName("cUF").Item(0).InnerText;
                        retorno.Protocolo_Autorizacao = doc.GetElementsByTagName("nProt").Item(0).InnerText;
                        // The protNFe content is rewrapped in a protNFe element with versao 3.10.
                        retorno.Xml_Autorizacao = getXMLAutorizacaoFormat(doc.GetElementsByTagName("protNFe").Item(0).InnerXml);                        
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Equals("The request was aborted: Could not create SSL/TLS secure channel."))
                    throw new Exception("Não foi encontrato um certificado válido!");
                else
                    throw;
            }
            return retorno;
        }

        /// <summary>
        /// Envia a NFe de Forma Assincrona para o Web Service do SEFAZ
        /// </summary>
        /// <param name="movimento">Cabeçalho da NFe no Banco de Dados</param>
        /// <param name="modelo">Modelo do documento fiscal de acordo com a Operacao -> 55(NFe) e 65(NFCe)</param>
        /// <param name="xml">XML Montado com os Dados da NFe a ser Emitida</param>
        /// <param name="lote">Código do Lote para o Envio de NFes ao SEFAZ</param>
        /// <returns>Dados da NFe com o Status de Retorno do Recibo Autorizado pelo SEFAZ</returns>
        public static Movimento_NFe NFeEnviarAutorizacaoAssincrona(Movimento movimento, Movimento_NFe.MODELO modelo, string xml, string lote)
        {
            Movimento_NFe nfe = new Movimento_NFe();

            try
            {
                Filial f = movimento.Filial;
                var certificado = f.getCertificado();
                string SOAP_ACTION = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao/nfeAutorizacaoLote";

                NFe_WebServices.Servico_ID id;
                if (modelo == Movimento_NFe.MODELO.Modelo_55)
                    id = NFe_WebServices.Servico_ID.NFeAutorizacao;
                else if (modelo == Movimento_NFe.MODELO.Modelo_65)
                    id = NFe_WebServices.Servico_ID.NfeAutorizacao_NFCe;
                else
                    throw new ExceptionFP("Não foi possível identificar o tipo de serviço para a URL de envio da NFe");

                //Obtém a URL do Web Service
                var url_web_service = NFe_WebServices.getAutorizacao(f.getNFe_Ambiente(modelo), id == NFe_WebServices.Servico_ID.NFeAutorizacao ? 55 : 65, f.Cidades.UF);

                //Obtém HEADER e XML do SOAP
                var soap_message_xml = soapXmlAutorizacaoNFe(f.Cidades.Cod_UF, xml, lote, f.getNFe_Ambiente(modelo), "0");

                //Realiza o Envio da NFe para o Webservice
                var xmlRetorno = RequestWebService(url_web_service, soap_message_xml, SOAP_ACTION, certificado);

                //Captura o XML de Retorno do Webservice   
                var doc = new XmlDocument();
                doc.PreserveWhitespace = false;
                doc.LoadXml(xmlRetorno);

                //Verifica se existe nó de resposta
                if (doc.GetElementsByTagName("cStat").Count == 0)
                    throw new Exception("Erro ao recuperar dados, não foi encontrado Tag de Status no XML de retorno!");

                //Verifica se o Envio do Lote foi um Sucesso 103 - Lote Recebido com Sucesso
                nfe.Codigo_Status = int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText);
                nfe.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(0).InnerText;
                // Only status 103 (batch received) yields a receipt number to poll. Any other code
                // is returned as is.
                if (nfe.Codigo_Status == 103)
                {
                    //Obtém a Resposta do Envio do Lote
                    nfe.Numero_Recibo = doc.GetElementsByTagName("nRec").Item(0).InnerText;

                    //Monta XML de Retorno do Recibo da Transmissao
                    //Obtém HEADER e XML do SOAP - 1º O primeiro informação do Xml de Retorno deve possuir um delay de 3 segundos senão não foi encontrada na Base Nacional
                    var soap_message_xml_ret_recibo = soapXmlRetNFe(f.Cidades.Cod_UF, nfe.Numero_Recibo, f.getNFe_Ambiente(modelo));
                    // A three-second pause before polling the receipt. Per the comment above, an
                    // immediate query may not yet find the receipt.
                    System.Threading.Thread.Sleep(3000);

                    //Realiza o Envio da Consulta para o Webservice
                    var xmlRetorno_Resposta_Recibo = RequestWebService(NFe_WebServices.getRet_Recepção(f.getNFe_Ambiente(modelo), f.Cidades.UF), soap_message_xml_ret_recibo, "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao/nfeRetAutorizacaoLote", certificado);

                    doc = new XmlDocument();
                    doc.PreserveWhitespace = false;
                    doc.LoadXml(xmlRetorno_Resposta_Recibo);

                    //Verifica se existe nó de resposta
                    if (doc.GetElementsByTagName("cStat").Count == 0)
                        throw new Exception("Erro ao recuperar dados, não foi encontrado Tag de Status no XML de retorno!");

                    //Verifica Status de Retorno
                    if (int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText) == 104)
                    {
                        nfe.Codigo_Status = int.Parse(doc.GetElementsByTagName("cStat").Item(1).InnerText);
                        nfe.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(1).InnerText;

                        //Se o Retorno da Transmissao for 100 (Autorizado o Uso NFe) Exibe Dados do Protocolo
                        if (nfe.Codigo_Status == 100)
                        {
                            nfe.Data_Hora_Recebimento = doc.GetElementsByTagName("dhRecbto").Item(0).InnerText;
                            nfe.Digest_Value = doc.GetElementsByTagName("digVal").Item(0).InnerText;
                            nfe.Tipo_Ambiente = int.Parse(doc.GetElementsByTagName("tpAmb").Item(0).InnerText);
                            nfe.Protocolo_Autorizacao = doc.GetElementsByTagName("nProt").Item(0).InnerText;
                            nfe.XML_Autorizacao = getXMLAutorizacaoFormat(doc.GetElementsByTagName("protNFe").Item(0).InnerXml);
                        }
                    }
                    else
                    {
                        //Demais retornos verifica como esta o Status do Lote, Provavelmente virá como 105 - Em Processamento, caso seja get retorno da NFe senão esta com Erro em Transmissão
                        nfe.Codigo_Status = int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText);
                        nfe.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(0).InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Equals("The request was aborted: Could not create SSL/TLS secure channel."))
                    throw new Exception("Não foi encontrato um certificado válido!");
                else
                    throw;
            }
            return nfe;
        }

        /// <summary>
        /// Recibo de Retorno da NFe Enviada pelo Metodo de Autorizacao
        /// </summary>
        /// <param name="nRec">Número do Recibo Retornado na Autorizacao da NFe</param>
        /// <param name="filial">Filial da Nota para Identificar o UF na SOAP do Web Service</param>
        /// <returns>Retorna os Dados do Recibo da NFe com Status de Autorizacao</returns>
        public static NFe_Saida_Dados NFeRetNFe(string nRec, short filial)
        {
            NFe_Saida_Dados retorno = new NFe_Saida_Dados();

            try
            {
                NFe_Filial f = NFe_Filial.get(filial);
                var certificado = f.getCertificado;
                string SOAP_ACTION = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao/nfeRetAutorizacaoLote";

                //Monta XML de Retorno do Recibo da Transmissao
                var soap_message_xml_ret_recibo = soapXmlRetNFe(f.Cidades.Cod_UF, nRec, f.Ambiente);

                //Obtém a URL do Web Service
                var url_web_service = NFe_WebServices.getRet_Recepção(f.Ambiente, f.UF);

                //Realiza o Envio da Consulta para o Webservice
                var xmlRetorno_Resposta_Recibo = RequestWebService(url_web_service, soap_message_xml_ret_recibo, SOAP_ACTION, certificado);
                
                //Captura o XML de Retorno do Webservice   
                var doc = new XmlDocument();
                doc.PreserveWhitespace = false;
                doc.LoadXml(xmlRetorno_Resposta_Recibo);

                //Verifica se existe nó de resposta
                if (doc.GetElementsByTagName("cStat").Count == 0)
                    throw new Exception("Erro ao recuperar dados, não foi encontrado Tag de Status no XML de retorno!");

                //Obter retorno do Recibo da NFe da Transmissao
                retorno.CStatus = int.Parse(doc.GetElementsByTagName("cStat").Item(0).InnerText);
                retorno.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(0).InnerText;

                // nRec is read unconditionally, so a response without it throws a
                // NullReferenceException here.
                retorno.Num_Recibo = doc.GetElementsByTagName("nRec").Item(0).InnerText;

                //Verifica Status de Retorno da NFe
                if (doc.GetElementsByTagName("cStat").Count > 1)
                {
                    retorno.CStatus = int.Parse(doc.GetElementsByTagName("cStat").Item(1).InnerText);
                    retorno.Descricao_Status = doc.GetElementsByTagName("xMotivo").Item(1).InnerText;

                    //Se o Retorno da Transmissao for 100 (Autorizado o Uso NFe) Exibe Dados do Protocolo
                    if (retorno.CStatus == 100)
                    {
                        retorno.Versao_Aplicativo_RF = doc.GetElementsByTagName("verAplic").Item(0).InnerText;
                        retorno.dhRecbto = doc.GetElementsByTagName("dhRecbto").Item(0).InnerText;
                        retorno.Digest_Value = doc.GetElementsByTagName("digVal").Item(0).InnerText;
                        retorno.Tipo_Ambiente = int.Parse(doc.GetElementsByTagName("tpAmb").Item(0).InnerText);
                        retorno.UF_Enviada = doc.GetElementsByTagName("cUF").Item(0).InnerText;
                        retorno.Protocolo_Autorizacao = doc.GetElementsByTagName("nProt").Item(0).InnerText;
                        retorno.Xml_Autorizacao = getXMLAutorizacaoFormat(doc.GetElementsByTagName("protNFe").Item(0).InnerXml);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Equals("The request was aborted: Could not create SSL/TLS secure channel."))
                    throw new Exception("Não foi encontrato um certificado válido!");
                else
                    throw;
            }
            return retorno;
        }

        /// <summary>
        /// Realizar a Correção de Retorno do Autorizado para o ProtNFe forçado exigido pela Sefaz, pois 
        /// o Retorno do Autorizado consiste nos Dados do Cancelamento e Conteúdo da NFe para repetir o padrão.
        /// </summary>
        /// <param name="xml">Xml de Retorno da Autorizacao</param>
        /// <returns>Xml Corrigido para o Padrao do Webservice exigido</returns>
        public static string getXMLAutorizacaoFormat(string xml)
        {
            string retorno = string.Empty;

            using (TextWriter tw = new Utf8StringWriter())
            {
                using (XmlTextWriter xmlNf = new XmlTextWriter(tw))
                {
                    //Cria o Padrao de Tags para a Versao Autorizacao
                    xmlNf.WriteStartElement("protNFe");
                    // The version is fixed at 3.10 whatever the response carried.
                    xmlNf.WriteAttributeString("versao", "3.10");

                    //Escreve o Xml Raw
                    xmlNf.WriteRaw(xml);

                    xmlNf.WriteEndElement();
                    xmlNf.Close();
                }
                retorno = tw.ToString();
            }
            return retorno;
        }
        #endregion
        #region Métodos | Assinatura Digital XML
        /// <summary>
        /// Efetuar a Assinatura Digital do NFe/Evento/Inutilizacao
        /// </summary>
        /// <param name="pArquivoXML">XML advindo do Gerador</param>
        /// <param name="pUri">Tag que sera realizada assinatura - Evento/Nfe/Inutilizacao</param>
        /// <param name="pCertificado">Certificado Digital escolhido pela Filial</param>
        /// <param name="obj">Objeto da NFe</param>
        /// <returns>Retorna o XMl Assinado para Validar e Montar para Enviar</returns>
        public static string AssinarXML(string pArquivoXML, string pUri, X509Certificate2 pCertificado, NFe_Saida obj, bool assinar_para_envio)
        {
            string arquivo = pArquivoXML;

            string retornaXMLString = string.Empty;

            try
            {
                //Coload o Certificado Digital Passado na Função
                string nomeCertificado = string.Empty;
                // The certificate object passed in is used only for its subject name. The key
                // actually used is the one found in the current user's personal store under that
                // subject.
                if (pCertificado != null) { nomeCertificado = pCertificado.Subject.ToString(); }
                X509Certificate2 x509Cert = new X509Certificate2();

                // --- Open an access the x509Store
                X509Store certStore = new X509Store("MY", StoreLocation.CurrentUser);

                // --- Open the x509Store for Reading 
                certStore.Open(OpenFlags.OpenExistingOnly);

                // --- Get the certs from the x509Store
                X509Certificate2Collection certCollection = certStore.Certificates;

                // --- Select the certificate
                X509Certificate2Collection certCollection1 = certCollection.Find(X509FindType.FindBySubjectDistinguishedName, nomeCertificado, false);
                if (certCollection1.Count == 0) { throw new Exception("Certificado inexistente."); }

                //Carrega o XML
                var doc = new XmlDocument();
                // Whitespace is not preserved, so the signed text is the whitespace-free form of
                // the input.
                doc.PreserveWhitespace = false;
                doc.LoadXml(arquivo);

                //Retorna a Elementos do Documento
                var _UriCount = doc.GetElementsByTagName(pUri).Count;

                //Verifica se existe o Atributo informado dentro do XMl para Realizar a Assinatura Digital
                if (_UriCount == 0) { throw new Exception("A tag de assinatura " + pUri.Trim() + " não existe."); }
                // Exactly one element with the given tag name must exist. Otherwise it would be
                // ambiguous which element the signature belongs to.
                if (_UriCount > 1) { throw new Exception("A tag de assinatura " + pUri.Trim() + " não é unica."); }

                // When several certificates share the subject, the first one in the store's
                // enumeration is used.
                x509Cert = certCollection1[0];

                // --- Create a SignedXml object
                SignedXml signedXml = new SignedXml(doc);

                // --- Add the key to the SignedXml document 
                signedXml.SigningKey = x509Cert.PrivateKey;
                // O leiaute da NF-e assina com RSA-SHA1 e resumo SHA-1
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                // --- Create a reference to be signed
                Reference reference = new Reference();
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                XmlAttributeCollection _Uri = doc.GetElementsByTagName(pUri).Item(0).Attributes;
                foreach (XmlAttribute _atributo in _Uri)
                {
                    // The reference points at the signed element through its Id attribute. If the
                    // element has no Id, the Uri is never set.
                    if (_atributo.Name == "Id") { reference.Uri = "#" + _atributo.InnerText; }
                }

                // --- Add an enveloped transformation to the reference
                XmlDsigEnvelopedSignatureTransform env =
                  new XmlDsigEnvelopedSignatureTransform();
                // The enveloped transform excludes the Signature element from its own digest. The
                // C14N transform then canonicalizes the content before hashing.
                reference.AddTransform(env);
                XmlDsigC14NTransform c14 = new XmlDsigC14NTransform();
                reference.AddTransform(c14);

                // --- Add the reference to the SignedXml object
                signedXml.AddReference(reference);

                // --- Add an X509Data KeyInfo (helps recipient find key to validate)
                KeyInfo keyInfo = new KeyInfo();
                keyInfo.AddClause(new KeyInfoX509Data(x509Cert));
                signedXml.KeyInfo = keyInfo;

                // --- Compute the signature
                signedXml.ComputeSignature();

                // --- Get the XML representation the signature and save it to an XmlElement object.
                System.Xml.XmlElement xmlDigitalSignature = signedXml.GetXml();

                //Adicionar o Elemento infNFeSupl para a NFCe conforme Nota Técnica 2015/002
                if (obj.NF_Modelo == 65 & assinar_para_envio)
                {
                    //Carrega o XML Gerado para adicionar a Tag do QrCode e Enviar para Transmissao
                    XmlDocument doc_assinado = new XmlDocument();
                    // The QR code data is built from the DigestValue of the signature just
                    // computed, so this step must run after ComputeSignature.
                    string _xmlAssinado = adicionarTagQrCode(xmlDigitalSignature.OuterXml, "infNFe", obj);

                    doc_assinado.LoadXml(_xmlAssinado);
                    XmlElement _xmlQrCode = doc_assinado.DocumentElement;
                    // infNFeSupl is appended to the root before the Signature element, so it ends
                    // up between infNFe and Signature. It lies outside the element referenced by
                    // Id, so adding it leaves the digest unchanged.
                    doc.DocumentElement.AppendChild(doc.ImportNode(_xmlQrCode, true));
                }

                // --- Append the element to the XML document.
                doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));

                //Limpar o Xml para remover os xmlns="" duplicados gerados durante a Assinatura Digital.
                retornaXMLString = doc.OuterXml.Replace("infNFeSupl xmlns=\"\"", "infNFeSupl");
            }
            catch (Exception ex)
            {
                // Every failure in this method, including XML parsing and missing tags, surfaces
                // with this certificate prefix in front of the original message.
                throw new Exception("Problema ao acessar o certificado digital - " + ex.Message);
            }

            return retornaXMLString;
        }

        /// <summary>
        /// Método para adicionar a Tag qrCode no XML da NFCe
        /// </summary>
        /// <param name="pArquivoXML">XML advindo do Gerador</param>
        /// <param name="pUri">Tag que sera realizada assinatura - Evento/Nfe/Inutilizacao</param>
        /// <param name="o">Objeto da NFe</param>
        /// <returns>Retorna o XMl Assinado e com Tag de QrCode</returns>
        public static string adicionarTagQrCode(string pArquivoXML, string pUri, NFe_Saida o)
        {
            string arquivo = pArquivoXML;
            string retornaXMLString = string.Empty;

            //Apenas Modelo 65 deve possuir a TAG
            if (o.NF_Modelo == 65)
            {
                try
                {
                    //Carrega o XML
                    var doc = new XmlDocument();
                    // Whitespace is dropped on load, the same as in the signing step.
                    doc.PreserveWhitespace = false;
                    doc.LoadXml(arquivo);

                    //Retorna a Elementos do Documento
                    var _UriCount = doc.GetElementsByTagName("DigestValue").Count;

                    //Verifica se existe a TAG para Realizar Seu Processamento
                    if (_UriCount == 0) { throw new Exception("A tag de assinatura " + pUri.Trim() + " não existe."); }

                    //Cria o QRCode para o XML
                    string digestValue = doc.GetElementsByTagName("DigestValue").Item(0).InnerText;
                    string xmlSupl = string.Empty;

                    using (TextWriter tw = new Utf8StringWriter())
                    {
                        using (XmlTextWriter xtw = new XmlTextWriter(tw))
                        {
                            xtw.WriteStartElement("infNFeSupl");
                            xtw.WriteStartElement("qrCode");
                            // WriteRaw writes the URL without escaping, so it must already be
                            // valid XML text, with any '&' written as "&amp;".
                            xtw.WriteRaw(o.getURL_QRCode_para_o_XML(digestValue));
                            xtw.WriteEndElement();
                            xtw.WriteEndElement();
                            xtw.Close();
                        }
                        xmlSupl = tw.ToString();
                    }

                    //Carrega o XMl QRcode e Retorna o Elemento
                    XmlDocument docSupl = new XmlDocument();
                    docSupl.LoadXml(xmlSupl);
                    XmlElement xmlQrCode = docSupl.DocumentElement;

                    // Only the infNFeSupl element is returned, not the whole document. For any
                    // model other than 65 the result is an empty string.
                    retornaXMLString = xmlQrCode.OuterXml;
                }
                catch (Exception ex)
                {
                    throw new Exception("Problema ao adicoinar tag qrCode: " + ex.Message);
                }
            }
            return retornaXMLString;
        }

        #endregion

        #region Soap Envelope - NF-e
        /// <summary>
        /// SOAP de Envelope para a Solicitacao de Status do Serviço da NFe
        /// </summary>
        /// <param name="cUF">Código da Regiao de Origem, de acordo com a Tabela do SEFAZ</param>
        /// <param name="ambiente">Ambiente que o Sistema esta Emitindo para Realizar o Status - Producao ou Homologacao</param>
        /// <returns>Retorna o Envelope Montado para o Envio da Requisição</returns>
        private static String soapXmlStatusServico(string cUF, int ambiente)
        {
            string retorno = String.Empty;

            System.IO.MemoryStream stream = new MemoryStream();

            using (XmlTextWriter xmlSOAP = new XmlTextWriter(stream, Encoding.UTF8))
            {
                //Monta do Soap NFeCabecMsg
                xmlSOAP.WriteStartDocument();
                xmlSOAP.WriteStartElement("soap:Envelope");
                xmlSOAP.WriteAttributeString("xmlns:soap", "http://www.w3.org/2003/05/soap-envelope");
                xmlSOAP.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                xmlSOAP.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
                xmlSOAP.WriteStartElement("soap:Header"); //Soap Header
                xmlSOAP.WriteStartElement("nfeCabecMsg");
                xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2");
                xmlSOAP.WriteElementString("cUF", cUF);
                xmlSOAP.WriteElementString("versaoDados", "3.10");
                xmlSOAP.WriteEndElement(); //Fecha o nfeCabecMsg
                xmlSOAP.WriteEndElement();

                //Monta o Soap Body
                xmlSOAP.WriteStartElement("soap:Body");
                xmlSOAP.WriteStartElement("nfeDadosMsg");
                xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2");
                xmlSOAP.WriteStartElement("consStatServ");
                xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                xmlSOAP.WriteAttributeString("versao", "3.10");
                xmlSOAP.WriteElementString("tpAmb", ambiente.ToString());
                xmlSOAP.WriteElementString("cUF", cUF);
                xmlSOAP.WriteElementString("xServ", "STATUS");
                xmlSOAP.WriteEndElement(); //Fecha o consStatServ
                xmlSOAP.WriteEndElement(); //Fecha o nfeDadosMsg
                xmlSOAP.WriteEndElement(); //Fecha o Soap Body

                //Envelope fechamento do corpo
                xmlSOAP.WriteEndDocument();
                xmlSOAP.Flush();
                xmlSOAP.Flush();

                // The reader is created before the rewind but reads nothing until ReadToEnd.
                // Detecting the byte order mark keeps the UTF-8 preamble out of the returned
                // string.
                StreamReader streamBuffer = new StreamReader(stream, Encoding.UTF8, true);
                // The writer leaves the stream positioned at its end, so it must be rewound or
                // nothing would be read.
                stream.Seek(0, SeekOrigin.Begin);

                retorno += streamBuffer.ReadToEnd();
            }
            return retorno;
        }

        /// <summary>
        /// SOAP de Envelope para Solicitacao da Inutilizacao da NFe
        /// </summary>
        /// <param name="uf">Código da Regiao de Origem, de acordo com a Tabela do SEFAZ</param>
        /// <param name="ambiente">Ambiente que o Sistema esta Emitindo para Realizar o Status - Producao ou Homologacao</param>
        /// <returns>Retorna o Envelope Montado para o Envio da Requisição</returns>
        private static String soapXmlInutilizacaoNFe(int uf, string xml, int ambiente)
        {
            string retorno = String.Empty;

            System.IO.MemoryStream stream = new MemoryStream();

            using (TextWriter tw = new Utf8StringWriter())
            {
                using (XmlTextWriter xmlSOAP = new XmlTextWriter(tw))
                {
                    //Monta do Soap NFeCabecMsg
                    xmlSOAP.WriteStartDocument();
                    xmlSOAP.WriteStartElement("soap:Envelope");
                    xmlSOAP.WriteAttributeString("xmlns:soap", "http://www.w3.org/2003/05/soap-envelope");
                    xmlSOAP.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                    xmlSOAP.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
                    xmlSOAP.WriteStartElement("soap:Header"); //Soap Header
                    xmlSOAP.WriteStartElement("nfeCabecMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2");
                    xmlSOAP.WriteElementString("cUF", uf.ToString());
                    xmlSOAP.WriteElementString("versaoDados", "3.10");
                    xmlSOAP.WriteEndElement(); //Fecha o nfeCabecMsg
                    xmlSOAP.WriteEndElement();

                    //Monta o Soap Body
                    xmlSOAP.WriteStartElement("soap:Body");
                    xmlSOAP.WriteStartElement("nfeDadosMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2");
                    // The signed inutNFe is inserted without escaping as the only child of
                    // nfeDadosMsg.
                    xmlSOAP.WriteRaw(xml); //Escreve o Xml de Inutilizacao
                    xmlSOAP.WriteEndElement(); //Fecha o nfeDadosMsg
                    xmlSOAP.WriteEndElement(); //Fecha o Soap Body

                    //Envelope fechamento do corpo
                    xmlSOAP.WriteEndDocument();
                    xmlSOAP.Close();
                }
                retorno = tw.ToString();
            }
            return retorno;
        }

        /// <summary>
        /// SOAP de Envelope para Solicitacao do Cancelamento da NFe
        /// </summary>
        /// <param name="uf">Código da Regiao de Origem, de acordo com a Tabela do SEFAZ</param>
        /// <param name="ambiente">Ambiente que o Sistema esta Emitindo para Realizar o Status - Producao ou Homologacao</param>
        /// <returns>Retorna o Envelope Montado para o Envio da Requisição</returns>
        private static String soapXmlCancelamentoNFe(int uf, string xml, string lote, int ambiente)
        {
            string retorno = String.Empty;

            System.IO.MemoryStream stream = new MemoryStream();

            using (TextWriter tw = new Utf8StringWriter())
            {
                using (XmlTextWriter xmlSOAP = new XmlTextWriter(tw))
                {
                    //Monta do Soap NFeCabecMsg
                    xmlSOAP.WriteStartDocument();
                    xmlSOAP.WriteStartElement("soap:Envelope");
                    xmlSOAP.WriteAttributeString("xmlns:soap", "http://www.w3.org/2003/05/soap-envelope");
                    xmlSOAP.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                    xmlSOAP.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
                    xmlSOAP.WriteStartElement("soap:Header"); //Soap Header
                    xmlSOAP.WriteStartElement("nfeCabecMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento"); //Alterado em 21/03/2015
                    xmlSOAP.WriteElementString("cUF", uf.ToString());
                    xmlSOAP.WriteElementString("versaoDados", "1.00");
                    xmlSOAP.WriteEndElement(); //Fecha o nfeCabecMsg
                    xmlSOAP.WriteEndElement();

                    //Monta o Soap Body
                    xmlSOAP.WriteStartElement("soap:Body");
                    xmlSOAP.WriteStartElement("nfeDadosMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento");
                    xmlSOAP.WriteStartElement("envEvento");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                    xmlSOAP.WriteAttributeString("versao", "1.00"); //Alterado em 21/03/2015

                    //Exibida na response
                    xmlSOAP.WriteElementString("idLote", lote);

                    // The signed event is inserted without escaping, right after idLote, inside
                    // envEvento.
                    xmlSOAP.WriteRaw(xml); //Escreve o Xml de Cancelamento
                    xmlSOAP.WriteEndElement(); //Fecha o envEvento
                    xmlSOAP.WriteEndElement(); //Fecha o nfeDadosMsg
                    xmlSOAP.WriteEndElement(); //Fecha o Soap Body

                    //Envelope fechamento do corpo
                    xmlSOAP.WriteEndDocument();
                    xmlSOAP.Close();
                }
                retorno = tw.ToString();
            }
            return retorno;
        }

        /// <summary>
        /// SOAP de Envelope para Envio da Lote pelo metodo NfeRecepcao de NFe
        /// </summary>
        /// <param name="uf">Código da Regiao de Origem, de acordo com a Tabela do SEFAZ</param>
        /// <param name="xml">XML já formatado para envio para Requisicao do Web Service</param>
        /// <param name="ambiente">Ambiente que o Sistema esta Emitindo para Realizar o Status - Producao ou Homologacao</param>
        /// <returns>Retorna o Envelope Montado para o Envio da Requisição</returns>
        private static String soapXmlEnviaNFe(int uf, string xml, string lote, int ambiente)
        {
            string retorno = String.Empty;

            System.IO.MemoryStream stream = new MemoryStream();

            using (TextWriter tw = new Utf8StringWriter())
            {
                using (XmlTextWriter xmlSOAP = new XmlTextWriter(tw))
                {
                    //Monta do Soap NFeCabecMsg
                    xmlSOAP.WriteStartDocument();
                    xmlSOAP.WriteStartElement("soap:Envelope");
                    xmlSOAP.WriteAttributeString("xmlns:soap", "http://www.w3.org/2003/05/soap-envelope");
                    xmlSOAP.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                    xmlSOAP.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");

                    xmlSOAP.WriteStartElement("soap:Header"); //Soap Header
                    xmlSOAP.WriteStartElement("nfeCabecMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRecepcao2");
                    xmlSOAP.WriteElementString("cUF", uf.ToString());
                    // This envelope declares data version 2.00, while the other envelopes here use
                    // 3.10.
                    xmlSOAP.WriteElementString("versaoDados", "2.00");
                    xmlSOAP.WriteEndElement(); //Fecha o nfeCabecMsg
                    xmlSOAP.WriteEndElement();

                    //Monta o Soap Body
                    xmlSOAP.WriteStartElement("soap:Body");
                    xmlSOAP.WriteStartElement("nfeDadosMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRecepcao2");
                    xmlSOAP.WriteStartElement("enviNFe");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                    xmlSOAP.WriteAttributeString("versao", "2.00");
                    xmlSOAP.WriteElementString("idLote", lote);
                    // The note XML is inserted without escaping after idLote.
                    xmlSOAP.WriteRaw(xml); //Escreve o Xml de Envio
                    xmlSOAP.WriteEndElement(); //Fecha o enviNFe
                    xmlSOAP.WriteEndElement(); //Fecha o nfeDadosMsg
                    xmlSOAP.WriteEndElement(); //Fecha o Soap Body

                    //Envelope fechamento do corpo
                    xmlSOAP.WriteEndDocument();
                    xmlSOAP.Close();
                }
                retorno = tw.ToString();
            }
            return retorno;
        }

        /// <summary>
        /// SOAP de Envelope para Envio da Lote pelo metodo NfeAutorizacao de NFe
        /// </summary>
        /// <param name="uf">Código da Regiao de Origem, de acordo com a Tabela do SEFAZ</param>
        /// <param name="xml">XML já formatado para envio para Requisicao do Web Service</param>
        /// <param name="ambiente">Ambiente que o Sistema esta Emitindo para Realizar o Status - Producao ou Homologacao</param>
        /// <returns>Retorna o Envelope Montado para o Envio da Requisição</returns>
        private static String soapXmlAutorizacaoNFe(int uf, string xml, string lote, int ambiente, string indSinc = "1")
        {
            string retorno = String.Empty;

            System.IO.MemoryStream stream = new MemoryStream();

            using (TextWriter tw = new Utf8StringWriter())
            {
                using (XmlTextWriter xmlSOAP = new XmlTextWriter(tw))
                {
                    //Monta do Soap NFeCabecMsg
                    xmlSOAP.WriteStartDocument();
                    xmlSOAP.WriteStartElement("soap:Envelope");
                    xmlSOAP.WriteAttributeString("xmlns:soap", "http://www.w3.org/2003/05/soap-envelope");
                    xmlSOAP.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                    xmlSOAP.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");

                    xmlSOAP.WriteStartElement("soap:Header"); //Soap Header
                    xmlSOAP.WriteStartElement("nfeCabecMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao");
                    xmlSOAP.WriteElementString("cUF", uf.ToString());
                    xmlSOAP.WriteElementString("versaoDados", "3.10");
                    xmlSOAP.WriteEndElement(); //Fecha o nfeCabecMsg
                    xmlSOAP.WriteEndElement();

                    //Monta o Soap Body
                    xmlSOAP.WriteStartElement("soap:Body");
                    xmlSOAP.WriteStartElement("nfeDadosMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao");
                    xmlSOAP.WriteStartElement("enviNFe");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                    xmlSOAP.WriteAttributeString("versao", "3.10");
                    xmlSOAP.WriteElementString("idLote", lote);
                    // "1" asks for synchronous processing, and the asynchronous send passes "0".
                    xmlSOAP.WriteElementString("indSinc", indSinc); //Indicador de Processamento Sincrono(1) ou Assincrono(0)
                    // The signed NFe is inserted without escaping after idLote and indSinc, in
                    // that order.
                    xmlSOAP.WriteRaw(xml); //Escreve o Xml de Envio
                    xmlSOAP.WriteEndElement(); //Fecha o enviNFe
                    xmlSOAP.WriteEndElement(); //Fecha o nfeDadosMsg
                    xmlSOAP.WriteEndElement(); //Fecha o Soap Body

                    //Envelope fechamento do corpo
                    xmlSOAP.WriteEndDocument();
                    xmlSOAP.Close();
                }
                retorno = tw.ToString();
            }
            return retorno;
        }

        /// <summary>
        /// SOAP de Envelope para Consulta do Recibo do Lote
        /// </summary>
        /// <param name="uf">Código da Regiao de Origem, de acordo com a Tabela do SEFAZ</param>
        /// <param name="nRec">Número do Recibo para Solicitar o Retorno do ProtNfe</param>
        /// <param name="ambiente">Ambiente que o Sistema esta Emitindo para Realizar o Status - Producao ou Homologacao</param>
        /// <returns>Retorna o Envelope Montado para o Envio da Requisição</returns>
        private static String soapXmlRetNFe(int uf, string nRec, int ambiente)
        {
            string retorno = String.Empty;

            System.IO.MemoryStream stream = new MemoryStream();

            using (TextWriter tw = new Utf8StringWriter())
            {
                using (XmlTextWriter xmlSOAP = new XmlTextWriter(tw))
                {
                    //Monta do Soap NFeCabecMsg
                    xmlSOAP.WriteStartDocument();
                    xmlSOAP.WriteStartElement("soap:Envelope");
                    xmlSOAP.WriteAttributeString("xmlns:soap", "http://www.w3.org/2003/05/soap-envelope");
                    xmlSOAP.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                    xmlSOAP.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");

                    xmlSOAP.WriteStartElement("soap:Header"); //Soap Header
                    xmlSOAP.WriteStartElement("nfeCabecMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao");
                    xmlSOAP.WriteElementString("cUF", uf.ToString());
                    xmlSOAP.WriteElementString("versaoDados", "3.10");
                    xmlSOAP.WriteEndElement(); //Fecha o nfeCabecMsg
                    xmlSOAP.WriteEndElement();

                    //Monta o Soap Body
                    xmlSOAP.WriteStartElement("soap:Body");
                    xmlSOAP.WriteStartElement("nfeDadosMsg");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao");
                    xmlSOAP.WriteStartElement("consReciNFe");
                    xmlSOAP.WriteAttributeString("xmlns", "http://www.portalfiscal.inf.br/nfe");
                    xmlSOAP.WriteAttributeString("versao", "3.10");
                    xmlSOAP.WriteElementString("tpAmb", ambiente.ToString());
                    xmlSOAP.WriteElementString("nRec", nRec);
                    xmlSOAP.WriteEndElement(); //Fecha o consReciNFe
                    xmlSOAP.WriteEndElement(); //Fecha o nfeDadosMsg
                    xmlSOAP.WriteEndElement(); //Fecha o Soap Body

                    //Envelope fechamento do corpo
                    xmlSOAP.WriteEndDocument();
                    xmlSOAP.Close();
                }
                retorno = tw.ToString();
            }
            return retorno;
        }
        #endregion

        #region WebService NFe C# | Métodos Principais
        /// <summary>
        /// Efetua a Comunicacao e Envio da Requisição para o Web Service do SEFAZ
        /// </summary>
        /// <param name="wsURL">URL do Web Service</param>
        /// <param name="param">Envelope Soap com os Dados</param>
        /// <param name="action">Tipo de Metodo que ira Executar no Web Service</param>
        /// <param name="certificado">Certificado Digital da Filial</param>
        /// <returns>XML de Retorno do Web Service</returns>
        private static String RequestWebService(string wsURL, string param, string action, X509Certificate2 certificado)
        {
            Uri url_ws = new Uri(wsURL);
            HttpWebRequest myRequest = WebRequest.Create(url_ws) as HttpWebRequest;
            // The body is encoded as ASCII, so any character above 127 is sent as '?'. This is why
            // the text fields are stripped of accents before they reach the XML.
            Byte[] bytes = System.Text.Encoding.ASCII.GetBytes(param);
            
            //Mantem o Container de Cookies para nao ter tratamento de redirectURI
            myRequest.CookieContainer = cookies;
            
            // The timeout is in milliseconds: 300000 ms is 5 minutes per request.
            myRequest.Timeout = 300000; //Timeout de 5 minutos
            // SOAP 1.2 carries the action in the Content-Type header, not in a SOAPAction header.
            myRequest.ContentType = "application/soap+xml; charset=utf-8; action=" + action;
            myRequest.Method = "POST";
            // The branch certificate authenticates the client in the TLS handshake. This is
            // separate from the certificate used to sign the XML.
            myRequest.ClientCertificates.Add(certificado); //Adiciona o Certificado Digital
            myRequest.ContentLength = bytes.Length;
            System.IO.Stream newStream = myRequest.GetRequestStream();
            newStream.Write(bytes, 0, bytes.Length);
            newStream.Close();

            HttpWebResponse myHttpWebResponse = myRequest.GetResponse() as HttpWebResponse;
            Stream responseStream = myHttpWebResponse.GetResponseStream();
            // The response is also decoded as ASCII, so accented characters returned by the web
            // service arrive as '?'.
            StreamReader reader = new StreamReader(responseStream, System.Text.Encoding.ASCII);

            // Closing the response hands the connection back; unclosed, they run out after two.
            string retorno = reader.ReadToEnd();
            myHttpWebResponse.Close();
            return retorno;
        }
        #endregion
        #endregion
    }
    #endregion
}
