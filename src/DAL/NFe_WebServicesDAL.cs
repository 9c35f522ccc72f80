/*
 * Maintains the table of service endpoint addresses, keyed by state, type, service and version,
 * and looks up the address to use. set and up write inside the caller's transaction. val reports
 * whether the four-part key is absent, so a caller can pick between them, and get reads on its own
 * connection and returns the entry that sorts first by Versao descending.
 */
using System.Data;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
public class NFe_WebServicesDAL
{
	/// <summary>
	/// All five values are bound for both set and up; in up only Endereco is written, and the other
	/// four serve as the match key.
	/// </summary>
	private static SqlParameter[] getParameters(NFe_WebServices o)
	{
		SqlParameter[] p = new SqlParameter[] 
				{
					new SqlParameter("@Estado", o.Estado),
					new SqlParameter("@Tipo", o.Tipo),
					new SqlParameter("@Endereco", o.Endereco),
					new SqlParameter("@Servico", o.Servico),
					new SqlParameter("@Versao", o.Versao),
				};
		return p;
	}
	public static void set(NFe_WebServices o, SqlTransaction tran)
	{
		try
		{
			SqlCommand com = new SqlCommand(
					@"INSERT INTO NFe_WebServices 
                        (Estado, Tipo, Endereco, Servico, Versao)
                    VALUES (@Estado, @Tipo, @Endereco, @Servico, @Versao)"
, 
					tran.Connection, tran);
			com.Parameters.AddRange(getParameters(o));
			com.ExecuteNonQuery();
		}
		catch { throw; }
	}
	/// <summary>
	/// Changes only the address; a key with no row updates nothing and raises no error.
	/// </summary>
	public static void up(NFe_WebServices o, SqlTransaction tran)
	{
		try
		{
			SqlCommand com = new SqlCommand(
					@"UPDATE NFe_WebServices SET Endereco = @Endereco
                    WHERE (Estado = @Estado) AND (Tipo = @Tipo) AND (Servico = @Servico) AND 
                    (Versao = @Versao)"
, 
					tran.Connection, tran);
			com.Parameters.AddRange(getParameters(o));
			com.ExecuteNonQuery();
		}
		catch { throw; }
	}
	/// <summary>
	/// Returns true when no row has this Estado, Tipo, Servico and Versao; the count is parsed as
	/// short, so it must stay below 32768.
	/// </summary>
	public static bool val(NFe_WebServices o, SqlTransaction tran)
	{
		bool r = false;
		try
		{
			SqlCommand com = new SqlCommand(
					@"SELECT  ISNULL(COUNT(Ordem), 0) AS Expr1 FROM 
                    NFe_WebServices WHERE (Estado = @Estado) AND (Tipo = @Tipo) AND 
                    (Servico = @Servico) AND (Versao = @Versao)"
, 
					tran.Connection, tran);
			com.Parameters.AddWithValue("@Estado", o.Estado);
			com.Parameters.AddWithValue("@Tipo", o.Tipo);
			com.Parameters.AddWithValue("@Servico", o.Servico);
			com.Parameters.AddWithValue("@Versao", o.Versao);
			short x = short.Parse(com.ExecuteScalar().ToString());
			if (x == 0)
				r = true;
			else
				r = false;
		}
		catch { throw; }
		return r;
	}
	/// <summary>
	/// Versao is not selected, so objects returned by get keep its default value.
	/// </summary>
	private static NFe_WebServices fill(SqlDataReader dr)
	{
		NFe_WebServices d = new NFe_WebServices();
		d.Estado = dr[0].ToString();
		d.Tipo = dr[1].ToString();
		d.Endereco = dr[2].ToString();
		d.Servico = dr[3].ToString();
		return d;
	}
	/// <summary>
	/// Sorting by Versao descending and stopping after the first row picks the entry that sorts
	/// first by Versao for this state, type and service. With no match, a new empty NFe_WebServices
	/// is returned.
	/// </summary>
	public static NFe_WebServices get(string estado, string tipo, string servico)
	{
		NFe_WebServices d = new NFe_WebServices();
		SqlDataReader dr = null;
		using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
		{
			try
			{
				string sql = @"SELECT Estado, Tipo, Endereco, Servico 
                        FROM NFe_WebServices WHERE (Estado = @Estado) AND (Tipo = @Tipo) AND 
                        (Servico = @Servico)
                        ORDER BY Versao DESC";
				SqlCommand com = new SqlCommand(sql, conn);
				com.Parameters.AddWithValue("@Estado", estado);
				com.Parameters.AddWithValue("@Tipo", tipo);
				com.Parameters.AddWithValue("@Servico", servico);
				conn.Open();
				dr = com.ExecuteReader(CommandBehavior.CloseConnection);
				while (dr.Read())
				{
					d = fill(dr);
					break;
				}
			}
			catch { throw; }
			finally
			{
				if (dr != null)
					dr.Close();
				conn.Close();
			}
		}
		return d;
	}
}
}
