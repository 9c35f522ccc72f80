/*
 * Imports sales from two pipe-delimited text files whose paths come from ConfiguracaoPluginBLL: a
 * header file with one line per sale and an item file with one line per sold item. Both files skip
 * empty lines and lines starting with '*'. listTxt scans the header file into light Movimento
 * summaries, filtered by model and branch, for a caller to choose from. getVendaTxt takes one
 * sequence number and builds or refreshes the matching Movimento with its customer, payment
 * entries, freight and items, then checks that the declared totals agree, saves it and marks it as
 * effected. Both methods reread the files on every call and keep no state of their own, though
 * getVendaTxt writes machine details into Login.get.
 */
using Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using Util.Extensions;
using System.IO;
using Util;
using System.IO.Ports;
using Entity.Enumerators;
using Entity.Enumerators.DfeEnumerators;
using Entity.Enumerators.FinanceiroContaEnumerators;

namespace BLL
{
    /// <summary>
    /// Static methods only. The two reading methods share the header layout: field 0 is the
    /// customer code, 1 the sequence, 2 the date, 5 the final total, 10 the model and 49, when
    /// present, the branch.
    /// </summary>
    public class NFe_ADV
    {
        /// <summary>
        /// Returns one Movimento for each header line that passes both filters, filled only with
        /// model, customer code and name, sequence, date, final total and branch. A missing header
        /// file gives an empty list. A modelo of 0 accepts every model and a filial of 0 every
        /// branch. One short line or unparsable field throws and abandons the whole scan.
        /// </summary>
        public static List<Entity.Movimento> listTxt(int modelo = 0, int filial = 0)
        {
            var _listTXT = new List<Entity.Movimento>();

            if (File.Exists(ConfiguracaoPluginBLL.getCamTxtSaidas))
            {
                using (StreamReader reader = new StreamReader(ConfiguracaoPluginBLL.getCamTxtSaidas))
                {
                    string text = "";
                    while ((text = reader.ReadLine()) != null)
                    {
                        // Empty lines are skipped before Substring, which would throw on them.
                        if (text.Length > 0)
                        {
                            #region processamento arquivo 
                            if (!text.Substring(0, 1).Equals("*"))
                            {
                                // Split keeps empty fields, so "1||x" yields three fields and the
                                // column positions below stay fixed.
                                var dados = text.Split(Convert.ToChar("|"));

                                // A single short line aborts the whole list, not just that line.
                                if (dados.Length < 12)
                                    throw new Exception("Arquivo Txt com dados faltando. Entre em contato com suporte do Sistema Integrado.");

                                var cabec = new Entity.Movimento();

                                // Field 10 picks the model: "55" gives NFe_55, "59" gives
                                // SATCFe_59, and any other value, including an empty one, leaves
                                // NFce_65.
                                var _modelo = Entity.Movimento_NFe.MODELO.NFce_65;
                                if (dados[10].ToString().Equals("55"))
                                    _modelo = Movimento_NFe.MODELO.NFe_55;
                                if (dados[10].ToString().Equals("59"))
                                    _modelo = Movimento_NFe.MODELO.SATCFe_59;

                                // The filter compares modelo with the integer value of the chosen
                                // enum member; 0 turns it off.
                                if (modelo.Equals(0) || (int)_modelo == modelo)
                                {
                                    cabec.setTipo_NFe_Emissao = _modelo;

                                    // Field 0 is parsed as a long. Code 1 gets the fixed name
                                    // "Consumidor"; any other code takes its name from field 12.
                                    var cnpjEx = long.Parse(dados[0].ToString());
                                    if (cnpjEx == 1)
                                    {
                                        cabec.Cli_For.Codigo = cnpjEx;
                                        cabec.Cli_For.Nome = "Consumidor";
                                    }
                                    else
                                    {
                                        cabec.Cli_For.Codigo = cnpjEx;
                                        cabec.Cli_For.Nome = dados[12].ToString();
                                    }

                                    // Fields 1, 2 and 5 are parsed with the current culture, so a
                                    // date or decimal in another format throws.
                                    cabec.Sequencia = int.Parse(dados[1].ToString());
                                    cabec.Data = DateTime.Parse(dados[2].ToString());
                                    cabec.Total_Final = decimal.Parse(dados[5].ToString());

                                    // A line from another branch is skipped; the scan goes on.
                                    if (dados.Length > 49 && int.TryParse(dados[49].ToString(), out var filialTxt) && filial != 0 && filial != int.Parse(dados[49].ToString()))
                                        continue;

                                    // A numeric field 49 picks the branch to load; without it, the
                                    // logged-in user's branch is used.
                                    if (dados.Length > 49 && int.TryParse(dados[49].ToString(), out var filialCabec))
                                        cabec.Filial = FilialBLL.get(dados[49].ToString().toInt(), false);
                                    else
                                        cabec.Filial = FilialBLL.get(Login.get.Filial.Codigo, false);

                                    _listTXT.Add(cabec);
                                }
                            }
                            #endregion
                        }
                    }
                }
            }

            return _listTXT;
        }

