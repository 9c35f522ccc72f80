/*
 * Keeps per-employee settings in Funcionarios_Conf, one row per pair of Funcionario and
 * Configuracao. Each row carries its value in three forms: text in Valor, a decimal in Valor_Money
 * and a flag in Valor_Boolean. insert and update write all three from a BLL.Funcionarios_Conf,
 * valid checks whether the pair exists, and list reads an employee's settings through a
 * caller-supplied connection string. Every method opens its own connection and rethrows errors.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace DAL
{
  public class Funcionario_Conf
  {
      public Funcionario_Conf()
      {
      }

      #region Manipulação

      /// <summary>
      /// Writes all three value columns at once, so the forms a setting does not use are still
      /// taken from o.
      /// </summary>
      public static void insert(BLL.Funcionarios_Conf o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"INSERT INTO Funcionarios_Conf (Funcionario, Configuracao, Valor, Valor_Money, Valor_Boolean) VALUES (@Funcionario, @Configuracao, @Valor, @Valor_Money, @Valor_Boolean)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@Funcionario", o.Funcionario);
              cmd.Parameters.AddWithValue("@Configuracao", o.Configuracao);
              cmd.Parameters.AddWithValue("@Valor", o.Valor);
              cmd.Parameters.AddWithValue("@Valor_Money", o.Valor_Money);
              cmd.Parameters.AddWithValue("@Valor_Boolean", o.Valor_Boolean);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      /// <summary>
      /// Replaces the three value columns for the matching employee and setting name. The key
      /// columns stay fixed, and a pair with no row updates nothing.
      /// </summary>
      public static void update(BLL.Funcionarios_Conf o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"UPDATE Funcionarios_Conf SET Valor = @Valor, Valor_Money = @Valor_Money, Valor_Boolean = @Valor_Boolean WHERE (Funcionario = @Funcionario) AND (Configuracao = @Configuracao)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@Valor", o.Valor);
              cmd.Parameters.AddWithValue("@Valor_Money", o.Valor_Money);
              cmd.Parameters.AddWithValue("@Valor_Boolean", o.Valor_Boolean);
              cmd.Parameters.AddWithValue("@Funcionario", o.Funcionario);
              cmd.Parameters.AddWithValue("@Configuracao", o.Configuracao);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      public static bool valid(short funcionario, string configuracao)
      {
          bool retorno;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT COUNT(Funcionario) AS Expr1 FROM Funcionarios_Conf WHERE (Funcionario = @Funcionario) AND (Configuracao = @Configuracao)", cn);
                  cmd.Parameters.AddWithValue("@Funcionario", funcionario);
                  cmd.Parameters.AddWithValue("@Configuracao", configuracao);
                  cn.Open();
                  // The count is parsed from the scalar's text, and any value above zero means the
                  // pair already has a row.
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
      public static List<BLL.Funcionarios_Conf> list(short funcionario, string conx)
      {
          List<BLL.Funcionarios_Conf> retorno = new List<BLL.Funcionarios_Conf>();
          SqlDataReader dr = null;
          using (SqlConnection cn = new SqlConnection(conx))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand(@"SELECT Funcionario, Configuracao, Valor, Valor_Money, Valor_Boolean FROM Funcionarios_Conf WHERE Funcionario = @Funcionario", cn);
                  cmd.Parameters.AddWithValue("@Funcionario", funcionario);
                  cn.Open();
                  dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                  while (dr.Read())
                  {
                      BLL.Funcionarios_Conf o = new BLL.Funcionarios_Conf();
                      // Valor stays as text, while Valor_Money and Valor_Boolean must parse as
                      // decimal and bool. A NULL in either becomes empty text, so its Parse throws
                      // and the call ends with an exception.
                      o.Funcionario = short.Parse(dr[0].ToString());
                      o.Configuracao = dr[1].ToString();
                      o.Valor = dr[2].ToString();
                      o.Valor_Money = decimal.Parse(dr[3].ToString());
                      o.Valor_Boolean = bool.Parse(dr[4].ToString());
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
