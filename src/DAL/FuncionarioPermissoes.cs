/*
 * Stores per-employee, per-screen permission rows in FuncionariosPermissoes, keyed by the pair of
 * Funcionario and Tela. insert and update write a BLL.FuncionarioPermissoes, and valid tells
 * whether a row for the pair already exists. list loads every permission of one employee through a
 * caller-supplied connection string. Each method opens and closes its own connection and rethrows
 * any database error.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace DAL
{
  public class FuncionarioPermissoes
  {
      public FuncionarioPermissoes()
      {
      }

      #region Manipulação

      /// <summary>
      /// Adds a row for the employee and screen in o exactly as given, so valid can be called first
      /// to choose between insert and update.
      /// </summary>
      public static void insert(BLL.FuncionarioPermissoes o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"INSERT INTO FuncionariosPermissoes (Funcionario, Tela, Acessar, Gravar, Efetivar, Apagar, Funcao, Funcao_Permitir) VALUES (@Funcionario, @Tela, @Acessar, @Gravar, @Efetivar, @Apagar, @Funcao, @Funcao_Permitir)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@Funcionario", o.Funcionario);
              cmd.Parameters.AddWithValue("@Tela", o.Tela);
              cmd.Parameters.AddWithValue("@Acessar", o.Acessar);
              cmd.Parameters.AddWithValue("@Gravar", o.Gravar);
              cmd.Parameters.AddWithValue("@Efetivar", o.Efetivar);
              cmd.Parameters.AddWithValue("@Apagar", o.Apagar);
              cmd.Parameters.AddWithValue("@Funcao", o.Funcao);
              cmd.Parameters.AddWithValue("@Funcao_Permitir", o.Funcao_Permitir);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      /// <summary>
      /// Updates the four access flags and both Funcao columns of the row matching Funcionario and
      /// Tela, and it never changes those two key values. A pair with no row leaves the table
      /// unchanged and raises no error.
      /// </summary>
      public static void update(BLL.FuncionarioPermissoes o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"UPDATE FuncionariosPermissoes SET Acessar = @Acessar, Gravar = @Gravar, Efetivar = @Efetivar, Apagar = @Apagar, Funcao = @Funcao, Funcao_Permitir = @Funcao_Permitir WHERE (Funcionario = @Funcionario) AND (Tela = @Tela)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@Acessar", o.Acessar);
              cmd.Parameters.AddWithValue("@Gravar", o.Gravar);
              cmd.Parameters.AddWithValue("@Efetivar", o.Efetivar);
              cmd.Parameters.AddWithValue("@Apagar", o.Apagar);
              cmd.Parameters.AddWithValue("@Funcao", o.Funcao);
              cmd.Parameters.AddWithValue("@Funcao_Permitir", o.Funcao_Permitir);
              cmd.Parameters.AddWithValue("@Funcionario", o.Funcionario);
              cmd.Parameters.AddWithValue("@Tela", o.Tela);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      /// <summary>
      /// Returns true when the count of rows for this employee and screen is above zero, for
      /// example 0 for a screen never stored and 1 after insert.
      /// </summary>
      public static bool valid(short funcionario, string tela)
      {
          bool retorno;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT COUNT(Funcionario) AS Expr1 FROM FuncionariosPermissoes WHERE (Funcionario = @Funcionario) AND (Tela = @Tela)", cn);
                  cmd.Parameters.AddWithValue("@Funcionario", funcionario);
                  cmd.Parameters.AddWithValue("@Tela", tela);
                  cn.Open();
                  short I = short.Parse(cmd.ExecuteScalar().ToString());
                  if (I > 0)
                      retorno = true;
                  else
                      retorno = false;
              }
              catch { throw; }
              finally { cn.Close(); }
          }
          return retorno;
      }
      /// <summary>
      /// Returns all permission rows of one employee, read through conx rather than the default
      /// connection. The positional reads must follow the SELECT order, and a NULL in a flag column
      /// gives empty text that makes bool.Parse throw and abort the list.
      /// </summary>
      public static List<BLL.FuncionarioPermissoes> list(short funcionario, string conx)
      {
          List<BLL.FuncionarioPermissoes> retorno = new List<BLL.FuncionarioPermissoes>();
          SqlDataReader dr = null;
          using (SqlConnection cn = new SqlConnection(conx))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand(@"SELECT Funcionario, Tela, Acessar, Gravar, Efetivar, Apagar, Funcao, Funcao_Permitir FROM FuncionariosPermissoes WHERE Funcionario = @Funcionario", cn);
                  cmd.Parameters.AddWithValue("@Funcionario", funcionario);
                  cn.Open();
                  dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                  while (dr.Read())
                  {
                      BLL.FuncionarioPermissoes o = new BLL.FuncionarioPermissoes();
                      o.Funcionario = short.Parse(dr[0].ToString());
                      o.Tela = dr[1].ToString();
                      o.Acessar = bool.Parse(dr[2].ToString());
                      o.Gravar = bool.Parse(dr[3].ToString());
                      o.Efetivar = bool.Parse(dr[4].ToString());
                      o.Apagar = bool.Parse(dr[5].ToString());
                      o.Funcao = dr[6].ToString();
                      o.Funcao_Permitir = bool.Parse(dr[7].ToString());
                      retorno.Add(o);
                  }
              }
              catch { throw; }
              finally { cn.Close(); }
          }
          return retorno;
      }

      #endregion
  }
}
