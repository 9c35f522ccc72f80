/*
 * Keeps a table of SEFAZ web service addresses keyed by Estado, Tipo and Servico, and looks them
 * up for callers. save writes one record per call in its own transaction, choosing
 * NFe_WebServicesDAL.set or up by what NFe_WebServicesDAL.val returns. upVersao301 seeds sixteen
 * RJ records, then calls updateSP for sixteen SP records, reusing one mutable object between
 * saves. The get methods turn an environment code and a document model into a Tipo and a Servico
 * key and return the Endereco of the matching record, so their key strings must match the seeded
 * Servico values exactly.
 */
using System;
using DAL;
using System.Data.SqlClient;
namespace BLL
{
    public class NFe_WebServices
    {
        /// <summary>
        /// Serviço da SEFAZ para o envio de lote, por modelo.
        /// </summary>
        public enum Servico_ID
        {
            NFeAutorizacao,
            NfeAutorizacao_NFCe,
        }

        /// <summary>
        /// Estado, Tipo and Servico together form the key passed to NFe_WebServicesDAL.get; the
        /// getters and seeding methods only ever use "P" or "H" for Tipo.
        /// </summary>
        public String Estado { get; set; }
        public String Tipo { get; set; }
        public String Endereco { get; set; }
        public String Servico { get; set; }
        public decimal Versao { get; set; }

        /// <summary>
        /// Only Estado gets a default, so a new object has null Tipo, Endereco and Servico and
        /// Versao 0 until the caller assigns them.
        /// </summary>
        public NFe_WebServices()
        {
            Estado = "RJ"; 
        }

        public static void save(NFe_WebServices o)
        {
            // Each call opens its own connection and transaction, so every save commits on its
            // own; when a later save in a batch fails, the earlier ones stay committed.
            SqlConnection con = new SqlConnection(Dados.StringDeConexao);
            con.Open();
            SqlTransaction trans = con.BeginTransaction();

            try
            {
                // When val returns true the record goes through set, otherwise through up; both
                // use the same transaction, so the check and the write commit together.
                if (NFe_WebServicesDAL.val(o,trans) == true)
                {
                    NFe_WebServicesDAL.set(o, trans);
                }
                else
                {
                    NFe_WebServicesDAL.up(o, trans);
                }
                trans.Commit();
            }
            catch
            {
                // A failure in val, set, up or Commit rolls back and rethrows the original
                // exception; the finally block then closes the connection in every case.
                trans.Rollback();
                throw;
            }
            finally
            {
               
                con.Close(); 
            }
        }

        public static void upVersao301()
        {
            // One object is reused for every save, so each block only assigns what differs from
            // the previous row: Estado and Versao are set once, Servico changes on each "P" row,
            // and the following "H" row inherits it.
            NFe_WebServices obj = new NFe_WebServices();
            obj.Estado = "RJ";
            obj.Tipo = "P";
            obj.Endereco = "https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
            obj.Servico = "Autorizacao";
            obj.Versao = 3; save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
            save(obj);


            obj.Tipo = "P";
            obj.Endereco = "https://nfce.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
            obj.Servico = "AutorizacaoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
            obj.Servico = "Ret_Autorizacao";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfce.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
            obj.Servico = "Ret_AutorizacaoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx";
            save(obj);


            obj.Tipo = "P";
            obj.Endereco = "https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
            obj.Servico = "Inutilização";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfe-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfce.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
            obj.Servico = "InutilizaçãoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfce-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
            obj.Servico = "RecepcaoEvento";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfe-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfce.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
            obj.Servico = "RecepcaoEventoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://nfce-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
            save(obj);

            // SP rows are written only after all sixteen RJ saves have committed; an exception in
            // any RJ save skips updateSP entirely.
            updateSP();

        }

