/*
 * Reads and writes rows of the Funcionarios table, plus one lookup in Funcionarios_Filiais, using
 * ADO.NET commands with named parameters. Static insert, update, valid and the two list overloads
 * map whole rows to and from BLL.Funcionarios, and each opens and closes its own connection. The
 * dated list overload takes its connection string from the caller, and every other method uses
 * Dados.StringDeConexao. Instance getters each answer one question about a single employee code
 * and share the public dr field for their readers. Write paths rethrow errors, while most
 * single-value getters catch them and return a default instead.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Management;

namespace DAL
{
  public class Funcionario
  {
      /// <summary>
      /// Every instance getter below assigns its current reader here, reads from it, and closes it
      /// on the success path. Calls on one instance from several threads would therefore share this
      /// one field.
      /// </summary>
      public IDataReader dr;
      public Funcionario()
      {
      }

      #region Manipulação

      /// <summary>
      /// Codigo comes from the caller rather than from the database, and valid can tell beforehand
      /// whether that code already exists. A duplicate or any other database error propagates after
      /// the finally block closes the connection.
      /// </summary>
      public static void insert(BLL.Funcionarios o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"INSERT INTO Funcionarios (Codigo, Nome, Apelido, Senha, Superusuario, Liberado, Inativo, Vendedor, Tecnico, Comissao_Venda, Desconto_Maximo, Autoriza_Desconto, Fornecedor) VALUES (@Codigo, @Nome, @Apelido, @Senha, @Superusuario, @Liberado, @Inativo, @Vendedor, @Tecnico, @Comissao_Venda, @Desconto_Maximo, @Autoriza_Desconto, @Fornecedor)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
              cmd.Parameters.AddWithValue("@Nome", o.Nome);
              cmd.Parameters.AddWithValue("@Apelido", o.Apelido);
              cmd.Parameters.AddWithValue("@Senha", o.Senha);
              cmd.Parameters.AddWithValue("@Superusuario", o.Superusuario);
              cmd.Parameters.AddWithValue("@Liberado", o.Liberado);
              cmd.Parameters.AddWithValue("@Inativo", o.Inativo);
              cmd.Parameters.AddWithValue("@Vendedor", o.Vendedor);
              cmd.Parameters.AddWithValue("@Tecnico", o.Tecnico);
              // The BLL property Comissao feeds the Comissao_Venda column, and update and both
              // list readers use the same pairing.
              cmd.Parameters.AddWithValue("@Comissao_Venda", o.Comissao);
              cmd.Parameters.AddWithValue("@Desconto_Maximo", o.Desconto_Maximo);
              cmd.Parameters.AddWithValue("@Autoriza_Desconto", o.Autoriza_Desconto);
              cmd.Parameters.AddWithValue("@Fornecedor", o.Fornecedor);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      /// <summary>
      /// Overwrites every non-key column of the row whose Codigo equals o.Codigo. The affected-row
      /// count is ignored, so an unknown code changes nothing and raises no error.
      /// </summary>
      public static void update(BLL.Funcionarios o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"UPDATE Funcionarios SET Nome = @Nome, Apelido = @Apelido, Senha = @Senha, Superusuario = @Superusuario, Liberado = @Liberado, Inativo = @Inativo, Vendedor = @Vendedor, Tecnico = @Tecnico, Comissao_Venda = @Comissao_Venda, Desconto_Maximo = @Desconto_Maximo, Autoriza_Desconto = @Autoriza_Desconto, Fornecedor = @Fornecedor WHERE (Codigo = @Codigo)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              // SqlClient binds parameters by name, so adding @Codigo last, after the SET values,
              // does not change the result.
              cmd.Parameters.AddWithValue("@Nome", o.Nome);
              cmd.Parameters.AddWithValue("@Apelido", o.Apelido);
              cmd.Parameters.AddWithValue("@Senha", o.Senha);
              cmd.Parameters.AddWithValue("@Superusuario", o.Superusuario);
              cmd.Parameters.AddWithValue("@Liberado", o.Liberado);
              cmd.Parameters.AddWithValue("@Inativo", o.Inativo);
              cmd.Parameters.AddWithValue("@Vendedor", o.Vendedor);
              cmd.Parameters.AddWithValue("@Tecnico", o.Tecnico);
              cmd.Parameters.AddWithValue("@Comissao_Venda", o.Comissao);
              cmd.Parameters.AddWithValue("@Desconto_Maximo", o.Desconto_Maximo);
              cmd.Parameters.AddWithValue("@Autoriza_Desconto", o.Autoriza_Desconto);
              cmd.Parameters.AddWithValue("@Fornecedor", o.Fornecedor);
              cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      /// <summary>
      /// Returns true when at least one Funcionarios row has this code, found by counting matches.
      /// Errors, including a failed connection, are rethrown.
      /// </summary>
      public static bool valid(short codigo)
      {
          bool retorno;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT COUNT(Codigo) AS Expr1 FROM Funcionarios WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  // COUNT comes back boxed, so it is converted to text and then parsed as short.
                  // For example, an existing code gives 1 and an unknown one gives 0.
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
      /// Returns all employees, active or not, whose Data_Alteracao is on or after data_alteracao.
      /// It uses the connection string in conx instead of the default one, and an empty list means
      /// no row changed since that date.
      /// </summary>
      public static List<BLL.Funcionarios> list(DateTime data_alteracao, string conx)
      {
          List<BLL.Funcionarios> retorno = new List<BLL.Funcionarios>();
          SqlDataReader dr = null;
          using (SqlConnection cn = new SqlConnection(conx))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand(@"SELECT Codigo, Nome, Apelido, Senha, Superusuario, Liberado, Inativo, Vendedor, Tecnico, Comissao_Venda, Desconto_Maximo, Autoriza_Desconto, Fornecedor FROM Funcionarios WHERE Data_Alteracao >= @Data", cn);
                  cmd.Parameters.AddWithValue("@Data", data_alteracao);
                  cn.Open();
                  // CloseConnection ties the connection's lifetime to the reader, and the finally
                  // and using blocks also close it.
                  dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                  while (dr.Read())
                  {
                      BLL.Funcionarios o = new BLL.Funcionarios();
                      // Columns are read by position, so this order must match the SELECT list. A
                      // NULL text column becomes an empty string, but a NULL in a numeric or bit
                      // column gives empty text that makes Parse throw, which aborts the whole
                      // list.
                      o.Codigo = short.Parse(dr[0].ToString());
                      o.Nome = dr[1].ToString();
                      o.Apelido = dr[2].ToString();
                      o.Senha = dr[3].ToString();
                      o.Superusuario = bool.Parse(dr[4].ToString());
                      o.Liberado = bool.Parse(dr[5].ToString());
                      o.Inativo = bool.Parse(dr[6].ToString());
                      o.Vendedor = bool.Parse(dr[7].ToString());
                      o.Tecnico = bool.Parse(dr[8].ToString());
                      o.Comissao = decimal.Parse(dr[9].ToString());
                      o.Desconto_Maximo = decimal.Parse(dr[10].ToString());
                      o.Autoriza_Desconto = bool.Parse(dr[11].ToString());
                      o.Fornecedor = long.Parse(dr[12].ToString());
                      retorno.Add(o);
                  }
              }
              catch { throw; }
              finally { cn.Close(); }
          }
          return retorno;
      }
      /// <summary>
      /// Returns only employees whose Inativo is false, from the default connection, with the same
      /// column mapping as the dated overload.
      /// </summary>
      public static List<BLL.Funcionarios> list()
      {
          List<BLL.Funcionarios> retorno = new List<BLL.Funcionarios>();
          SqlDataReader dr = null;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand(@"SELECT Codigo, Nome, Apelido, Senha, Superusuario, Liberado, Inativo, Vendedor, Tecnico, Comissao_Venda, Desconto_Maximo, Autoriza_Desconto, Fornecedor FROM Funcionarios WHERE (Inativo = @Inativo)", cn);
                  cmd.Parameters.AddWithValue("@Inativo", false);
                  cn.Open();
                  dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                  while (dr.Read())
                  {
                      BLL.Funcionarios o = new BLL.Funcionarios();
                      o.Codigo = short.Parse(dr[0].ToString());
                      o.Nome = dr[1].ToString();
                      o.Apelido = dr[2].ToString();
                      o.Senha = dr[3].ToString();
                      o.Superusuario = bool.Parse(dr[4].ToString());
                      o.Liberado = bool.Parse(dr[5].ToString());
                      o.Inativo = bool.Parse(dr[6].ToString());
                      o.Vendedor = bool.Parse(dr[7].ToString());
                      o.Tecnico = bool.Parse(dr[8].ToString());
                      o.Comissao = decimal.Parse(dr[9].ToString());
                      o.Desconto_Maximo = decimal.Parse(dr[10].ToString());
                      o.Autoriza_Desconto = bool.Parse(dr[11].ToString());
                      o.Fornecedor = long.Parse(dr[12].ToString());
                      retorno.Add(o);
                  }
              }
              catch { throw; }
              finally { cn.Close(); }
          }
          return retorno;
      }

      #endregion

      /// <summary>
      /// Loads one employee by code, taking only the columns in this SELECT plus Filial_Todas.
      /// Senha, Vendedor, Tecnico, Autoriza_Desconto and Fornecedor keep their defaults. When no
      /// row matches, the untouched new object is returned, so telling a missing code apart needs
      /// another check such as valid. Errors close the connection and are rethrown.
      /// </summary>
      public BLL.Funcionarios getFuncionario(short codigo)
      {
          BLL.Funcionarios bll = new BLL.Funcionarios();
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT Codigo, Nome, Apelido, Superusuario, Liberado, Inativo, Filial_Todas, Comissao_Venda, Desconto_Maximo FROM Funcionarios WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  dr = cmd.ExecuteReader();
                  while (dr.Read())
                  {
                      bll.Codigo = short.Parse(dr[0].ToString());
                      bll.Nome = dr[1].ToString();
                      bll.Apelido = dr[2].ToString();
                      bll.Superusuario = bool.Parse(dr[3].ToString());
                      bll.Liberado = bool.Parse(dr[4].ToString());
                      bll.Inativo = bool.Parse(dr[5].ToString());
                      bll.FilialTodas = bool.Parse(dr[6].ToString());
                      bll.Comissao = decimal.Parse(dr[7].ToString());
                      bll.Desconto_Maximo = decimal.Parse(dr[8].ToString());
                      // Only the first row is mapped, and the break stops the loop after it.
                      break;
                  }
                  dr.Close();
                  cn.Close();
              }
              catch { cn.Close(); throw; }
          }
          return bll;
      }
      /// <summary>
      /// Returns true when a row exists whose Codigo matches and whose Extra2 equals senha exactly
      /// as passed, with the database doing the comparison. Any exception is caught and leaves the
      /// result false, so a connection failure returns the same as a non-matching senha.
      /// </summary>
      public bool getLogin(short codigo, string senha)
      {
          bool retorno = false;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT Codigo FROM Funcionarios WHERE (Codigo = @Codigo) AND (Extra2 = @Extra2)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cmd.Parameters.AddWithValue("@Extra2", senha);
                  cn.Open();
                  dr = cmd.ExecuteReader();
                  if (dr.Read())
                  {
                      retorno = true;
                  }
                  else
                  {
                      retorno = false;
                  }
                  dr.Close();
                  cn.Close();
              }
              catch { cn.Close(); }
          }
          return retorno;
      }
      /// <summary>
      /// Reads the Filial_Todas flag for one employee, and a missing row or any caught error yields
      /// false.
      /// </summary>
      public bool getFilialTodas(short codigo)
      {
          bool retorno = false;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT Filial_Todas FROM Funcionarios WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  dr = cmd.ExecuteReader();
                  while (dr.Read())
                  {
                      retorno = bool.Parse(dr["Filial_Todas"].ToString());
                      break;
                  }
                  dr.Close();
                  cn.Close();
              }
              catch { cn.Close(); }
          }
          return retorno;
      }
      /// <summary>
      /// Reads the Liberado flag. Unlike the other getters it starts at true, so a missing row or
      /// any caught error yields true.
      /// </summary>
      public bool getLiberado(short codigo)
      {
          bool retorno = true;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT Liberado FROM Funcionarios WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  dr = cmd.ExecuteReader();
                  while (dr.Read())
                  {
                      retorno = bool.Parse(dr["Liberado"].ToString());
                      break;
                  }
                  dr.Close();
                  cn.Close();
              }
              catch { cn.Close(); }
          }
          return retorno;
      }
      /// <summary>
      /// Returns true only when Funcionarios_Filiais holds a row pairing this employee with this
      /// branch code and Nao_Logar is false. A missing row or any caught error gives false. This
      /// method does not consult getFilialTodas.
      /// </summary>
      public bool getFilialAcesso(short codigo, short filial)
      {
          bool r = false;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT Funcionario FROM Funcionarios_Filiais WHERE (Funcionario = @Funcionario) AND (Filial = @Filial) AND (Nao_Logar = @Nao_Logar)", cn);
                  cmd.Parameters.AddWithValue("@Funcionario", codigo);
                  cmd.Parameters.AddWithValue("@Filial", filial);
                  cmd.Parameters.AddWithValue("@Nao_Logar", false);
                  cn.Open();
                  dr = cmd.ExecuteReader();
                  if (dr.Read())
                  {
                      r = true;
                  }
                  else
                  {
                      r = false;
                  }
                  dr.Close();
                  cn.Close();
              }
              catch { cn.Close(); }
          }
          return r;
      }
      /// <summary>
      /// Returns the Nome for a code. When no row matches, ExecuteScalar returns null and ToString
      /// throws, and the catch turns that into the empty string. A NULL Nome also comes back empty.
      /// </summary>
      public string getNome(short codigo)
      {
          string retorno = "";
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT Nome FROM Funcionarios WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  retorno = cmd.ExecuteScalar().ToString();
                  cn.Close();
              }
              catch { cn.Close(); }
          }
          return retorno;
      }
      /// <summary>
      /// Static lookup of the Extra2 column that getLogin compares against. A missing row or any
      /// caught error returns the empty string.
      /// </summary>
      public static string getSenha(short codigo)
      {
          string retorno = "";
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT Extra2 FROM Funcionarios WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  retorno = cmd.ExecuteScalar().ToString();
                  cn.Close();
              }
              catch { cn.Close(); }
          }
          return retorno;
      }
      /// <summary>
      /// Writes senha into Extra2 for the given code, which is the column getLogin checks. An
      /// unknown code updates nothing, and errors are rethrown after the connection is closed.
      /// </summary>
      public void setSenha(short codigo, string senha)
      {
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("UPDATE Funcionarios SET Extra2 = @Extra2 WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Extra2", senha);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  cmd.ExecuteNonQuery();
                  cn.Close();
              }
              catch { cn.Close(); throw; }
          }
      }
    }
}
