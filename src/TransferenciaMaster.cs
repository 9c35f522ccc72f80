/*
 * Holds the header of a stock transfer between an origin and a destination filial and drives its
 * posting. save inserts a new header or updates an existing one, and the static finders fetch
 * headers through DAL.Transferencias. efetivar posts a whole transfer inside one
 * CommittableTransaction enlisted on a single connection: every product leaves the origin, then
 * every product enters the destination, then the header is marked effective, and only then is the
 * transaction committed. The parameterless efetivarOrigem and efetivarDestino run one half under a
 * transaction of their own.
 */
using DAL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Transactions;
using System.Windows.Forms;

public class TransferenciaMaster
{
    public Filial Filial_Origem { get; set; }
    public int TransferenciaID { get; set; }
    public string Descricao { get; set; }
    public DateTime Data_Inicio { get; set; }
    public DateTime Data_Transferencia { get; set; }
    public string Hora_Transferencia { get; set; } 
    public Filial Filial_Destino { get; set; }
    public string Situacao { get; set; }
    public string Tipo { get; set; }
    public bool Transferir_Sem_Estoque { get; set; }
    public bool Mostrar_Preco { get; set; }
    public string Tabela_Preco { get; set; }
    public DateTime Data_Confirmacao { get; set; }
    public String Hora_Confirmacao { get; set; }
    public Int16 Usuario_Confirmacao { get; set; }

    public Int16 getFilialOrigem
    {
        get
        {
            return Filial_Origem.Codigo;
        }
    }
    public Int16 getFilialDestino
    {
        get
        {
            return Filial_Destino.Codigo;
        }
    }
    /// <summary>
    /// Builds four movement descriptions for this transfer number and returns whatever
    /// DAL.Estoque.validTransfEfetivada answers for them. The first two match the texts
    /// TransferenciaProduto writes when posting at origin and destination; for TransferenciaID 42
    /// the first is "Transf via Plugin mesmo sistema 42". The other two use the same layout with
    /// another system word.
    /// </summary>
    public Boolean validTransfEfetivada
    {
        get
        {
            string cronus_desc = "Transf via Plugin mesmo sistema " + TransferenciaID.ToString();
            string plugin_desc = "Transf via Plugin no mesmo sistema. Num " + TransferenciaID.ToString();
            string cronus_desc2 = "Transf via Cronus mesmo sistema " + TransferenciaID.ToString();
            string plugin_desc2 = "Transf via Cronus no mesmo sistema. Num " + TransferenciaID.ToString();

            return DAL.Estoque.validTransfEfetivada(cronus_desc, plugin_desc, cronus_desc2, plugin_desc2);
        }
    }
    /// <summary>
    /// Maps the state code to its label, for example T to Em transito; any other value, including a
    /// lowercase letter, gives ERROR, and a null Situacao throws.
    /// </summary>
    public String getSituacao
    {
        get
        {
            if (Situacao.Equals("A"))
                return "Execução";
            else if (Situacao.Equals("G"))
                return "Aguardando coleta";
            else if (Situacao.Equals("T"))
                return "Em transito";
            else if (Situacao.Equals("F"))
                return "Conferência";
            else if (Situacao.Equals("C"))
                return "Concluído";
            else
                return "ERROR";
        }
    }

