/*
 * Builds a fixed-width text file of 500-character lines at a fixed path for Banco do Brasil
 * billing. iniciarHeader must run first because it recreates the file and writes the header.
 * setCliente and setBoleta then append one detail line each. fecharTrailer closes the file with a
 * record count. Every field passes through formatField, which cleans, truncates and pads a value
 * to its exact width.
 */
using System;
using System.IO;
using BLL;

namespace pluginv3.BLL
{
    public class Cnab_BB
    {
        /// <summary>
        /// Every method opens this same path, so only one file can be generated at a time.
        /// </summary>
        private static string CAMINHO = "c:\\BancoBrasil\\bb.txt";

        /// <summary>
        /// Cleans, cuts and pads a value to exactly tamanho characters. For example,
        /// "12.345.678/0001-90" with the clear flag becomes "12345678000190", which fills 14
        /// exactly. completar_com must be a single character because it is parsed to a char.
        /// </summary>
        private static string formatField(string value, int tamanho, string completar_com, Boolean align_esq, Boolean caract_esp_clear) {

            // Only dots, slashes, hyphens and commas are removed, which strips document, CEP, date
            // and number punctuation.
            if (caract_esp_clear)
                value = value.Replace(".", string.Empty).Replace("/", string.Empty).Replace("-", string.Empty).Replace(",", string.Empty);

            // Longer values are cut from the right, so the leading characters are kept.
            if (value.Length > tamanho)
                value = value.Substring(0, tamanho);

            if (value.Length < tamanho) {
                // Left-aligned text is padded on the right. Right-aligned numbers are padded on
                // the left, so "5" at width 6 with "0" becomes "000005".
                if (align_esq)
                    value = value.PadRight(tamanho, char.Parse(completar_com));
                else
                    value = value.PadLeft(tamanho, char.Parse(completar_com));
            }


            return value;
        }
        private static void createFile() {
            // CreateText truncates any existing file, which discards output from an earlier run.
            StreamWriter sw = System.IO.File.CreateText(CAMINHO);            
            sw.Close();
        }
        public static void iniciarHeader() {

            createFile();

            StreamWriter writer = System.IO.File.AppendText(CAMINHO);
            string registro = "";

            // The header always takes its company data from the Filial record with id 1.
            Filial o = Filial.get(1);
                        
            // The widths add up to 4+14+30+452 = 500 characters.
            registro = "0002";
            registro += formatField(o.CNPJ, 14, " ", true, true);            
            registro += formatField(o.Nome, 30, " ", true, true);
            registro += formatField("0", 452, "0", true, false);

            writer.WriteLine(registro);
            
            writer.Close();
        }

        public static void fecharTrailer( int total_reg ) {

            // Adds 2 so that the header and trailer lines are counted too. For example, 3 detail
            // lines give 5, written as "000005".
            total_reg += 2;

            StreamWriter writer = System.IO.File.AppendText(CAMINHO);                        

            string registro = "99";

            registro += formatField(total_reg.ToString(), 6, "0", false, false);
            // The widths add up to 2+6+492 = 500 characters, matching the other line types.
            registro += formatField("0", 492, "0", true, false);


            writer.WriteLine(registro);
            writer.Close();
        }

        public static void setCliente(global::BLL.Fornecedor o) {

            StreamWriter writer = System.IO.File.AppendText(CAMINHO);            

            String registro = "02";

            // Any value other than "J" is written as type "01".
            if (o.Fisica_Juridica.Equals("J"))
                registro += "02";
            else
                registro += "01";

            registro += formatField(o.CNPJ, 14, " ", true, true);
            registro += formatField(o.Nome, 37, " ", true, false);
            registro += formatField(o.Endereco, 37, " ", true, false);
            registro += formatField(o.CEP, 8, " ", true, true);
            registro += formatField(o.Cidade, 15, " ", true, false);
            registro += formatField(o.Estado, 2, " ", true, false);
            // The remaining filler fields bring this line to 500 characters.
            registro += formatField(" ", 40, " ", true, false);
            registro += formatField("0", 10, " ", true, true);
            registro += formatField("0", 8, "0", true, false);
            registro += formatField("0", 100, "0", true, false);
            registro += formatField("0", 225, "0", true, false);

            writer.WriteLine(registro);            
            writer.Close();
        }

