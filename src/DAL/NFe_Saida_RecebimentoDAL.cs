/*
 * Loads the payment installments recorded for one outgoing sale, keyed by branch and sequence,
 * from Saidas_Recebimento into NFe_Saida_Recebimento objects. Both list methods open their own
 * connection, read every matching row through fill and return an empty list when nothing matches.
 * They differ only in whether rows are limited to Tipo P.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BLL;

namespace DAL
{
public class NFe_Saida_RecebimentoDAL
{
	/// <summary>
	/// Maps by position, so the SELECT column order must not change: Ordem becomes Parcela and
	/// Bom_Para becomes Vencimento. A null in any of the first five columns makes its Parse call
	/// throw.
	/// </summary>
	private static NFe_Saida_Recebimento fill(SqlDataReader dr)
	{
		NFe_Saida_Recebimento d = new NFe_Saida_Recebimento();
		d.Filial = short.Parse(dr[0].ToString());
		d.Sequencia = int.Parse(dr[1].ToString());
		d.Parcela = short.Parse(dr[2].ToString());
		d.Vencimento = DateTime.Parse(dr[3].ToString());
		d.Valor = decimal.Parse(dr[4].ToString());
		d.Tipo = dr[5].ToString();
		return d;
	}
	/// <summary>
	/// Returns only the rows whose Tipo equals P, a value passed as a parameter rather than written
	/// into the SQL text.
	/// </summary>
	public static List<NFe_Saida_Recebimento> listBySequencia(short filial, int seq)
	{
		List<NFe_Saida_Recebimento> l = new List<NFe_Saida_Recebimento>();
		SqlDataReader dr = null;
		using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
		{
			try
			{
				SqlCommand com = new SqlCommand(
                        @"SELECT Filial, Sequencia, Ordem, Bom_Para, Valor, Tipo
                        FROM Saidas_Recebimento 
                        WHERE (Filial = @Filial) AND (Sequencia =@Sequencia) AND (Tipo = @Tipo)"
,
						conn);
				com.Parameters.AddWithValue("@Filial", filial);
				com.Parameters.AddWithValue("@Sequencia", seq);
				com.Parameters.AddWithValue("@Tipo", "P");
				conn.Open();
				dr = com.ExecuteReader(CommandBehavior.CloseConnection);
				while (dr.Read())
				{
					l.Add(fill(dr));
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
		return l;
	}
    /// <summary>
    /// Same query without the Tipo filter, so rows of every type are returned, each one keeping its
    /// own Tipo.
    /// </summary>
    public static List<NFe_Saida_Recebimento> listComTipo(short filial, int seq)
    {
        List<NFe_Saida_Recebimento> l = new List<NFe_Saida_Recebimento>();
        SqlDataReader dr = null;
        using (SqlConnection conn = new SqlConnection(Dados.StringDeConexao))
        {
            try
            {
                SqlCommand com = new SqlCommand(
                        @"SELECT Filial, Sequencia, Ordem, Bom_Para, Valor, Tipo
                        FROM Saidas_Recebimento 
                        WHERE (Filial = @Filial) AND (Sequencia =@Sequencia)"
,
                        conn);
                com.Parameters.AddWithValue("@Filial", filial);
                com.Parameters.AddWithValue("@Sequencia", seq);
                conn.Open();
                dr = com.ExecuteReader(CommandBehavior.CloseConnection);
                while (dr.Read())
                {
                    l.Add(fill(dr));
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
        return l;
    }
}
}