    /// <summary>
    /// Creates both Filial objects so getFilialOrigem and getFilialDestino can be read before the
    /// branches are assigned, and starts a new transfer in state A.
    /// </summary>
    public TransferenciaMaster()
    {
        Filial_Origem = new Filial();
        Filial_Destino = new Filial();
        Situacao = "A";
        Tipo = "3";
        Transferir_Sem_Estoque = false;
        Mostrar_Preco = false;
        Tabela_Preco = "";
    }
    /// <summary>
    /// A missing Descricao is built from the branch codes, so origin 1 and destination 2 give F-1
    /// para F-2. TransferenciaID 0 marks an unsaved header: the insert returns the new number,
    /// which is stored back, so a second save updates the same row instead of inserting again.
    /// </summary>
    public void save()
    {
        if (Descricao == null)
            Descricao = "F-" + Filial_Origem.Codigo.ToString() + " para F-" + Filial_Destino.Codigo.ToString();

        if (TransferenciaID == 0)
            TransferenciaID = DAL.Transferencias.setTransferenciaMaster(this);
        else
            DAL.Transferencias.upTransferenciaMaster(this);
    }
    /// <summary>
    /// Writes the header on the caller's connection and transaction, so it commits or rolls back
    /// together with the product postings.
    /// </summary>
    public void up(SqlConnection conn, CommittableTransaction TRANS)
    {
        DAL.Transferencias.upTransferenciaMaster(this, conn, TRANS);
    }
    public static void upTransfEfetiva(DateTime data, string hora, Int16 usuario, Int16 filial, Int32 transferencia, SqlConnection conn, CommittableTransaction TRANS)
    {
        DAL.Transferencias.upTransfEfetiva(data, hora, usuario, filial, transferencia, conn, TRANS);
    }
    /// <summary>
    /// DAL.Transferencias.get takes the filial first, the reverse of this method's parameter order.
    /// </summary>
    public static TransferenciaMaster get(int transferencia, short filial)
    {
        return DAL.Transferencias.get(filial, transferencia);
    }
    public static TransferenciaMaster get(int transferencia)
    {
        return DAL.Transferencias.get(transferencia);
    }
    public static List<TransferenciaMaster> findByFilialOrigem(short filial)
    {
        return DAL.Transferencias.findByFilialOrigem(filial);
    }
    /// <summary>
    /// F and C go to dedicated queries that take only the filial; every other code is passed
    /// through as a state filter.
    /// </summary>
    public static List<TransferenciaMaster> findByFilialOrigem(short filial, string situacao)
    {
        if (situacao.Equals("F"))
            return DAL.Transferencias.findByAguardConf(filial);
        else if (situacao.Equals("C"))
            return DAL.Transferencias.findByConcluido(filial);
        else
            return DAL.Transferencias.findByFilialOrigem(filial, situacao);
    }
    public static List<TransferenciaMaster> findByReceber(short filial_destino)
    {
        return DAL.Transferencias.findByReceber(filial_destino);
    }
    
    /// <summary>
    /// Opens the connection, enlists it in a transaction with unlimited timeout and ReadCommitted
    /// isolation, and runs the three steps in order on it; a failure in any step skips the later
    /// ones and the commit. Errors are shown in a message box and not rethrown, so the caller gets
    /// no exception either way.
    /// </summary>
    public void efetivar(ToolStripStatusLabel status, ProgressBar progressBar1)
    {
        string connStr = DAL.Dados.StringDeConexao;
        SqlConnection conn = new SqlConnection(connStr);
        CommittableTransaction TRANS = new CommittableTransaction(new TransactionOptions() { Timeout=TimeSpan.MaxValue, IsolationLevel=IsolationLevel.ReadCommitted});
       

        conn.Open();
        conn.EnlistTransaction(TRANS);
        try
        {
            efetivarOrigem(conn, TRANS, status, progressBar1);
            efetivarDestino(conn, TRANS, status, progressBar1);

            // The effective date is today at midnight and the time is kept as text; the logged
            // user must be numeric, or Int16.Parse throws and the whole transfer rolls back.
            DateTime data_Tranf = DateTime.Today.Date;
            string hora_Tranf = DateTime.Now.ToShortTimeString();
            LoginUsuario logado = LoginUsuario.getInstance;
            Int16 usuario = Int16.Parse(logado.Usuario);

            DAL.Transferencias.upTransfEfetiva(data_Tranf, hora_Tranf,
                usuario, Filial_Origem.Codigo, TransferenciaID, conn , TRANS);
     
            TRANS.Commit();
        }
        catch (TransactionException trns)
        {
            // Rollback with the exception as its reason is skipped when the transaction already
            // reports Aborted.
            if (!(TRANS.TransactionInformation.Status == TransactionStatus.Aborted))
                TRANS.Rollback(trns);
            MessageBox.Show(trns.Message);
        }
        catch (Exception ex)
        {
            TRANS.Rollback();
            MessageBox.Show(ex.Message.ToString());
        }
        finally
        {
            // Runs on success and failure alike, closing the connection and releasing the
            // transaction.
            conn.Close();
            TRANS.Dispose();
        }
    } 
    /// <summary>
    /// Marks the header concluded with today's date, time and user and writes it before touching
    /// any product, then posts each product line out of the origin. Everything uses the caller's
    /// transaction, so a product that fails also undoes the header once the caller rolls back.
    /// </summary>
    public void efetivarOrigem(SqlConnection con, CommittableTransaction TRANS, ToolStripStatusLabel status, ProgressBar progressBar1)
    {
        try
        {
            List<TransferenciaProduto> produtos = TransferenciaProduto.list(Filial_Origem.Codigo, TransferenciaID);

            Situacao = "C";
            Data_Transferencia = DateTime.Today.Date;
            Hora_Transferencia = DateTime.Now.ToShortTimeString();
            LoginUsuario logado = LoginUsuario.getInstance;
            Usuario_Confirmacao = Int16.Parse(logado.Usuario);

            this.up(con, TRANS);

            // The bar's maximum is the line count, so each PerformStep is one product; with no
            // lines the maximum is 0 and the loop does not run.
            progressBar1.Maximum = produtos.Count;
            progressBar1.Minimum = 0;
            progressBar1.Step = 1;
            progressBar1.Visible = true;
            Int32 count = 1;
            foreach (TransferenciaProduto op in produtos)
            {
                status.Text = "Retirando prod na origem: " + count.ToString() + " de " + produtos.Count.ToString();
                op.efetivarOrigem(con, TRANS, status);

                progressBar1.PerformStep();
                count++;
                // Lets the form repaint the label and bar between products while the posting runs
                // on the UI thread.
                Application.DoEvents();
            }
        }
        catch
        {
            throw;
        }
    }
    /// <summary>
    /// Standalone origin posting with its own transaction; a throwaway label and bar stand in for
    /// the UI, and errors are shown in a message box, as in efetivar.
    /// </summary>
    public void efetivarOrigem()
    {
        string connStr = DAL.Dados.StringDeConexao;
        SqlConnection conn = new SqlConnection(connStr);
        // Default transaction options are used here, unlike the unlimited timeout chosen in
        // efetivar.
        CommittableTransaction TRANS = new CommittableTransaction();
        
        conn.Open();
        conn.EnlistTransaction(TRANS);
        try
        {
            efetivarOrigem(conn, TRANS, new ToolStripStatusLabel(), new ProgressBar());
            TRANS.Commit();
        }
        catch (TransactionException trns)
        {
            if (!(TRANS.TransactionInformation.Status == TransactionStatus.Aborted))
                TRANS.Rollback(trns);
            MessageBox.Show(trns.Message);
        }
        catch (Exception ex)
        {
            TRANS.Rollback();
            MessageBox.Show(ex.Message.ToString());
        }
        finally
        {
            conn.Close();
            TRANS.Dispose();
        }
    } 
    
