using System;

namespace Util.Exceptions
{
    /// <summary>
    /// Erro de regra do processo fiscal, com a mensagem para o usuário.
    /// </summary>
    public class ExceptionFP : Exception
    {
        public ExceptionFP(string mensagem) : base(mensagem) { }
    }
}