        private static void updateSP()
        {
            // Same pattern as upVersao301 on a fresh object with Estado "SP"; the Servico strings
            // must stay identical to the RJ ones, because the getters build the same keys for
            // every state.
            NFe_WebServices obj = new NFe_WebServices();
            obj.Estado = "SP";
            obj.Tipo = "P";
            obj.Endereco = "https://nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
            obj.Servico = "Autorizacao";
            obj.Versao = 3; save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
            save(obj);


            obj.Tipo = "P";
            obj.Endereco = "https://nfce.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
            obj.Servico = "AutorizacaoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeautorizacao.asmx ";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
            obj.Servico = "Ret_Autorizacao";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfce.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
            obj.Servico = "Ret_AutorizacaoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfce.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
            save(obj);


            obj.Tipo = "P";
            obj.Endereco = "https://nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
            // The accented spelling is part of the key that getInutilizacao looks up, so the two
            // strings must stay identical.
            obj.Servico = "Inutilização";
            save(obj);


            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfce.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
            obj.Servico = "InutilizaçãoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
            obj.Servico = "RecepcaoEvento";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
            save(obj);

            obj.Tipo = "P";
            obj.Endereco = "https://nfce.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
            obj.Servico = "RecepcaoEventoNFCe";
            save(obj);

            obj.Tipo = "H";
            obj.Endereco = "https://homologacao.nfce.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
            save(obj);
        }

        /// <summary>
        /// Example: ambiente 2, modelo 65 and uf "SP" look up ("SP", "H", "InutilizaçãoNFCe"); any
        /// ambiente other than 2 gives "P", and any modelo other than 65 gives the plain
        /// "Inutilização" key.
        /// </summary>
        public static String getInutilizacao(int ambiente, int modelo, String uf)
        {
            String tipo = "P";
            if (ambiente == 2) tipo = "H";
            String servico = "Inutilização";
            if (modelo == 65) servico = "InutilizaçãoNFCe";
            return NFe_WebServicesDAL.get(uf, tipo, servico).Endereco;
        }

        public static String getRecepcaoEvento(int ambiente, int modelo, String uf)
        {
            String tipo = "P";
            if (ambiente == 2) tipo = "H";
            String servico = "RecepcaoEvento";
            if (modelo == 65) servico = "RecepcaoEventoNFCe";
            return NFe_WebServicesDAL.get(uf, tipo, servico).Endereco;
        }
        /// <summary>
        /// There is no modelo parameter, so one key serves both models; "Ret_Recepção", like
        /// "Status" and the "Recepção" keys below, is not among the Servico values the seeding
        /// methods write.
        /// </summary>
        public static String getRet_Recepção(int ambiente, String uf)
        {
            String tipo = "P";
            if (ambiente == 2) tipo = "H";
            return NFe_WebServicesDAL.get(uf, tipo, "Ret_Recepção").Endereco;
        }

        public static String getStatus(int ambiente, String uf)
        {
            String tipo = "P";
            if (ambiente == 2) tipo = "H";
            return NFe_WebServicesDAL.get(uf, tipo, "Status").Endereco;
        }

        public static String getRecepcao(int ambiente, int modelo, String uf)
        {
            String tipo = "P"; 
            if(ambiente == 2)tipo = "H";
            String servico = "Recepção";
            if (modelo == 65) servico = "RecepçãoNFCe";
            return NFe_WebServicesDAL.get(uf, tipo, servico).Endereco;
        }
        /// <summary>
        /// Reads keys written by both seeding methods; for example, ambiente 1, modelo 55 and uf
        /// "RJ" resolve to ("RJ", "P", "Autorizacao").
        /// </summary>
        public static String getAutorizacao(int ambiente, int modelo, String uf)
        {
            String tipo = "P";
            if (ambiente == 2) tipo = "H";
            String servico = "Autorizacao";
            if (modelo == 65) servico = "AutorizacaoNFCe";
            return NFe_WebServicesDAL.get(uf, tipo, servico).Endereco;
        }
    }
}
