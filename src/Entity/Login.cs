namespace Entity
{
    /// <summary>
    /// Sessão do usuário logado: filial, usuário e a máquina de onde opera. Preenchida pelo
    /// programa que carrega o plugin depois do login.
    /// </summary>
    public class Login
    {
        private static Login instancia = new Login();

        public static Login get
        {
            get { return instancia; }
        }

        public Login()
        {
            Filial = new global::Filial();
            Machine_Name = string.Empty;
            Machine_Mac = string.Empty;
            AppVersion = string.Empty;
        }

        public global::Filial Filial { get; set; }
        public int User { get; set; }
        public string Machine_Name { get; set; }
        public string Machine_Mac { get; set; }
        public string AppVersion { get; set; }
    }
}
