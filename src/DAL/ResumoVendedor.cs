/*
 * Gives per-salesperson sales figures for branch 1 over a date range. listResumoVendedor lists the
 * distinct salespeople, with code and nickname, that have VND movements in the period.
 * getTotalVendaPorVend sums one salesperson's net value over VND and DEV movements. Errors are
 * shown in a message box rather than thrown, and each method then returns whatever it had built,
 * so callers cannot tell a failure from an empty result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DAL
{
    public class ResumoVendedor
    {
        /// <summary>
        /// Filial is bound to 1 and Tipo to VND, so only sales of that branch name a salesperson.
        /// If short.Parse throws on a code that does not fit, the message is shown and the rows
        /// read so far are returned.
        /// </summary>
        public List<BLL.ResumoVendedor> listResumoVendedor(DateTime datain, DateTime datafn)
        {
            List<BLL.ResumoVendedor> lst = new List<BLL.ResumoVendedor>();
            string scon = Dados.StringDeConexao;
            SqlConnection ocon = new SqlConnection(scon);
            SqlDataReader odr = null;
            SqlCommand ocom = ocon.CreateCommand();
            String mysql = "SELECT DISTINCT Mov_Produtos.Vendedor1, Funcionarios.Apelido " +
                           "FROM Mov_Produtos INNER JOIN Funcionarios ON " +
                           "Mov_Produtos.Vendedor1 = Funcionarios.Codigo WHERE " +
                           "(Mov_Produtos.Data BETWEEN @DataIN AND @DataFN) AND " +
                           "(Mov_Produtos.Filial = @Filial) AND (Mov_Produtos.Tipo_Movimento = @Tipo)";

            try
            {
                ocon.Open();
                ocom.CommandText = mysql;
                ocom.Parameters.AddWithValue("@DataIN", datain);
                ocom.Parameters.AddWithValue("@DataFN", datafn);
                ocom.Parameters.AddWithValue("@Filial", 1);
                ocom.Parameters.AddWithValue("@Tipo", "VND");
                odr = ocom.ExecuteReader();
                while (odr.Read())
                {
                    BLL.ResumoVendedor obj = new BLL.ResumoVendedor();
                    obj.CodigoVendedor = short.Parse(odr[0].ToString());
                    obj.Vendedor = odr[1].ToString();
                    lst.Add(obj);
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
            finally
            {
                ocon.Close();
            }
            return lst;

        }


        public static decimal getTotalVendaPorVend(DateTime datain, DateTime datafn, short funcionario)
        {
            decimal valor = 0;
            string scon = Dados.StringDeConexao;
            SqlConnection ocon = new SqlConnection(scon);
            SqlDataReader odr = null;
            SqlCommand ocom = ocon.CreateCommand();
            // Grouping by Vendedor1, Data, Filial and Tipo_Movimento yields one sum per day and
            // movement type, and the loop adds them together. For example, a VND group of 150 and
            // a group summing to -30 give 120, and with no matching rows the result stays 0.
            String mysql = "SELECT SUM(Valor_Saida - Valor_Entrada) AS Expr1 FROM Mov_Produtos GROUP BY " +
                           "Vendedor1, Data, Filial, Tipo_Movimento HAVING (Data BETWEEN @DataIN" +
                           " AND @DataFN) AND (Filial = @Filial) AND (Tipo_Movimento IN ('VND', " +
                           "'DEV')) AND (Vendedor1 = @Vendedor)";

            try
            {
                ocon.Open();
                ocom.CommandText = mysql;
                ocom.Parameters.AddWithValue("@DataIN", datain);
                ocom.Parameters.AddWithValue("@DataFN", datafn);
                ocom.Parameters.AddWithValue("@Filial", 1);
                ocom.Parameters.AddWithValue("@Vendedor", funcionario);
                odr = ocom.ExecuteReader();
                while (odr.Read())
                {
                    valor += Decimal.Parse(odr[0].ToString());
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }

            finally
            {
                ocon.Close();
            }

            return valor;
        }
    }
}