        public static void setBoleta( global::BLL.Contas_Receber o) {

            using (StreamWriter writer = System.IO.File.AppendText(CAMINHO))
            {

                String registro = "01";
                registro += formatField("0", 6, "0", true, false);
                registro += "17019";
                registro += formatField("0", 10, "0", true, false);
                // The right-aligned, zero-padded value is cleaned of punctuation first.
                registro += formatField(o.getNosso_Numero, 20, "0", false, true);
                registro += formatField(" ", 25, " ", true, false);
                registro += formatField("DM", 5, " ", true, false);
                registro += formatField(o.Emissao.ToShortDateString(), 8, "", true, true);
                registro += formatField(o.Vencimento.ToShortDateString(), 8, "", true, true);
                // Format "n" gives two decimals with group separators. Cleanup removes both
                // separators, so 1234.5 becomes "123450", padded to "0000000123450".
                registro += formatField(o.Valor.ToString("n"), 13, "0", false, true);
                registro += formatField("09", 5, " ", true, false);
                registro += formatField("0",13,"0",true,false);

                registro += "N";

                // Daily interest uses the same implied two-decimal encoding as Valor.
                registro += formatField(o.Juros_Dia.ToString("n"), 13, "0", false, true);
                registro += formatField(" ", 8, " ", true, false);
                registro += formatField(" ", 13, " ", true, false);
                registro += formatField(" ", 13, " ", true, false);
                registro += formatField(" ", 2, " ", true, false);
                registro += formatField("APOS O VENCIMENTO SUJEITO A PROTESTO", 40, " ", true, false);
                registro += formatField("1402439", 9, "0", false, true);
                registro += formatField("2", 1, "", true, false);
                registro += formatField(o.Data_Multa.ToShortDateString(), 8, " ", true, true);
                // The fine amount is encoded with implied decimals in the same way as Valor.
                registro += formatField(o.Multa.ToString("n"), 13, "0", false, true);
                registro += formatField(" ",9," ",true,false);
                registro += formatField(" ",2," ",true,false);
                registro += formatField(" ",14," ",true,false);
                registro += formatField(" ",37," ",true,false);
                registro += formatField("S",1," ",true,false);

                // The payer block is filled from the Fornecedor whose key is the receivable's
                // Cliente. It repeats setCliente's layout and adds Bairro.
                global::BLL.Fornecedor f = global::BLL.Fornecedor.getFornecedor(o.Cliente.ToString());

                if (f.Fisica_Juridica.Equals("J"))
                    registro += "02";
                else
                    registro += "01";

                registro += formatField(f.CNPJ, 14, " ", true, true);
                registro += formatField(f.Nome, 37, " ", true, false);
                registro += formatField(f.Endereco, 37, " ", true, false);
                registro += formatField(f.CEP, 8, " ", true, true);
                registro += formatField(f.Cidade, 15, " ", true, false);
                registro += formatField(f.Estado, 2, " ", true, false);
                registro += formatField(f.Bairro, 15, " ", true, false);
                registro += formatField(" ",25," ",true,false);
                registro += formatField(" ", 8, " ", true, false);
                registro += formatField(" ",13," ",true,false);

                registro += "07";
                registro += "00";

                registro += formatField(o.Seu_Numero, 15, " ", true, false);
                // The declared widths of all fields in this record add up to 500 characters.
                registro += formatField("0",1,"0",true,false);
            
                // Runs after the whole line is built and before it is written, once for each
                // boleto.
                o.upBolNossoNum();

                writer.WriteLine(registro);
                writer.Close();
            }
        }
    }
}
