/*
 * Holds outgoing e-mail settings, read and updated through NFe_EmailDAL.
 */
using Entity;
using Entity.Enumerators;
using Util;
using Util.Extensions;

namespace BLL
{
    public class NFe_Email
    {
        public string Configuracao { get; set; }
        public string Servidor { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Tipo_Autenticacao { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public bool SSL { get; set; }
        public int Porta { get; set; }

        /// <summary>
        /// Passes the new password to NFe_EmailDAL.upSenha without a configuration name.
        /// </summary>
        public static void upSenhaPadrao(string senha)
        {
            DAL.NFe_EmailDAL.upSenha(senha);
        }

        /// <summary>
        /// Always loads the configuration named "Padrão".
        /// </summary>
        public static NFe_Email get()
        {
            var nomeConf = "Padrão";
            return DAL.NFe_EmailDAL.get(nomeConf);
        }
    }
}
