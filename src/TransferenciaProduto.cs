/*
 * Represents one product line of a transfer and posts its stock movement at each branch.
 * efetivarOrigem lowers the origin stock by Qtde and efetivarDestino raises the destination stock
 * by Qtde, both on the connection and transaction the header passes in. Serialized products, Tipo
 * S, write one movement and one series history row per serial, while other products write a single
 * movement for the whole quantity.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public class TransferenciaProduto
{
    public Int16 Filial { get; set; }
    public int Transferencia { get; set; }
    public int Ordem { get; set; }
    public Produto Produto { get; set; }
    public string Edicao { get; set; }
    public string Serie { get; set; }
    public string Lote { get; set; }
    public DateTime Validade { get; set; }
    public decimal Qtde { get; set; }
    public int Linha { get; set; }

    public String getCodigo
    {
        get
        {
            return this.Produto.Codigo;
        }
    }
    public String getNome
    {
        get
        {
            return this.Produto.Nome;
        }
    }
    
    /// <summary>
    /// Validade starts at 1 January 1900, which parses the same with day-first or month-first
    /// culture, and text fields start empty so none is null.
    /// </summary>
    public TransferenciaProduto(Int16 filial, int transferencia)
    {
        this.Filial = filial;
        this.Transferencia = transferencia;
        this.Validade = DateTime.Parse("1/1/1900");
        this.Edicao = "";
        this.Serie = "";
        this.Lote = "";
    }
    /// <summary>
    /// Ordem takes the value the insert returns.
    /// </summary>
    public void save()
    {
        this.Ordem = DAL.TransferenciasProdutos.setTransferenciasProdutos(this);
    }
    public static List<TransferenciaProduto> list(Int16 filial, int transferencia)
    {
        return DAL.TransferenciasProdutos.listByTransferencia(filial, transferencia);
    }
    public static void del(int ordem)
    {
        DAL.TransferenciasProdutos.delItem(ordem);
    }

    /// <summary>
    /// Reads the current origin stock, writes stock minus Qtde to the stock row, updating it when
    /// it exists and creating it otherwise, and then records movements. For stock 10 and Qtde 3 the
    /// row gets 7; the result can go below zero, as 2 minus 3 gives -1.
    /// </summary>
    public void efetivarOrigem(System.Data.SqlClient.SqlConnection conn, System.Transactions.CommittableTransaction TRANS, ToolStripStatusLabel status)
    {
        try
        {
            DAL.Estoque estoque = new DAL.Estoque();
            decimal EstoqueAtual = estoque.getEstoqueAtual(this.Filial, Produto.Codigo, conn);

            decimal QtdAtual = (EstoqueAtual - Qtde);
            // Value of the line: Qtde times Preco1, for example 3 times 5.00 gives 15.00.
            decimal PrecodaTM = (this.Qtde * this.Produto.Preco1);

            if (DAL.Estoque.valEstoque_Atual(this.Filial, Produto.Codigo, conn) == true)
            {
                estoque.upEstoque(this.Filial, Produto.Codigo, QtdAtual, System.DateTime.Today.Date, conn, TRANS);
            }
            else
            {
                estoque.setEstoque(this.Filial, Produto.Codigo, Produto.Classe.Codigo, Produto.Subclasse.Codigo, QtdAtual, System.DateTime.Today.Date, true, Produto.Grupo.Codigo, Produto.Familia.Codigo, conn, TRANS);
            }
            //gravando movimentação

            string cronus_desc = "Transf via Plugin mesmo sistema " + this.Transferencia.ToString();

            // Serial movements each take one unit: with stock 10 the first records 10 before and 9
            // after, the next 9 and 8, and so on. Each serial is written unavailable at the origin
            // with the transfer's description, and each movement carries Preco1 as its unit value.
            if (Produto.Tipo.Equals("S"))
            {
                List<TransferenciaProdSeriais> seriais = this.getProdutosSeriais(this.Filial.ToString(), this.Transferencia.ToString(), this.Linha.ToString(), conn);
                QtdAtual = EstoqueAtual;
                QtdAtual -= 1;
                Int32 count = 1;
                foreach (TransferenciaProdSeriais op in seriais)
                {
                    status.Text = "Retirando serie na origem: " + count.ToString() + " de " + seriais.Count.ToString();
                    count++;
                    Application.DoEvents();
                    LoginUsuario logado = LoginUsuario.getInstance;

                    setTabSeries(this.Filial, Produto.Codigo, op.Serie, op.Sequencia, false, DateTime.Now.Date, cronus_desc, conn, TRANS);
                    estoque.setMovProduto(this.Filial, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), Produto.Codigo, Produto.Classe.Codigo, Produto.Subclasse.Codigo, EstoqueAtual, "TRS", cronus_desc, true, 0, 0, 1, Produto.Preco1, QtdAtual, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), 0, Produto.Grupo.Codigo, Produto.Familia.Codigo, op.Serie, Int16.Parse(logado.Usuario), conn, TRANS);

                    QtdAtual -= 1;
                    EstoqueAtual -= 1;
                }
            }
            else
            {
                LoginUsuario logado = LoginUsuario.getInstance;
                // One movement for the whole line, with Qtde and PrecodaTM in the third and fourth
                // quantity and value slots, which the destination leaves at zero.
                estoque.setMovProduto(this.Filial, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), Produto.Codigo, Produto.Classe.Codigo, Produto.Subclasse.Codigo, EstoqueAtual, "TRS", cronus_desc, true, 0, 0, Qtde, PrecodaTM, QtdAtual, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), 0, Produto.Grupo.Codigo, Produto.Familia.Codigo, "", Int16.Parse(logado.Usuario), conn, TRANS);
            }
        }
        catch
        {
            throw;
        }
    }
    /// <summary>
    /// Appends a history row for the serial at the next order number, so a last order of 4 gives 5.
    /// </summary>
    private void setTabSeries(Int16 filial, string codigo, string serie, Int32 transferencia, Boolean disponivel, DateTime data, string descricao, System.Data.SqlClient.SqlConnection con, System.Transactions.CommittableTransaction MASTER_TRANSACTION)
    {
        DAL.ProdutosSeries series = new DAL.ProdutosSeries();
        int ordem = series.getUltimaOrdem(codigo, serie, con) + 1;

        series.setSerieMov(filial, codigo, serie, ordem, descricao, disponivel, data, con, MASTER_TRANSACTION);
    }
    /// <summary>
    /// Picks the saved serials of this line by filial, transfer and Linha, reading them on the
    /// given connection.
    /// </summary>
    public List<TransferenciaProdSeriais> getProdutosSeriais(string tfilial, string ttransferencia, string tlinha, System.Data.SqlClient.SqlConnection con)
    {
        Int16 filial = Int16.Parse(tfilial);
        Int32 transferencia = Int32.Parse(ttransferencia);
        Int32 linha = Int32.Parse(tlinha);

        return DAL.Transferencias.listProdutosTransfSeriais(filial, transferencia, linha, con);
    }
    /// <summary>
    /// Mirror of efetivarOrigem for the destination: stock 5 plus Qtde 3 writes 8 to the
    /// destination row, creating it when missing. Movements use type TRE and the destination
    /// description.
    /// </summary>
    public void efetivarDestino(Int16 filial_destino, System.Data.SqlClient.SqlConnection conn, System.Transactions.CommittableTransaction TRANS, ToolStripStatusLabel status)
    {
        try
        {
            DAL.Estoque estoque = new DAL.Estoque();

            decimal EstoqueAtualDestino = estoque.getEstoqueAtual(filial_destino, Produto.Codigo, conn);

            decimal QtdAtualDestino;
            
            QtdAtualDestino = (EstoqueAtualDestino + Qtde);
            decimal PrecodaTM = (this.Qtde * this.Produto.Preco1);

            if (DAL.Estoque.valEstoque_Atual(filial_destino, Produto.Codigo, conn) == true)
            {
                estoque.upEstoque(filial_destino, Produto.Codigo, QtdAtualDestino, System.DateTime.Today.Date, conn, TRANS);
            }
            else
            {
                estoque.setEstoque(filial_destino, Produto.Codigo, Produto.Classe.Codigo, Produto.Subclasse.Codigo, QtdAtualDestino, System.DateTime.Today.Date, true, Produto.Grupo.Codigo, Produto.Familia.Codigo, conn, TRANS);
            }

            string cronus_desc = "Transf via Plugin no mesmo sistema. Num " + this.Transferencia.ToString();
            if (Produto.Tipo.Equals("S"))
            {
                // Serials are read under this.Filial, the branch the line was stored with, while
                // stock and series history go to filial_destino. Each serial is marked available
                // at the destination and its movement adds one unit, so stock 5 records 5 before
                // and 6 after, then 6 and 7.
                List<TransferenciaProdSeriais> seriais = this.getProdutosSeriais(this.Filial.ToString(), this.Transferencia.ToString(), this.Linha.ToString(), conn);
                QtdAtualDestino = EstoqueAtualDestino;
                QtdAtualDestino += 1;
                Int32 count = 1;
                foreach (TransferenciaProdSeriais op in seriais)
                {

                    status.Text = "Colocando serie no destino: " + count.ToString() + " de " + seriais.Count.ToString();
                    count++;
                    Application.DoEvents();
                    LoginUsuario logado = LoginUsuario.getInstance;

                    setTabSeries(filial_destino, Produto.Codigo, op.Serie, op.Sequencia, true, DateTime.Now.Date, cronus_desc, conn, TRANS);

                    estoque.setMovProduto(filial_destino, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), Produto.Codigo, Produto.Classe.Codigo, Produto.Subclasse.Codigo, EstoqueAtualDestino, "TRE", cronus_desc, true, 1, Produto.Preco1, 0, 0, QtdAtualDestino, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), 0, Produto.Grupo.Codigo, Produto.Familia.Codigo, op.Serie, Int16.Parse(logado.Usuario), conn, TRANS);

                    EstoqueAtualDestino += 1;
                    QtdAtualDestino += 1;
                }
            }
            else
            {
                LoginUsuario logado = LoginUsuario.getInstance;
                // Whole-line entry with Qtde and PrecodaTM in the first two slots.
                estoque.setMovProduto(filial_destino, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), Produto.Codigo, Produto.Classe.Codigo, Produto.Subclasse.Codigo, EstoqueAtualDestino, "TRE", cronus_desc, true, Qtde, PrecodaTM, 0, 0, QtdAtualDestino, System.DateTime.Today.Date, System.DateTime.Now.ToShortTimeString(), 0, Produto.Grupo.Codigo, Produto.Familia.Codigo, "", Int16.Parse(logado.Usuario), conn, TRANS);
            }
        }
        catch
        {
            throw;
        }
    }
}
