/*
 * Maps the Grupos table, which holds a code and a name per row, to Grupo objects. Static insert,
 * update and valid write and check single rows, and getAll and get read from the default
 * connection. getMaxCodigo reports the highest code below 9999, and list reads rows changed since
 * a date through a caller-supplied connection string. Each method opens its own connection and
 * lets database errors propagate.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace DAL
{
  public class Grupos
  {
      public Grupos()
      {
      }

      #region Manipulação
      /// <summary>
      /// Codigo comes from o, not from the database, so the caller supplies the code; getMaxCodigo
      /// gives the highest one currently used below 9999.
      /// </summary>
      public static void insert(Grupo o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"INSERT INTO Grupos (Codigo, Nome) VALUES (@Codigo,  @Nome)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
              cmd.Parameters.AddWithValue("@Nome", o.Nome);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      /// <summary>
      /// Renames the group with o.Codigo, and no error is raised when no row has that code.
      /// </summary>
      public static void update(Grupo o)
      {
          SqlConnection c = new SqlConnection(Dados.StringDeConexao);
          SqlCommand cmd = c.CreateCommand();
          string sql = @"UPDATE Grupos SET Nome = @Nome WHERE (Codigo = @Codigo)";
          try
          {
              c.Open();
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@Nome", o.Nome);
              cmd.Parameters.AddWithValue("@Codigo", o.Codigo);
              cmd.ExecuteNonQuery();
          }
          catch { throw; }
          finally { c.Close(); }
      }
      /// <summary>
      /// Returns true when COUNT finds at least one group with this code, for example 1 for an
      /// existing group.
      /// </summary>
      public static bool valid(short codigo)
      {
          bool retorno;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand("SELECT COUNT(Codigo) AS Expr1 FROM Grupos WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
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
      #endregion

      #region Get
      /// <summary>
      /// Instance method that returns only groups with positive codes, sorted by name. There is no
      /// finally here, but the using block still closes the connection when an error is rethrown.
      /// </summary>
      public List<Grupo> getAll()
      {
          List<Grupo> retorno = new List<Grupo>();
          SqlDataReader dr = null;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand(@"SELECT Codigo, Nome FROM Grupos WHERE (Codigo > 0) ORDER BY Nome", cn);
                  cn.Open();
                  dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                  while (dr.Read())
                  {
                      Grupo o = new Grupo();
                      o.Codigo = short.Parse(dr[0].ToString());
                      o.Nome = dr[1].ToString();
                      retorno.Add(o);
                  }
              }
              catch
              {
                  throw;
              }
          }
          return retorno;
      }


      /// <summary>
      /// Returns a new Grupo filled from the row with this code, or left at its defaults when none
      /// exists. The loop has no break, so if several rows matched, the last one read would win.
      /// </summary>
      public static Grupo get(int codigo)
      {
          Grupo retorno = new Grupo();
          SqlDataReader dr = null;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand(@"SELECT Codigo, Nome FROM Grupos WHERE (Codigo = @Codigo)", cn);
                  cmd.Parameters.AddWithValue("@Codigo", codigo);
                  cn.Open();
                  dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                  while (dr.Read())
                  {
                      retorno.Codigo = short.Parse(dr[0].ToString());
                      retorno.Nome = dr[1].ToString();
                  }
              }
              catch { throw; }
              finally { cn.Close(); }
          }
          return retorno;
      }

      public static int getMaxCodigo()
      {
          int retorno = 0;
          using (SqlConnection cn = new SqlConnection(Dados.StringDeConexao))
          {
              try
              {
                  // Codes of 9999 and above are left out of the maximum, so with codes 3, 7 and
                  // 9999 the result is 7.
                  SqlCommand cmd = new SqlCommand(@"SELECT MAX(Codigo) FROM Grupos WHERE (Codigo < 9999)", cn);
                  cn.Open();
                  object O = cmd.ExecuteScalar();
                  // MAX over no qualifying rows yields NULL, which arrives as DBNull.Value, so an
                  // empty table returns 0.
                  if (O != null && O != DBNull.Value)
                      retorno = int.Parse(O.ToString());
              }
              catch { throw; }
              finally { cn.Close(); }
          }
          return retorno;
      }
      #endregion

      /// <summary>
      /// Returns every group whose Data_Alteracao is on or after data, read through conx instead of
      /// the default connection.
      /// </summary>
      public static List<Grupo> list(DateTime data, string conx)
      {
          List<Grupo> retorno = new List<Grupo>();
          SqlDataReader dr = null;
          using (SqlConnection cn = new SqlConnection(conx))
          {
              try
              {
                  SqlCommand cmd = new SqlCommand(@"SELECT Codigo, Nome FROM Grupos WHERE Data_Alteracao >= @Data", cn);
                  cmd.Parameters.AddWithValue("@Data", data);
                  cn.Open();
                  dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                  while (dr.Read())
                  {
                      Grupo o = new Grupo();
                      o.Codigo = short.Parse(dr[0].ToString());
                      o.Nome = dr[1].ToString();
                      retorno.Add(o);
                  }
              }
              catch { throw; }
              finally { cn.Close(); }
          }
          return retorno;
      }

  }
}
