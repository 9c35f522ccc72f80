using System;
using System.Collections.Generic;
using Entity;

namespace BLL
{
    public class Funcionarios
    {
        public Funcionarios() { }

        public Funcionarios(string tcodigo)
        {
            Funcionarios.getFuncionario(tcodigo);
        }

        public Int16 Codigo { get; set; }
        public String Nome { get; set; }
        public String Apelido { get; set; }
        public String Senha { get; set; }
        public Boolean Superusuario { get; set; }
        public Boolean Liberado { get; set; }
        public Boolean Inativo { get; set; }
        public Boolean Vendedor { get; set; }
        public Boolean Tecnico { get; set; }
        public Boolean FilialTodas { get; set; }
        public Decimal Comissao{ get; set; }
        public Decimal Desconto_Maximo { get; set; }    
        public Boolean Autoriza_Desconto { get; set; }  
        public Int64 Fornecedor { get; set; }


        public static String getNome(Int16 codigo)
        {
            String result = "";
            DAL.Funcionario myDAL = new DAL.Funcionario();
            result = myDAL.getNome(codigo);
            return result;
        }

        /// <summary>
        /// Pega a senha do Funcionario Master
        /// </summary>
        public static String getSenhaMaster()
        {
            return DAL.Funcionario.getSenha(1);
        }
        /// <summary>
        /// Valida a senha do Funcioniario Master
        /// </summary>
        public static Boolean valSenhaMaster(String senha)
        {
            if (senha == DAL.Funcionario.getSenha(1)) return true;
            else return false;
        }
        /// <summary>
        /// Grava uma nova senha para o Funcionario Master
        /// </summary>
        public static String setSenhaMaster(String atual, String nova)
        {
            String msg = "";
            DAL.Funcionario myDAL = new DAL.Funcionario();
            if (atual == DAL.Funcionario.getSenha(1))
            {
                myDAL.setSenha(1, nova);
                msg = "Senha alterada com sucesso.";
            }
            else
            {
                msg = "Senha atual não confere.";
            }
            return msg;
        }

        public static Funcionarios getFuncionario(string tcodigo)
        {

            Int16 codigo = Int16.Parse(tcodigo);

            DAL.Funcionario myDAL = new DAL.Funcionario();
            return myDAL.getFuncionario(codigo);
        }

        /// <summary>
        /// Grava o Funcionario na base caso o codigo existe a informação será atualizada, caso contrario os dados serão inseridos
        /// </summary>
        public void save()
        {

            if (DAL.Funcionario.valid(this.Codigo))
                DAL.Funcionario.update(this);
            else
                DAL.Funcionario.insert(this);
        }

        public static List<Funcionarios> list(DateTime data_alteracao, string con)
        {
            return DAL.Funcionario.list(data_alteracao, con);
        }

        public static List<Funcionarios> listAll()
        {
            return DAL.Funcionario.list();
        }
    }

    public class Funcionarios_Conf
    {
        public Funcionarios_Conf() { }

        public Int16 Funcionario { get; set; }
        public String Configuracao { get; set; }
        public String Valor { get; set; }
        public Decimal Valor_Money { get; set; }
        public Boolean Valor_Boolean { get; set; }

        /// <summary>
        /// Grava o Funcionario_Conf na base caso o codigo existe a informação será atualizada, caso contrario os dados serão inseridos
        /// </summary>
        public void save()
        {

            if (DAL.Funcionario_Conf.valid(this.Funcionario, this.Configuracao))
                DAL.Funcionario_Conf.update(this);
            else
                DAL.Funcionario_Conf.insert(this);
        }

        public static List<Funcionarios_Conf> list(Int16 funcionario, string con)
        {
            return DAL.Funcionario_Conf.list(funcionario, con);
        }

    }

    public class FuncionarioPermissoes
    {
        public FuncionarioPermissoes() { }

        public Int16 Funcionario { get; set; }
        public String Tela { get; set; }
        public Boolean Acessar { get; set; }
        public Boolean Gravar { get; set; }
        public Boolean Efetivar { get; set; }
        public Boolean Apagar { get; set; }
        public String Funcao { get; set; }
        public Boolean Funcao_Permitir { get; set; }

        /// <summary>
        /// Grava o Funcionario na base caso o codigo existe a informação será atualizada, caso contrario os dados serão inseridos
        /// </summary>
        public void save()
        {

            if (DAL.FuncionarioPermissoes.valid(this.Funcionario, this.Tela))
                DAL.FuncionarioPermissoes.update(this);
            else
                DAL.FuncionarioPermissoes.insert(this);
        }

        public static List<FuncionarioPermissoes> list(Int16 funcionario, string con)
        {
            return DAL.FuncionarioPermissoes.list(funcionario, con);
        }

    }
}