        /// <summary>
        /// Delegates to getVendaTxt. Note that getVendaTxt takes the branch as its last argument.
        /// </summary>
        public static void setVendaTxt(short filial, int sequencia, int tipo)
        {
            var venda = getVendaTxt(sequencia, tipo, filial);
        }

        /// <summary>
        /// Imports the sale whose header field 1 equals sequencia. If MovimentoBLL already holds a
        /// sale with that branch and sequence, only its customer and the catalogue products named
        /// in the item file are refreshed, and the stored sale is returned. Otherwise the header
        /// line fills a new sale, and item lines with the same sequence become its items. Totals
        /// and payments are then checked, and the sale is saved and marked as effected. tipo 1
        /// gives an "S" movement; any other value gives "E". A failed check throws an Exception
        /// with a message.
        /// </summary>
        public static Entity.Movimento getVendaTxt(int sequencia, int tipo, short filial)
        {
            var _movimento = new Entity.Movimento();
            // Ends up holding field 10 of the last header line read. That is the matched line,
            // because the loop breaks there, or the file's last line when nothing matches.
            var _modelo = 0;
            
            // Machine name, MAC address and app version are written into the shared Login object
            // before anything is saved.
            Login.get.Machine_Name = Environment.MachineName.ToString().Trim();
            Login.get.Machine_Mac = BLL.Common.MAC_Address().ToUpper();
            Login.get.AppVersion = pluginv3.Program.VersionETrade;

            #region processamento Cabec
            if (File.Exists(ConfiguracaoPluginBLL.getCamTxtSaidas))
            {
                using (StreamReader reader = new StreamReader(ConfiguracaoPluginBLL.getCamTxtSaidas))
                {
                    string text = "";
                    while ((text = reader.ReadLine()) != null)
                    {
                        if (text.Length > 0)
                        {
                            if (!text.Substring(0, 1).Equals("*"))
                            {
                                var dados = text.Split(Convert.ToChar("|"));

                                // As in listTxt, one short header line aborts the whole import.
                                if (dados.Length < 12)
                                    throw new Exception("Arquivo Txt com dados faltando. Entre em contato com suporte do Sistema Integrado.");

                                // This is parsed for every line read, so a non-numeric model field
                                // throws even on lines of other sales.
                                _modelo = int.Parse(dados[10].ToString());

                                var pedido = int.Parse(dados[1].ToString());
                                if (pedido == sequencia)
                                {

                                    #region integração no movimento
                                    // The stored sale is fetched first. A non-empty Ide is taken
                                    // to mean the sale was already imported.
                                    _movimento = MovimentoBLL.get(filial, pedido);
                                    var guidMov = _movimento.Ide;
                                    if (!guidMov.Equals(Guid.Empty))
                                    {
                                        // For an already imported sale, the customer is refreshed
                                        // from fields 12 to 23 unless its code is 1. The record is
                                        // saved either way.
                                        var cnpjEx = long.Parse(dados[0].ToString());
                                        var _cliFor = Cli_ForBLL.get(cnpjEx);
                                        if (cnpjEx != 1)
                                        {
                                            _cliFor.Codigo = cnpjEx;
                                            _cliFor.Nome = dados[12].ToString();
                                            _cliFor.FisicaJuridica = dados[13].ToString();
                                            _cliFor.CNPJ = dados[14].ToString();

                                            // The address fields 15 to 23 are read only when the
                                            // line has at least 24 fields.
                                            if (dados.Length > 23)
                                            {
                                                _cliFor.Endereco = dados[15].ToString();
                                                _cliFor.Numero = dados[16].ToString();
                                                _cliFor.Complemento = dados[17].ToString();
                                                _cliFor.Bairro = dados[18].ToString();
                                                _cliFor.Cidade = dados[19].ToString();
                                                _cliFor.UF = dados[20].ToString();
                                                _cliFor.CEP = dados[21].ToString();
                                                _cliFor.Inscricao = dados[22].ToString();

                                                // Field 22 sets the IE type: the exact text "ISENTO"
                                                // gives e73_Isento, an empty value gives
                                                // e78_NaoContribuinte, and anything else gives
                                                // e67_Contribuinte.
                                                if (_cliFor.Inscricao.Equals("ISENTO"))
                                                    _cliFor.Tipo_IE = TipoIe.e73_Isento.toStringDescription();
                                                else if (string.IsNullOrEmpty(_cliFor.Inscricao))
                                                    _cliFor.Tipo_IE = TipoIe.e78_NaoContribuinte.toStringDescription();
                                                else
                                                    _cliFor.Tipo_IE = TipoIe.e67_Contribuinte.toStringDescription();

                                                _cliFor.Fone1 = dados[23].ToString();
                                            }
                                        }
                                        Cli_ForBLL.save(_cliFor, Cli_For.VALIDACAO_CADASTRO_CLIENTE.e0_Simples, true);

                                        #region Movimento_Produto - Integração
                                        // Every line of the item file is written to the product
                                        // catalogue here, whatever its sequence. The stored sale's
                                        // items are not touched.
                                        if (File.Exists(ConfiguracaoPluginBLL.getCamTxtSaidas_P))
                                        {
                                            using (StreamReader readerP = new StreamReader(ConfiguracaoPluginBLL.getCamTxtSaidas_P))
                                            {
                                                string textP = "";
                                                while ((textP = readerP.ReadLine()) != null)
                                                {
                                                    if (textP.Length > 0)
                                                    {
                                                        if (!textP.Substring(0, 1).Equals("*"))
                                                        {
                                                            var dadosProd = textP.Split(Convert.ToChar("|"));

                                                            if (dadosProd.Length < 10)
                                                                throw new Exception("Arquivo TXT de produtos da saída com dados faltando. Entre em contato com suporte do Sistema Integrado.");

                                                            // The product is looked up by the code in field 2
                                                            // and overwritten with name, unit, NCM and tax class
                                                            // from fields 8 to 11.
                                                            var _produto = ProdutoBLL.get(dadosProd[2].ToString());
                                                            _produto.Codigo = dadosProd[2].ToString();
                                                            _produto.Nome = dadosProd[8].ToString();
                                                            _produto.Unidade = UnidadeMedidaBLL.checkPossibilidadesUNs(dadosProd[9].ToString());
                                                            _produto.NCM = dadosProd[10].ToString();
                                                            // Field 11 maps "00", "60", "40", "41" and "90" to
                                                            // tax classes 1 to 5, in that order. Any other value
                                                            // keeps the product's current class.
                                                            if (dadosProd[11].ToString().Equals("00"))
                                                                _produto.ClasseImposto = ClasseImpostoBLL.getByCodigo(1);
                                                            else if (dadosProd[11].ToString().Equals("60"))
                                                                _produto.ClasseImposto = ClasseImpostoBLL.getByCodigo(2);
                                                            else if (dadosProd[11].ToString().Equals("40"))
                                                                _produto.ClasseImposto = ClasseImpostoBLL.getByCodigo(3);
                                                            else if (dadosProd[11].ToString().Equals("41"))
                                                                _produto.ClasseImposto = ClasseImpostoBLL.getByCodigo(4);
                                                            else if (dadosProd[11].ToString().Equals("90"))
                                                                _produto.ClasseImposto = ClasseImpostoBLL.getByCodigo(5);

                                                            #region Códigos de Barras                                                            
                                                            if (dadosProd.Count() > 12)
                                                                _produto.Codigo_Fabricante1 = dadosProd[12].ToString();
                                                            if (dadosProd.Count() > 13)
                                                            {
                                                                var codigoBarras = dadosProd[13].ToString();
                                                                // A field-13 value of exactly 13 characters is
                                                                // stored as the EAN. Any other length, including
                                                                // empty, goes to Codigo_Fabricante2.
                                                                if (codigoBarras.Length.Equals(13))
                                                                    _produto.Codigo_EAN = codigoBarras;
                                                                else
                                                                    _produto.Codigo_Fabricante2 = codigoBarras;
                                                            }
                                                            #endregion

                                                            ProdutoBLL.save(_produto, false, false);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        #endregion

                                        // Returns a fresh load of the stored sale, so none of the
                                        // building and checking below runs for it.
                                        return MovimentoBLL.get(filial, pedido);
                                    }
                                    else
                                    {
                                        // A line of a different branch is skipped. Without a
                                        // numeric branch column, the caller's branch is used, the
                                        // one the rerun looks the sale up by.
                                        if (dados.Length > 49 && int.TryParse(dados[49].ToString(), out var filialTxt) && filial != filialTxt)
                                            continue;

                                        // A numeric field 49 chooses the branch object. Its value
                                        // equals filial here, because lines of other branches were
                                        // skipped above.
                                        if (dados.Length > 49 && int.TryParse(dados[49].ToString(), out var filialCabec))
                                            _movimento.Filial = FilialBLL.get(filialCabec, false);
                                        else
                                            _movimento.Filial = FilialBLL.get(filial, false);

                                        // The logged-in user becomes the seller, and each item
                                        // copies it below.
                                        _movimento.Vendedor = Login.get.User;

                                        _movimento.Sequencia = sequencia;

                                        #region Cliente
                                        // Unlike the refresh branch above, a code-1 customer is
                                        // named "Consumidor" here before saving.
                                        var cnpjEx = long.Parse(dados[0].ToString());
                                        var _cliFor = Cli_ForBLL.get(cnpjEx);
                                        if (cnpjEx == 1)
                                        {
                                            _cliFor.Codigo = cnpjEx;
                                            _cliFor.Nome = "Consumidor";
                                        }
                                        else
                                        {
                                            _cliFor.Codigo = cnpjEx;
                                            _cliFor.Nome = dados[12].ToString();
                                            _cliFor.FisicaJuridica = dados[13].ToString();
                                            _cliFor.CNPJ = dados[14].ToString();

                                            if (dados.Length > 23)
                                            {
                                                _cliFor.Endereco = dados[15].ToString();
                                                _cliFor.Numero = dados[16].ToString();
                                                _cliFor.Complemento = dados[17].ToString();
                                                _cliFor.Bairro = dados[18].ToString();
                                                _cliFor.Cidade = dados[19].ToString();
                                                _cliFor.UF = dados[20].ToString();
                                                _cliFor.CEP = dados[21].ToString();
                                                _cliFor.Inscricao = dados[22].ToString();

                                                if (_cliFor.Inscricao.Equals("ISENTO"))
                                                    _cliFor.Tipo_IE = TipoIe.e73_Isento.toStringDescription();
                                                else if (string.IsNullOrEmpty(_cliFor.Inscricao))                                                
                                                    _cliFor.Tipo_IE = TipoIe.e78_NaoContribuinte.toStringDescription();
                                                else
                                                    _cliFor.Tipo_IE = TipoIe.e67_Contribuinte.toStringDescription();

                                                _cliFor.Fone1 = dados[23].ToString();
                                            }
                                        }

                                        Cli_ForBLL.save(_cliFor, Cli_For.VALIDACAO_CADASTRO_CLIENTE.e0_Simples, true);
                                        _movimento.Cli_For = _cliFor;
                                        #endregion

                                        // Field 2 is the date, 3 the products total, 4 the
                                        // discount and 5 the final total, all parsed with the
                                        // current culture.
                                        _movimento.Data = DateTime.Parse(dados[2].ToString());

                                        _movimento.Total_Produtos = decimal.Parse(dados[3].ToString());
                                        _movimento.Total_Desconto = decimal.Parse(dados[4].ToString());
                                        _movimento.Total_Final = decimal.Parse(dados[5].ToString());

                                        // Payment entries are rebuilt from scratch. Fields 6 to 9
                                        // each add one entry when greater than zero: 50 in field 6
                                        // and 40 in field 8 give a 'D' entry of 50 and a 'C' entry
                                        // of 40, both due today.
                                        _movimento.Financeiro.Clear();
                                        var financeiroDin = decimal.Parse(dados[6].ToString());
                                        if (financeiroDin > 0)
                                        {
                                            var financeiro = new Entity.Movimento_Financeiro()
                                            {
                                                Tipo = 'D'.ToString(),
                                                Valor = financeiroDin,
                                                Vencimento = DateTime.Now.Date
                                            };
                                            _movimento.Financeiro.Add(financeiro);
                                        }

                                        var financeiroPix = decimal.Parse(dados[7].ToString());
                                        if (financeiroPix > 0)
                                        {
                                            // The field-7 amount is tied to the Pix administrator
                                            // with code 1 and a count of 1.
                                            var financeiro = new Entity.Movimento_Financeiro()
                                            {
                                                Tipo = 'T'.ToString(),
                                                AdministradoraCartao = BLL.AdministradoraCartaoBLL.get(1, AdministradoraCartaoEnumerators.FiltrarTipoPix.Pix),
                                                Valor = financeiroPix,
                                                Vencimento = DateTime.Now.Date,
                                                Cartao_Qtde = 1
                                            };
                                            _movimento.Financeiro.Add(financeiro);
                                        }
                                        
                                        var financeiroCartao = decimal.Parse(dados[8].ToString());
                                        if (financeiroCartao > 0)
                                        {
                                            // The field-8 amount is tied to bank 1.
                                            var financeiro = new Entity.Movimento_Financeiro()
                                            {
                                                Tipo = 'C'.ToString(),
                                                Banco = BLL.BancoBLL.get(1),
                                                Valor = financeiroCartao,
                                                Vencimento = DateTime.Now.Date
                                            };
                                            _movimento.Financeiro.Add(financeiro);
                                        }

                                        var financeiroPrazo = decimal.Parse(dados[9].ToString());
                                        if (financeiroPrazo > 0)
                                        {
                                            var financeiro = new Entity.Movimento_Financeiro()
                                            {
                                                Tipo = 'P'.ToString(),
                                                Valor = financeiroPrazo,
                                                Vencimento = DateTime.Now.Date
                                            };
                                            _movimento.Financeiro.Add(financeiro);
                                        }

                                        // A second Pix amount in field 50 uses administrator 2. It
                                        // falls back to administrator 1 when administrator 2 comes
                                        // back with a zero code.
                                        if (dados.Length > 50)
                                        {
                                            var financeiroPix2 = dados[50].ToString().toDecimal();
                                            if (financeiroPix2.isGreaterThanZero())
                                            {
                                                var adm = BLL.AdministradoraCartaoBLL.get(2, AdministradoraCartaoEnumerators.FiltrarTipoPix.Pix);

                                                var financeiro = new Entity.Movimento_Financeiro()
                                                {
                                                    Tipo = Movimento_Financeiro.TIPO.Pix.toStringDescription(),
                                                    AdministradoraCartao = adm.Codigo.isZero() ? BLL.AdministradoraCartaoBLL.get(1, AdministradoraCartaoEnumerators.FiltrarTipoPix.Pix) : adm,
                                                    Valor = financeiroPix2,
                                                    Vencimento = DateTime.Now.Date,
                                                    Cartao_Qtde = 1
                                                };
                                                _movimento.Financeiro.Add(financeiro);
                                            }
                                        }

                                        // Field 11 is the operation code, and Tipo_Operacao is
                                        // copied from the loaded operation.
                                        _movimento.Operacao = BLL.OperacaoBLL.get(int.Parse(dados[11].ToString()));
                                        _movimento.Tipo_Operacao = _movimento.Operacao.Tipo;

                                        _movimento.Tipo = tipo == 1 ? "S" : "E";

                                        #region vendas feitas em DAV de outro sistema
                                        // Field 24, with '-', '.' and spaces removed, becomes a
                                        // referenced document when anything is left. For example,
                                        // "12.345-6" becomes "123456".
                                        if (dados.Length > 24 && dados[24].ToString().Replace("-", string.Empty).Replace(".", string.Empty).Replace(" ", string.Empty).isNotEmpty())
                                            _movimento.DocumentosReferenciados.Add(MovimentoDocumentoReferenciadoBLL.createDocumentoReferenciado(dados[24].ToString().Replace("-", string.Empty).Replace(".", string.Empty).Replace(" ", string.Empty)));
                                        #endregion

                                        #region frete
                                        // Freight needs more than 48 fields, since fields 25 to 48
                                        // are read without further checks.
                                        if (dados.Length > 48)
                                        {
                                            var frete = new Fornecedor();

                                            // A non-numeric or zero field 25 leaves the carrier
                                            // unset, but the volume, weight and note fields below
                                            // are still read.
                                            var transpID = int.Parse(int.TryParse(dados[25].ToString(), out var trTryId) ? dados[25].ToString() : "0");
                                            if (transpID > 0)
                                            {
                                                _movimento.Transportadora_ID = transpID;
                                                _movimento.Transp_Nome = dados[26].ToString();
                                                _movimento.Transp_Fisica_Juridica = "J";
                                                _movimento.Transp_CNPJ = dados[32].ToString();
                                                // The carrier address is built as "street, number"
                                                // from fields 27 and 28.
                                                _movimento.Transp_Endereco = string.Concat(dados[27].ToString(), ", ", dados[28].ToString());
                                                _movimento.Transp_Cidade = dados[29].ToString();
                                                _movimento.Transp_UF = dados[30].ToString();
                                                _movimento.Transp_IE = dados[31].ToString();
                                            }
                                            _movimento.Transp_Numeracao = dados[33].ToString();
                                            _movimento.Transp_Placa = dados[34].ToString();
                                            _movimento.Transp_Placa_UF = dados[35].ToString();
                                            _movimento.Transp_Marca = dados[36].ToString();
                                            _movimento.Transp_Qtde = dados[37].ToString();
                                            _movimento.Transp_Especie = dados[38].ToString();
                                            // Unparsable weights fall back to 0, and an unparsable
                                            // freight type falls back to 9.
                                            _movimento.Peso_Liquido = decimal.Parse(decimal.TryParse(dados[39].ToString(), out var decPesoLiq) ? dados[39].ToString() : "0");
                                            _movimento.Peso_Bruto = decimal.Parse(decimal.TryParse(dados[40].ToString(), out var decPesoBru) ? dados[40].ToString() : "0");
                                            _movimento.Frete_Tipo = int.Parse(int.TryParse(dados[41].ToString(), out var intFrete) ? dados[41].ToString() : "9");

                                            // Fields 42 to 48 are joined with no separator between
                                            // them.
                                            _movimento.Observacao = dados[42].ToString() + dados[43].ToString() + dados[44].ToString() + dados[45].ToString() + dados[46].ToString()
                                                + dados[47].ToString() + dados[48].ToString();
                                        }
                                        #endregion

                                        // Header totals must agree exactly: products 100.00 minus
                                        // discount 10.00 must equal a final total of 90.00.
                                        if ((_movimento.Total_Produtos - _movimento.Total_Desconto) != _movimento.Total_Final)
                                            throw new Exception("O valor de Desconto declarado na venda não confere com o Valor Final da venda. Verifique com o suporte do Sistema Integrado.");
                                    }
                                    #endregion
                                    // Stops at the first accepted header line with the requested
                                    // sequence.
                                    break;
                                }
                                else
                                    _movimento.Sequencia = 0;
                            }
                        }
                    }
                }
            }
            #endregion

            #region processamento Produto
            // Running totals over the accepted items, compared with the header after the loop.
            var descProd = 0.0M;
            var finalProd = 0.0M;
            var ImpostoAprox = 0.0M;
            if (File.Exists(ConfiguracaoPluginBLL.getCamTxtSaidas_P))
            {
                using (StreamReader reader = new StreamReader(ConfiguracaoPluginBLL.getCamTxtSaidas_P))
                {
                    string text = "";
                    while ((text = reader.ReadLine()) != null)
                    {
                        if (text.Length > 0)
                        {
                            if (!text.Substring(0, 1).Equals("*"))
                            {
                                var dados = text.Split(Convert.ToChar("|"));

                                if (dados.Length < 10)
                                    throw new Exception("Arquivo TXT de produtos da saída com dados faltando. Entre em contato com suporte do Sistema Integrado.");

                                // Field 1 is the item's line number and field 0 its sale sequence.
                                var linha = int.Parse(dados[1].ToString());

                                #region Movimento_Produto
                                // Item lines are matched by sequence and line number (fields 0
                                // and 1); a new item is created only when the sale has no item
                                // with that line.
                                var prod = _movimento.Produtos.FirstOrDefault(i => i.Linha == linha && i.Sequencia == int.Parse(dados[0].ToString())) ?? new Movimento_Produto();
                                prod.Vendedor = _movimento.Vendedor;
                                prod.Filial = _movimento.Filial;

                                prod.Sequencia = int.Parse(dados[0].ToString());

                                // Only items whose field 0 equals the sale's sequence are
                                // imported; all other lines are skipped.
                                if (prod.Sequencia == _movimento.Sequencia)
                                {
                                    #region Produto
                                    // The product is refreshed from fields 2 and 8 to 13 exactly
                                    // as in the refresh branch above, then linked to the item.
                                    var _prod = ProdutoBLL.get(dados[2].ToString());
                                    _prod.Codigo = dados[2].ToString();
                                    _prod.Nome = dados[8].ToString();
                                    _prod.Unidade = UnidadeMedidaBLL.checkPossibilidadesUNs(dados[9].ToString());
                                    _prod.NCM = dados[10].ToString();
                                    if (dados[11].ToString().Equals("00"))
                                        _prod.ClasseImposto = ClasseImpostoBLL.getByCodigo(1);
                                    else if (dados[11].ToString().Equals("60"))
                                        _prod.ClasseImposto = ClasseImpostoBLL.getByCodigo(2);
                                    else if (dados[11].ToString().Equals("40"))
                                        _prod.ClasseImposto = ClasseImpostoBLL.getByCodigo(3);
                                    else if (dados[11].ToString().Equals("41"))
                                        _prod.ClasseImposto = ClasseImpostoBLL.getByCodigo(4);
                                    else if (dados[11].ToString().Equals("90"))
                                        _prod.ClasseImposto = ClasseImpostoBLL.getByCodigo(5);

                                    if (dados.Count() > 12)
                                        _prod.Codigo_Fabricante1 = dados[12].ToString();

                                    if (dados.Count() > 13)
                                    {
                                        var codigoBarras = dados[13].ToString();
                                        if (codigoBarras.Length.Equals(13))
                                            _prod.Codigo_EAN = codigoBarras;
                                        else
                                            _prod.Codigo_Fabricante2 = codigoBarras;
                                    }

                                    ProdutoBLL.save(_prod, false, false);

                                    prod.Produto = _prod;
                                    #endregion

                                    prod.Linha = linha;
                                    
                                    // Fields 3 to 7 hold quantity, unit price, total, discount and
                                    // final value.
                                    prod.Qtde = decimal.Parse(dados[3].ToString());
                                    prod.Valor_Unit = decimal.Parse(dados[4].ToString());
                                    prod.Valor_Total = decimal.Parse(dados[5].ToString());
                                    
                                    prod.Desc_Valor = decimal.Parse(dados[6].ToString());
                                    prod.Valor_Final = decimal.Parse(dados[7].ToString());

                                    prod.Tipo = tipo == 1 ? 'S'.ToString() : 'E'.ToString();

                                    // The declared total must equal quantity times unit price
                                    // rounded to two places. For example, 3 × 1.333 = 3.999 rounds
                                    // to 4.00, so field 5 must be 4.00.
                                    var vt = (prod.Qtde * prod.Valor_Unit).getRound(2);
                                    if (vt != prod.Valor_Total)
                                        throw new Exception("O Valor Total calculado do item " + prod.Linha.ToString() + " (" + vt.ToString("n") + ") não confere com o Valor Total declarado no arquivo (" + prod.Valor_Total.ToString("n") + ").");
                                    // The final value must equal total minus discount: 10.00 −
                                    // 1.50 = 8.50.
                                    var vf = ((prod.Valor_Total - prod.Desc_Valor)).getRound(2);
                                    if (vf != prod.Valor_Final)
                                        throw new Exception("O Valor Final calculado do item " + prod.Linha.ToString() + " (" + vf.ToString("n") + ") não confere com o Valor Final declarado no arquivo (" + prod.Valor_Final.ToString("n") + ").");

                                    // An NCM made only of dots, dashes and spaces counts as
                                    // missing.
                                    var ncm = prod.Produto.NCM.Replace(".", string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty).Trim();
                                    if (string.IsNullOrEmpty(ncm))
                                        throw new Exception("Item " + prod.Linha.ToString() + " não possui NCM cadastrado, verifique o cadastro do produto no Sistema Integrado.");

                                    // Valor_Aprox_Trib is whatever the item already holds; it is
                                    // summed here, not computed.
                                    ImpostoAprox = ImpostoAprox + prod.Valor_Aprox_Trib;
                                    descProd = descProd + prod.Desc_Valor;
                                    finalProd = finalProd + prod.Valor_Final;

                                    var guidMovPrd = prod.Ide;
                                    // Only items without an Ide go through MovimentoBLL.addItem.
                                    // An item already in the sale keeps the values set above on
                                    // its object.
                                    if (guidMovPrd.Equals(Guid.Empty))
                                        MovimentoBLL.addItem(_movimento, prod, 'N'.ToString(), true);
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            #endregion

            // Item discounts and item finals must add up exactly to the header's totals. For
            // example, items with finals 40.00 and 50.00 need a header final of 90.00.
            if (_movimento.Total_Desconto != descProd)
                throw new Exception("Desconto dos Produtos (" + descProd.ToString("n") + ") não confere com o Total de Descontos da Venda (" + _movimento.Total_Desconto.ToString("n") + "), entre em contato com o suporte do Sistema Integrado.");

            if (_movimento.Total_Final != finalProd)
                throw new Exception("Total Final dos Produtos (" + finalProd.ToString("n") + ") não confere com o Total Final da Venda (" + _movimento.Total_Final.ToString("n") + "), entre em contato com o suporte do Sistema Integrado.");

            _movimento.Valor_Aprox_Trib = ImpostoAprox;

            // calcTotais runs after the items are in, and the change check below reads its
            // Recebido totals.
            _movimento.calcTotais();

            #region calcular troco
            // A shortfall between the amount received and the final total becomes an 'O' entry: a
            // final of 100.00 with 90.00 received adds 10.00. Receiving more than the final total
            // throws.
            var totalPagoGeral = _movimento.Recebido_Dinheiro + _movimento.Recebido_Cartao + _movimento.Recebido_Cheques + _movimento.Recebido_Parcelamento + _movimento.Recebido_Outro;
            if (totalPagoGeral != _movimento.Total_Final)
            {
                var trocoGeral = _movimento.Total_Final - totalPagoGeral;
                if (trocoGeral > 0)
                    _movimento.Financeiro.Add(new Entity.Movimento_Financeiro()
                    {
                        Tipo = 'O'.ToString(),
                        Valor = trocoGeral,
                        Vencimento = DateTime.Now.Date
                    });
                else
                    throw new Exception("A soma dos valores recebidos é maior que o Valor Final da venda, não é possivel calcular troco no sistema. Verifique com o suporte do Sistema Integrado.");
            }
            #endregion

            // A zero total is rejected only after the payments have been settled.
            if (_movimento.Total_Final == 0)
                throw new Exception("Total da Venda está zerado. Verifique com o suporte do Sistema Integrado.");

            // Payment lines are numbered 1, 2, 3 in list order, so the 'O' entry added above takes
            // the last number.
            int linhaFinanceiro = 1;
            _movimento.Financeiro.ForEach(i =>
            {
                i.Linha = linhaFinanceiro;
                linhaFinanceiro++;
            });

            // The sale is saved unconfirmed first, then flagged below as effected in stock and
            // finance by user 1 and written through updateEfetivar.
            _movimento.Efetivado = false;
            _movimento.Caixa = CaixaBLL.get(1);

            // A new Ide is issued only when the sale has none.
            var guid = _movimento.Ide;
            if (guid.Equals(Guid.Empty))
                _movimento.Ide = Guid.NewGuid();

            // save returns the stored sale, which replaces the local object before the flags are
            // set on it.
            _movimento = MovimentoBLL.save(_movimento, true, false, true, Movimento.LIBERAR_MOVIMENTO.Liberado, true, false, true, true);

            _movimento.Data_Alteracao = DateTime.Now;
            _movimento.Efetivado = true;
            _movimento.Efetivado_Data = DateTime.Now;
            _movimento.Efetivado_Por = 1;
            _movimento.EfetivadoEstoque = true;
            _movimento.EfetivadoEstoquePor = 1;
            _movimento.EfetivadoEstoqueData = DateTime.Now;
            _movimento.EfetivadoFinanceiro = true;
            _movimento.EfetivadoFinanceiroPor = 1;
            _movimento.EfetivadoFinanceiroData = DateTime.Now;

            MovimentoBLL.updateEfetivar(_movimento);

            // The model is set from _modelo: the integer value of NFe_55 gives NFe_55, that of
            // SATCFe_59 gives SATCFe_59, and anything else gives NFce_65.
            if (_modelo.Equals(Movimento_NFe.MODELO.NFe_55.toInt()))
                _movimento.setTipo_NFe_Emissao = Movimento_NFe.MODELO.NFe_55;
            else if (_modelo.Equals(Movimento_NFe.MODELO.SATCFe_59.toInt()))
                _movimento.setTipo_NFe_Emissao = Movimento_NFe.MODELO.SATCFe_59;
            else
                _movimento.setTipo_NFe_Emissao = Movimento_NFe.MODELO.NFce_65;

            return _movimento;
        }
    }
}
