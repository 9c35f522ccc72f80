using System;
using System.Collections.Generic;
using System.Linq;

namespace Entity
{
    /// <summary>
    /// Movimento (venda ou entrada) do ETrade: cabeçalho, itens, financeiro e notas fiscais.
    /// </summary>
    public class Movimento
    {
        public enum LIBERAR_MOVIMENTO
        {
            Liberado,
        }

        public Movimento()
        {
            Filial = new global::Filial();
            Cli_For = new Cli_For();
            Operacao = new Operacao();
            Caixa = new Caixa();
            NFe = new Movimento_NFe { Modelo = (int)Movimento_NFe.MODELO.NFe_55 };
            NFCe = new Movimento_NFe { Modelo = (int)Movimento_NFe.MODELO.NFce_65 };
            Produtos = new List<Movimento_Produto>();
            Financeiro = new List<Movimento_Financeiro>();
            DocumentosReferenciados = new List<Movimento_DocumentoReferenciado>();
            setTipo_NFe_Emissao = Movimento_NFe.MODELO.NFce_65;
            Tipo = "S";
            Tipo_Operacao = string.Empty;
            Observacao = string.Empty;
            Transp_Nome = string.Empty;
            Transp_Fisica_Juridica = string.Empty;
            Transp_CNPJ = string.Empty;
            Transp_Endereco = string.Empty;
            Transp_Cidade = string.Empty;
            Transp_UF = string.Empty;
            Transp_IE = string.Empty;
            Transp_RNTC = string.Empty;
            Transp_Numero = string.Empty;
            Transp_Numeracao = string.Empty;
            Transp_Placa = string.Empty;
            Transp_Placa_UF = string.Empty;
            Transp_Marca = string.Empty;
            Transp_Qtde = string.Empty;
            Transp_Especie = string.Empty;
        }

        public Guid Ide { get; set; }
        public global::Filial Filial { get; set; }
        public int Sequencia { get; set; }
        public string Tipo { get; set; }
        public DateTime Data { get; set; }
        public Cli_For Cli_For { get; set; }
        public int Vendedor { get; set; }
        public Operacao Operacao { get; set; }
        public string Tipo_Operacao { get; set; }
        public Caixa Caixa { get; set; }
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
        public decimal Valor_Frete { get; set; }
        public decimal Base_IPI { get; set; }
        public decimal Recebido_Dinheiro { get; set; }
        public decimal Recebido_Cartao { get; set; }
        public decimal Recebido_Cheques { get; set; }
        public decimal Recebido_Parcelamento { get; set; }
        public decimal Recebido_Outro { get; set; }
        public decimal Recebido_Troco { get; set; }
        public int Frete_Tipo { get; set; }
        public string Observacao { get; set; }
        public int Transportadora_ID { get; set; }
        public string Transp_Nome { get; set; }
        public string Transp_Fisica_Juridica { get; set; }
        public string Transp_CNPJ { get; set; }
        public string Transp_Endereco { get; set; }
        public string Transp_Cidade { get; set; }
        public string Transp_UF { get; set; }
        public string Transp_IE { get; set; }
        public string Transp_RNTC { get; set; }
        public string Transp_Numero { get; set; }
        public string Transp_Numeracao { get; set; }
        public string Transp_Placa { get; set; }
        public string Transp_Placa_UF { get; set; }
        public string Transp_Marca { get; set; }
        public string Transp_Qtde { get; set; }
        public string Transp_Especie { get; set; }
        public decimal Peso_Liquido { get; set; }
        public decimal Peso_Bruto { get; set; }
        public int CCF { get; set; }
        public bool Efetivado { get; set; }
        public DateTime Efetivado_Data { get; set; }
        public int Efetivado_Por { get; set; }
        public bool EfetivadoEstoque { get; set; }
        public DateTime EfetivadoEstoqueData { get; set; }
        public int EfetivadoEstoquePor { get; set; }
        public bool EfetivadoFinanceiro { get; set; }
        public DateTime EfetivadoFinanceiroData { get; set; }
        public int EfetivadoFinanceiroPor { get; set; }
        public DateTime Data_Alteracao { get; set; }
        public List<Movimento_Produto> Produtos { get; set; }
        public List<Movimento_Financeiro> Financeiro { get; set; }
        public List<Movimento_DocumentoReferenciado> DocumentosReferenciados { get; set; }

        /// <summary>NF-e (modelo 55) do movimento.</summary>
        public Movimento_NFe NFe { get; set; }
        /// <summary>NFC-e (modelo 65) do movimento.</summary>
        public Movimento_NFe NFCe { get; set; }
        /// <summary>Modelo em que o movimento é emitido.</summary>
        public Movimento_NFe.MODELO setTipo_NFe_Emissao { get; set; }

        /// <summary>A nota do modelo em que o movimento é emitido.</summary>
        public Movimento_NFe Dados_NFe
        {
            get { return setTipo_NFe_Emissao == Movimento_NFe.MODELO.NFe_55 ? NFe : NFCe; }
        }

        public string NFe_Identificador { get { return NFe.Chave_Acesso ?? ""; } }
        public string NFCe_Identificador { get { return NFCe.Chave_Acesso ?? ""; } }
        public int NFCe__Numero_Nota { get { return NFCe.Numero_Nota; } }

        /// <summary>
        /// Totaliza os itens e os recebimentos por forma de pagamento: D dinheiro, Q cheque, P a prazo,
        /// C/T/X cartão e Pix, O outros; o que passa do total final é troco.
        /// </summary>
        public void calcTotais()
        {
            if (Produtos.Count > 0)
            {
                Total_Produtos = Produtos.Sum(p => p.Valor_Total);
                Total_Desconto = Produtos.Sum(p => p.Desc_Valor);
                Total_Final = Produtos.Sum(p => p.Valor_Final);
            }
            Recebido_Dinheiro = Financeiro.Where(f => f.Tipo == "D").Sum(f => f.Valor);
            Recebido_Cheques = Financeiro.Where(f => f.Tipo == "Q").Sum(f => f.Valor);
            Recebido_Parcelamento = Financeiro.Where(f => f.Tipo == "P").Sum(f => f.Valor);
            Recebido_Cartao = Financeiro.Where(f => f.Tipo == "C" || f.Tipo == "T" || f.Tipo == Movimento_Financeiro.Pix).Sum(f => f.Valor);
            Recebido_Outro = Financeiro.Where(f => f.Tipo == "O").Sum(f => f.Valor);
            var pago = Financeiro.Sum(f => f.Valor);
            Recebido_Troco = pago > Total_Final ? pago - Total_Final : 0;
        }
    }
}
