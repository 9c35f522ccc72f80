/*
 * Keeps the serial numbers picked for a transfer line in a list the caller owns. setSerial checks
 * a serial against the serial register and the transfer's saved serials before adding a new entry,
 * and on rejection leaves a message in Status for the caller to show. delSerial removes entries,
 * and listSeriais reads the saved ones. The list passed in is changed in place and returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using DAL;

public class TransferenciaProdSeriais
{
    public short Filial { get; set; }
    public int Linha { get; set; }
    public int Sequencia { get; set; }
    public string Serie { get; set; }
    public bool Conferido { get; set; }
    public string Status { get; set; }

    public TransferenciaProdSeriais() { }

    /// <summary>
    /// Checks run in order: the serial must exist, be available and sit at this filial, then be
    /// absent from the list, then be absent from the serials saved for this transfer and product.
    /// Only when all pass is a new entry added; Status is written only when one fails. Sequencia is
    /// parsed from the text and passed where a transfer number is expected.
    /// </summary>
    public List<TransferenciaProdSeriais> setSerial(string strfilial, string strsequencia, string serial, string produto, List<TransferenciaProdSeriais> lista)
    {
        this.Filial = short.Parse(strfilial);
        this.Sequencia = int.Parse(strsequencia);
        this.Serie = serial;
        if (validSerial(this.Filial, produto, this.Serie))
        {
            if (lista.Find(FindPredicate(serial)) == null)
            {
                // Pesquisar na tabela transferências seriais onde o codigo do produto seja o mesmo 
                // e o número seja o mesmo
                // Caso não exista adiciona se existir vai pra else
                if (validSerialTransf(Filial, this.Sequencia, produto, this.Serie))
                {
                    TransferenciaProdSeriais tps = new TransferenciaProdSeriais();
                    tps.Filial = this.Filial;
                    tps.Sequencia = this.Sequencia;
                    tps.Serie = this.Serie;
                    lista.Add(tps);
                }
                else
                {
                    this.Status = "Esse número [" + this.Serie + "] já foi adicinoado em outro produto, verifique.";
                }
            }
            else
            {
                this.Status = "Esse número [" + this.Serie + "] já foi adicinado, verifique.";
            }
        }
        return lista;
    }
    public List<TransferenciaProdSeriais> delSerial(string strfilial, string strsequencia, string serial, List<TransferenciaProdSeriais> lista)
    {
        this.Filial = short.Parse(strfilial);
        this.Sequencia = int.Parse(strsequencia);
        this.Serie = serial;
        lista.RemoveAll(FindPredicate(serial));

        return lista;
    }
    /// <summary>
    /// Judges by the first record returned for the product and serial; the filial codes are
    /// compared as text, so 3 matches 3.
    /// </summary>
    private Boolean validSerial(short filial, string produto, string serial)
    {
        Boolean ret = false;
        ProdutosSeries series = new ProdutosSeries();
        List<ProdutoSerie> lista = series.getUltimaSerie(produto, serial);

        if (lista.Count > 0)
        {
            if (lista[0].Disponivel)
            {
                if (lista[0].Filial.Codigo.ToString() == filial.ToString())
                {
                    ret = true;
                }
                else
                {
                    this.Status = "Esse número de Serie [" + this.Serie + "] ";
                    this.Status = this.Status + "não está ativo nesta filial";
                }
            }
            else
            {
                this.Status = "Esse número serie [" + this.Serie + "] está indispónivel ";
                this.Status = this.Status + "para movimentação consulte seu extrato de movimentação no shop8";
            }
        }
        else
        {
            this.Status = "Esse número [" + this.Serie + "] não existe, verifique.";
        }

        return ret;
    }
    /// <summary>
    /// True when the serial is not yet among the serials saved for this transfer and product.
    /// </summary>
    private Boolean validSerialTransf(Int16 filial, Int32 transferencia, string produto, string serial)
    {
        Boolean ret = false;
        List<TransferenciaProdSeriais> lista = Transferencias.listProdutosTransfSeriais(filial, transferencia, produto);

        if (lista.Find(FindPredicate(serial)) == null)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }

        return ret;
    }
    /// <summary>
    /// Matches by exact, case-sensitive text; RemoveAll with it drops every copy of the serial.
    /// </summary>
    public static Predicate<TransferenciaProdSeriais> FindPredicate(string serial)
    {
        return delegate (TransferenciaProdSeriais tps) { return tps.Serie == serial; };
    }

    /// <summary>
    /// Parses the text arguments, throwing on non-numeric input, and reads the saved serials of one
    /// transfer line.
    /// </summary>
    public List<TransferenciaProdSeriais> listSeriais(string tfilial, string ttransferencia, string tproduto, string tlinha)
    {

        Int16 filial = Int16.Parse(tfilial);
        Int32 transferencia = Int32.Parse(ttransferencia);
        Int32 linha = Int32.Parse(tlinha);

        return Transferencias.listProdutosTransfSeriais(filial, transferencia, tproduto, linha);
    }
}