    /// <summary>
    /// Stamps confirmation date, time and user, records receipt of the header, then posts each line
    /// into Filial_Destino. The lines are read with the origin code, the same list efetivarOrigem
    /// walks.
    /// </summary>
    public void efetivarDestino(SqlConnection con, CommittableTransaction TRANS, ToolStripStatusLabel status, ProgressBar progressBar1)
    {
        LoginUsuario logado = LoginUsuario.getInstance;
        
        List<TransferenciaProduto> produtos = TransferenciaProduto.list(Filial_Origem.Codigo, TransferenciaID);
       
        Data_Confirmacao = DateTime.Today.Date;
        Hora_Confirmacao = DateTime.Now.ToShortTimeString();
        Usuario_Confirmacao = Int16.Parse(logado.Usuario);

        progressBar1.Maximum = produtos.Count;
        progressBar1.Minimum = 0;
        progressBar1.Step = 1;
        progressBar1.Visible = true;
        // Value is reset because in efetivar the same bar was just filled by the origin pass.
        progressBar1.Value = 0;
        Application.DoEvents();
        
        int count = 1;
        try
        {
            DAL.Transferencias.upRecebido(this,con,TRANS);

            foreach (TransferenciaProduto op in produtos)
            {
                status.Text = "Colocando prod no destino: " + count.ToString() + " de " + produtos.Count.ToString();
                op.efetivarDestino(this.Filial_Destino.Codigo, con, TRANS, status);

                progressBar1.PerformStep();
                count++;
                Application.DoEvents();
            }
        }
        catch
        {
            throw;
        }
    }
    /// <summary>
    /// Posts only the destination half under its own transaction, with a throwaway label and bar
    /// and the same error handling as efetivar.
    /// </summary>
    public void efetivarDestino()
    {
        string connStr = DAL.Dados.StringDeConexao;
        SqlConnection conn = new SqlConnection(connStr);
        CommittableTransaction TRANS = new CommittableTransaction();

        conn.Open();
        conn.EnlistTransaction(TRANS);
        try
        {
            efetivarDestino(conn, TRANS, new ToolStripStatusLabel(), new ProgressBar());
            TRANS.Commit();
        }
        catch (TransactionException trns)
        {
            if (!(TRANS.TransactionInformation.Status == TransactionStatus.Aborted))
                TRANS.Rollback(trns);
            MessageBox.Show(trns.Message);
        }
        catch (Exception ex)
        {
            TRANS.Rollback();
            MessageBox.Show(ex.Message.ToString());
        }
        finally
        {
            conn.Close();
            TRANS.Dispose();
        }
    }
}
