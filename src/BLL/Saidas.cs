using System.Collections.Generic;

namespace BLL
{
    public class Saidas
    {
        #region Variaveis Globais
        public short Filial { get; set; }
        public System.DateTime Data { get; set; }
        public long Sequencia { get; set; }
        public short Cod_Operacao { get; set; }
        public string Tipo_Operacao { get; set; }
        public short Caixa { get; set; }
        public short Operador { get; set; }
        public long Cliente { get; set; }
        public long Comissionado { get; set; }
        public string Tabela { get; set; }
        public short Vendedor1 { get; set; }
        public short Vendedor2 { get; set; }
        public decimal Produtos { get; set; }
        public decimal Desconto_Produtos { get; set; }
        public decimal Frete { get; set; }
        public decimal Total { get; set; }
        public decimal Recebe_Dinheiro { get; set; }
        public decimal Recebe_Cheques { get; set; }
        public decimal Recebe_Cheques_Pre { get; set; }
        public decimal Recebe_Parcelamento { get; set; }
        public decimal Recebe_Banco_Valor { get; set; }
        public short Conta_Boleto { get; set; }
        public decimal Total_Vista { get; set; }
        public decimal Total_Prazo { get; set; }
        public decimal Custo_Produtos { get; set; }
        public decimal Desconto_Perc { get; set; }
        public string Frete_Tipo { get; set; }
        public decimal Peso_Liquido { get; set; }
        public decimal Peso_Bruto { get; set; }
        public decimal Perc_Desconto { get; set; }
        public decimal Tot_Pecas { get; set; }
        public System.DateTime Hora_Gravado { get; set; }
        public int Nota_Impressa { get; set; }
        public string Referencia_Interna { get; set; }
        public List<Saidas_Produtos> Lista_Produtos { get; set; }
        public List<Saidas_Recebimento> Lista_Recebimento { get; set; }
        #endregion

        #region Variaveis Extendidas p/ NFe
        public string UFEmitente { get; set; }
        #endregion

        #region Variáveis Extendidas da NF-e
        public Operacoes_Saida Operacao { get; set; }
        public short FormaPagamento { get; set; }
        public short Modelo { get; set; }
        public short Serie { get; set; }
        public int NumNFe { get; set; }
        public System.DateTime DataSaida { get; set; }
        public short TipoDocumento { get; set; }
        public string CodigoMunicipioEmitente { get; set; }
        public short FormatoImpressao { get; set; }
        public short FormaDeEmissao { get; set; }
        public short TipoAmbiente { get; set; }
        public short FinalidadeEmissao { get; set; }
        public short ProcessoEmissao { get; set; }
        public short ProcessoVersao { get; set; }
        public int plugin_BolImportada { get; set; }
        #endregion

        #region Variáveis Extendidas p/Relatório
        public string ClienteNome { get; set; }
        public decimal Despesa_Acessoria { get; set; }
        #endregion

        public Saidas()
        {
            #region Inicializa as Variaveis Globais
            Filial = 1;
            Data = System.DateTime.Now.Date;
            Cod_Operacao = 500;
            Tipo_Operacao = "VND";
            Caixa = 1;
            Operador = 2;
            Tabela = "PRECO";
            Vendedor1 = 2;
            Hora_Gravado = System.DateTime.Parse(System.DateTime.Now.ToLongDateString());
            #endregion

            #region Inicializa as Variaveis NF-e
            UFEmitente = "RJ";
            FormaPagamento = 2;
            Modelo = 55;
            Serie = 1;
            DataSaida = System.DateTime.Now.Date;
            TipoDocumento = 1;
            CodigoMunicipioEmitente = "3306305";
            FormatoImpressao = 1;
            FormaDeEmissao = 1;
            TipoAmbiente = 1;
            FinalidadeEmissao = 1;
            ProcessoEmissao = 0;
            ProcessoVersao = 1;
            #endregion

            Lista_Produtos = new List<Saidas_Produtos>();
            Lista_Recebimento = new List<Saidas_Recebimento>();

            #region Inicialização de variaveis extra pro Relatorio
            Despesa_Acessoria = decimal.Zero;
            #endregion
        }

        public static Saidas getSaidaNFe(short filial, int sequencia)
        {
            Saidas saidas = DAL.Saidas.getSaidaNFe(filial, sequencia);
            saidas.Operacao = Operacoes_Saida.getOperacao_Saida(saidas.Cod_Operacao);
            saidas.NumNFe = ParametroFilial.getNumNota(filial);
            return saidas;
        }

        //busca o comissionado vinculado a saida
        public static long getComissionadoSaida(short filial, int sequencia)
        {
            return DAL.Saidas.getComissionadoSaida(filial, sequencia);
        }

        //busca o cliente vinculado a saida
        public static long getClienteSaida(short filial, int sequencia)
        {
            return DAL.Saidas.getClienteSaida(filial, sequencia);
        }

        //valida se tem um comissionado atrelado ao cliente
        public static bool valComissionadoByCliente(long cliente)
        {
            return DAL.Saidas.valComissionadoByCliente(cliente);
        }

        public static List<Saidas> listSaidas(System.DateTime datain, System.DateTime datafn, short filial)
        {
            return DAL.Saidas.listSaidas(datain, datafn, filial);
        }

        public static List<Saidas> listSaidasPendBol(System.DateTime datain, System.DateTime datafn, bool todas, string sequencia)
        {
            if (string.IsNullOrEmpty(sequencia))
            {
                string filtroBoleto = "";
                if (!todas)
                    filtroBoleto = " AND (plugin_BolImportada IS NULL)";

                return DAL.Saidas.listSaidasPendBol(datain, datafn, filtroBoleto);
            }
            else
            {
                return DAL.Saidas.listSaidasPendBol(long.Parse(sequencia));
            }
        }

        public static List<Saidas> listSaidasDravezo(System.DateTime datain, System.DateTime datafn, string sequencia, short filial)
        {
            if (string.IsNullOrEmpty(sequencia))
            {
                return DAL.Saidas.listSaidasDravezo(filial, datain, datafn);
            }
            else
            {
                return DAL.Saidas.listSaidasDravezo(filial, long.Parse(sequencia));
            }
        }

        public static Saidas getDravezo(short filial, int sequencia)
        {
            Saidas saidas = DAL.Saidas.getDravezo(filial, sequencia);
            saidas.Lista_Produtos = DAL.Saidas_Produtos.listProdBrisavex(filial, sequencia);
            saidas.Lista_Recebimento = DAL.Saidas_Recebimento.listSaidas_RecebimentoDravezo(filial, sequencia);
            return saidas;
        }

        public static void setDravezo(Saidas obj)
        {
            DAL.Saidas.setSaidaDravezo(obj);
            foreach (Saidas_Produtos prod in obj.Lista_Produtos)
                DAL.Saidas_Produtos.setProdBrisavex(prod);
            foreach (Saidas_Recebimento receb in obj.Lista_Recebimento)
                DAL.Saidas_Recebimento.setSaidas_RecebimentoDravezo(receb);
        }

        public static void upSaidaBolImportada(short filial, long sequencia)
        {
            int incrementa = DAL.Saidas.getBolImportada(filial, sequencia) + 1;
            DAL.Saidas.upSaidaBolImportada(filial, sequencia, incrementa);
        }
    }
}
