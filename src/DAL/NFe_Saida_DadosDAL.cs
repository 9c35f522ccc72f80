/*
 * Stores and reads rows of three tables with one shared layout, NFe_Saidas, NFCe_Saidas and
 * NFe_Entradas, all mapped to the single NFe_Saida_Dados type. Inserts, updates and existence
 * checks take a SqlTransaction and run on its connection, so they commit or roll back with the
 * caller's other steps, while the get methods open their own connection from
 * Dados.StringDeConexao. getParameters is the shared source of bound values for every insert and
 * update, and fill is the shared row reader for every get method. The column order of each SELECT
 * and the parameter names of each statement must therefore stay in line with those two helpers.
 * The val methods report whether a key is absent, which lets a caller choose between the set and
 * up methods.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
public class NFe_Saida_DadosDAL
{
	private static SqlParameter[] getParameters(NFe_Saida_Dados o)
	{
		SqlParameter[] p = new SqlParameter[] {
                    new SqlParameter("@NFe", o.Chave_NFe),
                    new SqlParameter("@Numero_Nota", o.Num_NFe),
                    new SqlParameter("@Numero_Lote", o.Num_Lote),
                    new SqlParameter("@Numero_Recibo", o.Num_Recibo),
                    new SqlParameter("@Data_Recebimento", o.Data_Recebimento),
                    new SqlParameter("@Hora_Recebimento", o.Hora_Recebimento),
                    new SqlParameter("@Tipo_Ambiente", o.Tipo_Ambiente),
                    new SqlParameter("@Versao_Aplicativo_RF", o.Versao_Aplicativo_RF),
                    new SqlParameter("@CStatus", o.CStatus),
                    new SqlParameter("@Descricao_Status", o.Descricao_Status),
                    new SqlParameter("@c_UF_Enviada", o.UF_Enviada),
                    new SqlParameter("@Xml_NFe", o.XML_NFe),
                    new SqlParameter("@Protocolo_Autorizacao", o.Protocolo_Autorizacao),
                    new SqlParameter("@Nota_Cancelada", o.Nota_Cancelada),
                    new SqlParameter("@Data_Cancelamento", o.Data_Cancelamento),
                    new SqlParameter("@Hora_Cancelamento", o.Hora_Cancelamento),
                    new SqlParameter("@Protocolo_Cancelamento", o.Protocolo_Cancelamento),
                    new SqlParameter("@Xml_cancNFe", o.Xml_cancNFe),
                    new SqlParameter("@XML_retCancNFe", o.XML_retCancNFe),
                    new SqlParameter("@Xml_Autorizacao", o.Xml_Autorizacao),
					new SqlParameter("@Digest_Value", o.Digest_Value),
					new SqlParameter("@Data_Saida", o.Data_Saida),
                };
		return p;
	}
	/// <summary>
	/// Inserts one row into NFe_Saidas inside the caller's transaction; a duplicate key or any
	/// other database error reaches the caller unchanged, since the catch only rethrows.
	/// </summary>
	public static void setSaidaNFe(NFe_Saida_Dados o, SqlTransaction tran)
	{
		try
		{
			SqlCommand com = new SqlCommand(
                    @"INSERT INTO NFe_Saidas 
                        (NFe, Numero_Nota, Numero_Lote, Numero_Recibo, Data_Recebimento, 
                        Hora_Recebimento, Tipo_Ambiente, Versao_Aplicativo_RF, CStatus, 
                        Descricao_Status,
                        c_UF_Enviada, Xml_NFe, Protocolo_Autorizacao, Nota_Cancelada,
                        Data_Cancelamento, Hora_Cancelamento, Protocolo_Cancelamento,
                        Xml_cancNFe, XML_retCancNFe, Xml_Autorizacao, Digest_Value, Email_Enviado,
                        Data_Saida)
                    VALUES (@NFe, @Numero_Nota, @Numero_Lote, @Numero_Recibo, @Data_Recebimento, 
                        @Hora_Recebimento, @Tipo_Ambiente, @Versao_Aplicativo_RF, @CStatus, 
                        @Descricao_Status,
                        @c_UF_Enviada, @Xml_NFe, @Protocolo_Autorizacao, @Nota_Cancelada,
                        @Data_Cancelamento, @Hora_Cancelamento, @Protocolo_Cancelamento,
                        @Xml_cancNFe, @XML_retCancNFe, @Xml_Autorizacao, @Digest_Value, 
                        @Email_Enviado, @Data_Saida)"
,
					tran.Connection, tran);
			com.Parameters.AddRange(getParameters(o));
            // The statement names @Email_Enviado but the shared set does not hold it, so it is
            // bound here; without this line execution fails on an undeclared parameter.
            com.Parameters.AddWithValue("@Email_Enviado", o.Email_Enviado);
			com.ExecuteNonQuery();
		}
		catch { throw; }
	}
    /// <summary>
    /// Same insert as setSaidaNFe but into NFCe_Saidas, whose columns carry NFCe names (NFCe,
    /// Numero_NFCe, Xml_NFCe, Xml_cancNFCe, XML_retCancNFCe); the VALUES list keeps the NFe
    /// parameter names so the output of getParameters binds unchanged.
    /// </summary>
    public static void setSaidaNFCe(NFe_Saida_Dados o, SqlTransaction tran)
    {
        try
        {
            SqlCommand com = new SqlCommand(
                    @"INSERT INTO NFCe_Saidas 
                        (NFCe, Numero_NFCe, Numero_Lote, Numero_Recibo, Data_Recebimento, 
                        Hora_Recebimento, Tipo_Ambiente, Versao_Aplicativo_RF, CStatus, 
                        Descricao_Status,
                        c_UF_Enviada, Xml_NFCe, Protocolo_Autorizacao, Nota_Cancelada,
                        Data_Cancelamento, Hora_Cancelamento, Protocolo_Cancelamento,
                        Xml_cancNFCe, XML_retCancNFCe, Xml_Autorizacao, Digest_Value,
                        Email_Enviado, Data_Saida)
                    VALUES (@NFe, @Numero_Nota, @Numero_Lote, @Numero_Recibo, @Data_Recebimento, 
                        @Hora_Recebimento, @Tipo_Ambiente, @Versao_Aplicativo_RF, @CStatus, 
                        @Descricao_Status,
                        @c_UF_Enviada, @Xml_NFe, @Protocolo_Autorizacao, @Nota_Cancelada,
                        @Data_Cancelamento, @Hora_Cancelamento, @Protocolo_Cancelamento,
                        @Xml_cancNFe, @XML_retCancNFe, @Xml_Autorizacao, @Digest_Value,
                        @Email_Enviado, @Data_Saida)"
,
                    tran.Connection, tran);
            com.Parameters.AddRange(getParameters(o));
            com.Parameters.AddWithValue("@Email_Enviado", o.Email_Enviado);
            com.ExecuteNonQuery();
        }
        catch { throw; }
    }
    /// <summary>
    /// Inserts into NFe_Entradas, which has no Email_Enviado column, so only the shared parameters
    /// are bound; the object's Data_Saida value is stored as Data_Emissao.
    /// </summary>
    public static void setEntrada(NFe_Saida_Dados o, SqlTransaction tran)
	{
		try
		{
			SqlCommand com = new SqlCommand(
                    @"INSERT INTO NFe_Entradas 
                        (NFe, Numero_Nota, Numero_Lote, Numero_Recibo, Data_Recebimento, 
                        Hora_Recebimento, Tipo_Ambiente, Versao_Aplicativo_RF, CStatus, 
                        Descricao_Status,
                        c_UF_Enviada, Xml_NFe, Protocolo_Autorizacao, Nota_Cancelada,
                        Data_Cancelamento, Hora_Cancelamento, Protocolo_Cancelamento,
                        Xml_cancNFe, XML_retCancNFe, Xml_Autorizacao, Digest_Value, Data_Emissao)
                    VALUES (@NFe, @Numero_Nota, @Numero_Lote, @Numero_Recibo, @Data_Recebimento, 
                        @Hora_Recebimento, @Tipo_Ambiente, @Versao_Aplicativo_RF, @CStatus, 
                        @Descricao_Status,
                        @c_UF_Enviada, @Xml_NFe, @Protocolo_Autorizacao, @Nota_Cancelada,
                        @Data_Cancelamento, @Hora_Cancelamento, @Protocolo_Cancelamento,
                        @Xml_cancNFe, @XML_retCancNFe, @Xml_Autorizacao, @Digest_Value, @Data_Saida)"
,
					tran.Connection, tran);
			com.Parameters.AddRange(getParameters(o));
			com.ExecuteNonQuery();
		}
		catch { throw; }
	}
    /// <summary>
    /// Overwrites every column of the NFe_Saidas row whose NFe equals Chave_NFe; the key itself is
    /// not changed, and when no row has that key nothing is updated and no error is raised.
    /// </summary>
    public static void upSaidaNFe(NFe_Saida_Dados o, SqlTransaction tran)
	{
		try
		{
			SqlCommand com = new SqlCommand(
                    @"UPDATE NFe_Saidas SET Numero_Nota = @Numero_Nota, 
                        Numero_Lote = @Numero_Lote, Numero_Recibo = @Numero_Recibo, 
                        Data_Recebimento = @Data_Recebimento, 
                        Hora_Recebimento = @Hora_Recebimento, Tipo_Ambiente = @Tipo_Ambiente, 
                        Versao_Aplicativo_RF = @Versao_Aplicativo_RF, CStatus = @CStatus, 
                        Descricao_Status = @Descricao_Status,
                        c_UF_Enviada = @c_UF_Enviada, Xml_NFe = @Xml_NFe, 
                        Protocolo_Autorizacao = @Protocolo_Autorizacao, 
                        Nota_Cancelada = @Nota_Cancelada,
                        Data_Cancelamento = @Data_Cancelamento, Hora_Cancelamento = @Hora_Cancelamento, 
                        Protocolo_Cancelamento = @Protocolo_Cancelamento,
                        Xml_cancNFe = @Xml_cancNFe, XML_retCancNFe = @XML_retCancNFe, 
                        Xml_Autorizacao = @Xml_Autorizacao, Digest_Value = @Digest_Value,
                        Email_Enviado = @Email_Enviado, Data_Saida = @Data_Saida
                        WHERE (NFe = @NFe)"
,
					tran.Connection, tran);
			com.Parameters.AddRange(getParameters(o));
            com.Parameters.AddWithValue("@Email_Enviado", o.Email_Enviado);
			com.ExecuteNonQuery();
		}
		catch { throw; }
	}
    public static void upSaidaNFCe(NFe_Saida_Dados o, SqlTransaction tran)
    {
        try
        {
            SqlCommand com = new SqlCommand(
                    @"UPDATE NFCe_Saidas SET Numero_NFCe = @Numero_Nota, 
                        Numero_Lote = @Numero_Lote, Numero_Recibo = @Numero_Recibo, 
                        Data_Recebimento = @Data_Recebimento, 
                        Hora_Recebimento = @Hora_Recebimento, Tipo_Ambiente = @Tipo_Ambiente, 
                        Versao_Aplicativo_RF = @Versao_Aplicativo_RF, CStatus = @CStatus, 
                        Descricao_Status = @Descricao_Status,
                        c_UF_Enviada = @c_UF_Enviada, Xml_NFCe = @Xml_NFe, 
                        Protocolo_Autorizacao = @Protocolo_Autorizacao, 
                        Nota_Cancelada = @Nota_Cancelada,
                        Data_Cancelamento = @Data_Cancelamento, Hora_Cancelamento = @Hora_Cancelamento, 
                        Protocolo_Cancelamento = @Protocolo_Cancelamento,
                        Xml_cancNFCe = @Xml_cancNFe, XML_retCancNFCe = @XML_retCancNFe, 
                        Xml_Autorizacao = @Xml_Autorizacao, Digest_Value = @Digest_Value,
                        Email_Enviado = @Email_Enviado, Data_Saida = @Data_Saida
                        WHERE (NFCe = @NFe)"
,
                    tran.Connection, tran);
            com.Parameters.AddRange(getParameters(o));
            com.Parameters.AddWithValue("@Email_Enviado", o.Email_Enviado);
            com.ExecuteNonQuery();
        }
        catch { throw; }
    }
    /// <summary>
    /// Moves an NFCe_Saidas row to a new key by rewriting its NFCe column; zero rows change when
    /// chaveAntiga is absent. Because it runs in the caller's transaction, the rename commits or
    /// rolls back together with the caller's other steps.
    /// </summary>
    public static void upChaveAcessoNFCe(string chaveAntiga, string chaveNova, SqlTransaction tran)
    {
        try
        {
            SqlCommand com = new SqlCommand(
                    @"UPDATE NFCe_Saidas SET NFCe = @NFCeNova
                        WHERE (NFCe = @NFCeAntiga)"
,
                    tran.Connection, tran);
            com.Parameters.AddWithValue("@NFCeNova", chaveNova);
            com.Parameters.AddWithValue("@NFCeAntiga", chaveAntiga);
            com.ExecuteNonQuery();
        }
        catch { throw; }
    }
    /// <summary>
    /// Overwrites an NFe_Entradas row by key, writing Data_Saida into Data_Emissao; unlike the
    /// saida updates it sets no Email_Enviado.
    /// </summary>
    public static void upEntradaNFe(NFe_Saida_Dados o, SqlTransaction tran)
	{
		try
		{
			SqlCommand com = new SqlCommand(
                    @"UPDATE NFe_Entradas SET Numero_Nota = @Numero_Nota, 
                        Numero_Lote = @Numero_Lote, Numero_Recibo = @Numero_Recibo, 
                        Data_Recebimento = @Data_Recebimento, 
                        Hora_Recebimento = @Hora_Recebimento, Tipo_Ambiente = @Tipo_Ambiente, 
                        Versao_Aplicativo_RF = @Versao_Aplicativo_RF, CStatus = @CStatus, 
                        Descricao_Status = @Descricao_Status,
                        c_UF_Enviada = @c_UF_Enviada, Xml_NFe = @Xml_NFe, 
                        Protocolo_Autorizacao = @Protocolo_Autorizacao, 
                        Nota_Cancelada = @Nota_Cancelada,
                        Data_Cancelamento = @Data_Cancelamento, Hora_Cancelamento = @Hora_Cancelamento, 
                        Protocolo_Cancelamento = @Protocolo_Cancelamento,
                        Xml_cancNFe = @Xml_cancNFe, XML_retCancNFe = @XML_retCancNFe, 
                        Xml_Autorizacao = @Xml_Autorizacao, Digest_Value = @Digest_Value,
                        Data_Emissao = @Data_Saida
                        WHERE (NFe = @NFe)"
,
					tran.Connection, tran);
			com.Parameters.AddRange(getParameters(o));
			com.ExecuteNonQuery();
		}
		catch { throw; }
	}
	/// <summary>
	/// Returns true when NFe_Saidas has no row with this key and false when one or more exist.
	/// </summary>
	public static bool valSaidaNFe(string nfe, SqlTransaction tran)
	{
		bool r = false;
		try
		{
			SqlCommand com = new SqlCommand(
                    @"SELECT ISNULL(COUNT(NFe), 0) AS Expr1 FROM 
                    NFe_Saidas WHERE (NFe = @NFe)"
,
					tran.Connection, tran);
			com.Parameters.AddWithValue("@NFe", nfe);
			// The COUNT result is turned into a string and parsed as short, so a count above 32767
			// would throw OverflowException instead of returning.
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
    /// Same absence check as valSaidaNFe, run against NFCe_Saidas on its NFCe column.
    /// </summary>
    public static bool valSaidaNFCe(string nfce, SqlTransaction tran)
    {
        bool r = false;
        try
        {
            SqlCommand com = new SqlCommand(
                    @"SELECT ISNULL(COUNT(NFCe), 0) AS Expr1 FROM 
                    NFCe_Saidas WHERE (NFCe = @NFCe)"
,
                    tran.Connection, tran);
            com.Parameters.AddWithValue("@NFCe", nfce);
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
    /// Same absence check, run against NFe_Entradas.
    /// </summary>
    public static bool valEntradaNFe(string nfe, SqlTransaction tran)
	{
		bool r = false;
		try
		{
			SqlCommand com = new SqlCommand(
                    @"SELECT  ISNULL(COUNT(NFe), 0) AS Expr1 FROM 
                    NFe_Entradas WHERE (NFe = @NFe)"
, 
					tran.Connection, tran);
			com.Parameters.AddWithValue("@NFe", nfe);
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
	/// Reads the row by ordinal position, never by column name, so every SELECT that uses it must
	/// list its columns in this exact order, with the key at index 0 and the date at index 21.
	/// Reading by position is what lets the NFCe and entrada queries, whose column names differ,
	/// map onto the same properties.
	/// </summary>
	private static NFe_Saida_Dados fill(SqlDataReader dr)
	{
		NFe_Saida_Dados d = new NFe_Saida_Dados();
		d.Chave_NFe = dr[0].ToString();
		// A DBNull turns into an empty string through ToString, which int.Parse rejects with
		// FormatException; the same holds for Tipo_Ambiente and CStatus below.
		d.Num_NFe = int.Parse(dr[1].ToString());
		d.Num_Lote = dr[2].ToString();
		d.Num_Recibo = dr[3].ToString();
		// A null Data_Recebimento becomes 1 January 1900, and Data_Cancelamento gets the same
		// default below; non-null dates round-trip through ToString and DateTime.Parse under the
		// current culture.
		d.Data_Recebimento = (dr[4] == DBNull.Value) ? new DateTime(1900, 1, 1) : DateTime.Parse(dr[4].ToString());
		d.Hora_Recebimento = dr[5].ToString();
		d.Tipo_Ambiente = int.Parse(dr[6].ToString());
		d.Versao_Aplicativo_RF = dr[7].ToString();
		d.CStatus = int.Parse(dr[8].ToString());
		d.Descricao_Status = dr[9].ToString();
		d.UF_Enviada = dr[10].ToString();
		d.XML_NFe = dr[11].ToString();
		d.Protocolo_Autorizacao = dr[12].ToString();
		// A bit column reads back as a bool whose text is True or False, which bool.Parse accepts;
		// a null here would throw.
		d.Nota_Cancelada = bool.Parse(dr[13].ToString());
		d.Data_Cancelamento = (dr[14] == DBNull.Value) ? new DateTime(1900, 1, 1) : DateTime.Parse(dr[14].ToString());
		d.Hora_Cancelamento = dr[15].ToString();
		d.Protocolo_Cancelamento = dr[16].ToString();
		d.Xml_cancNFe = dr[17].ToString();
		d.XML_retCancNFe = dr[18].ToString();
		d.Xml_Autorizacao = dr[19].ToString();
		d.Digest_Value = dr[20].ToString();
		// Index 21 is Data_Saida for the saida tables and Data_Emissao for NFe_Entradas; when it
		// is null, Data_Saida is not assigned and keeps whatever value NFe_Saida_Dados gives it on
		// construction.
		object o = dr[21];
		if (o != DBNull.Value)
		{
			d.Data_Saida = DateTime.Parse(o.ToString());
		}
		return d;
	}
	/// <summary>
	/// Reads one NFe_Saidas row on its own connection, outside any transaction. When no row
	/// matches, the freshly constructed NFe_Saida_Dados is returned, so a miss shows up as an
	/// object with default fields rather than as null.
	/// </summary>
	public static NFe_Saida_Dados getSaidaNFe(string nfe)
	{
		NFe_Saida_Dados d = new NFe_Saida_Dados();
		SqlDataReader dr = null;
		using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
		{
			try
			{
				SqlCommand com = new SqlCommand(
                        @"SELECT NFe, Numero_Nota, Numero_Lote, Numero_Recibo, 
                        Data_Recebimento, 
                        Hora_Recebimento, Tipo_Ambiente, Versao_Aplicativo_RF, CStatus, 
                        Descricao_Status,
                        c_UF_Enviada, Xml_NFe, Protocolo_Autorizacao, Nota_Cancelada,
                        Data_Cancelamento, Hora_Cancelamento, Protocolo_Cancelamento,
                        Xml_cancNFe, XML_retCancNFe, Xml_Autorizacao, Digest_Value,
                        Data_Saida, Email_Enviado
                        FROM NFe_Saidas 
                        WHERE (NFe = @NFe)"
,
						conn);
				com.Parameters.AddWithValue("@NFe", nfe);
				conn.Open();
				// CloseConnection makes closing the reader also close the connection; the finally
				// block closes both anyway, and the second Close does no harm.
				dr = com.ExecuteReader(CommandBehavior.CloseConnection);
				// The break limits the loop to at most one pass, so only the first matching row is
				// used.
				while (dr.Read())
				{
					d = fill(dr);
                    // Email_Enviado sits at index 22, past the columns fill reads, because fill is
                    // shared with getEntradaNFe, whose table has no such column.
                    d.Email_Enviado = bool.Parse(dr[22].ToString());
					break;
				}
			}
			catch { throw; }
			finally
			{
				// The null check covers a failure before ExecuteReader returns, such as an
				// exception from Open.
				if (dr != null)
					dr.Close();
				conn.Close();
			}
		}
		return d;
	}
    /// <summary>
    /// Same as getSaidaNFe but against NFCe_Saidas; the NFCe-named columns are selected in the same
    /// positions, so fill maps them onto the NFe-named properties.
    /// </summary>
    public static NFe_Saida_Dados getSaidaNFCe(string nfce)
    {
        NFe_Saida_Dados d = new NFe_Saida_Dados();
        SqlDataReader dr = null;
        using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
        {
            try
            {
                SqlCommand com = new SqlCommand(
                        @"SELECT NFCe, Numero_NFCe, Numero_Lote, Numero_Recibo, 
                        Data_Recebimento, 
                        Hora_Recebimento, Tipo_Ambiente, Versao_Aplicativo_RF, CStatus, 
                        Descricao_Status,
                        c_UF_Enviada, Xml_NFCe, Protocolo_Autorizacao, Nota_Cancelada,
                        Data_Cancelamento, Hora_Cancelamento, Protocolo_Cancelamento,
                        Xml_cancNFCe, XML_retCancNFCe, Xml_Autorizacao, Digest_Value,
                        Data_Saida, Email_Enviado FROM NFCe_Saidas 
                        WHERE (NFCe = @NFCe)"
,
                        conn);
                com.Parameters.AddWithValue("@NFCe", nfce);
                conn.Open();
                dr = com.ExecuteReader(CommandBehavior.CloseConnection);
                while (dr.Read())
                {
                    d = fill(dr);
                    d.Email_Enviado = bool.Parse(dr[22].ToString());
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
    /// <summary>
    /// Reads one NFe_Entradas row: Data_Emissao at index 21 lands in Data_Saida through fill, and
    /// Email_Enviado is never read, so it keeps its default.
    /// </summary>
    public static NFe_Saida_Dados getEntradaNFe(string nfe)
	{
		NFe_Saida_Dados d = new NFe_Saida_Dados();
		SqlDataReader dr = null;
		using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
		{
			try
			{
				SqlCommand com = new SqlCommand(
                        @"SELECT NFe, Numero_Nota, Numero_Lote, Numero_Recibo, 
                        Data_Recebimento, 
                        Hora_Recebimento, Tipo_Ambiente, Versao_Aplicativo_RF, CStatus, 
                        Descricao_Status,
                        c_UF_Enviada, Xml_NFe, Protocolo_Autorizacao, Nota_Cancelada,
                        Data_Cancelamento, Hora_Cancelamento, Protocolo_Cancelamento,
                        Xml_cancNFe, XML_retCancNFe, Xml_Autorizacao, Digest_Value, Data_Emissao 
                        FROM NFe_Entradas 
                        WHERE (NFe = @NFe)"
                        ,
						conn);
				com.Parameters.AddWithValue("@NFe", nfe);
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
