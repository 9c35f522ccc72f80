/// <summary>
/// Usuário logado na sessão. Preenchido pelo programa que carrega o plugin depois que
/// DAL.Funcionario.getLogin aceita o código e a senha.
/// </summary>
public class LoginUsuario
{
    public LoginUsuario()
    {
        Usuario = string.Empty;
    }

    private static LoginUsuario instancia = new LoginUsuario();

    public static LoginUsuario getInstance
    {
        get { return instancia; }
    }

    public string Usuario { get; set; }
}
