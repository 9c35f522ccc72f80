/*
 * Resolves a state and city into their codes, choosing the source by
 * ConfiguracaoPluginBLL.Integracao. Mode 0 reads NFe_CidadesDAL, except that state "EX" yields a
 * fixed foreign record. Mode 1 copies name, state and codes from CidadesBLL. Any other mode
 * returns an empty instance.
 */
using Entity;
using Entity.Enumerators;
using System;
using Util;

namespace BLL
{
    public class NFe_Cidades
    {
        public string Cidade { get; set; }
        public string UF { get; set; }
        public int Ordem { get; set; }
        public int Cod_UF { get; set; }
        public int Cod_Cidade { get; set; }

        /// <summary>
        /// Strings start empty and codes start at zero, which is exactly what get returns for an
        /// unknown integration mode.
        /// </summary>
        public NFe_Cidades()
        {
            Cidade = string.Empty;
            UF = string.Empty;
            Ordem = 0;
            Cod_UF = 0;
            Cod_Cidade = 0;
        }

        public static NFe_Cidades get(string uf, string cidade)
        {
            var integracao = ConfiguracaoPluginBLL.Integracao;
            if (integracao == 0)
            {
                if (uf.Equals("EX"))
                {
                    var _exterior = new NFe_Cidades()
                    {
                        Cidade = "EXTERIOR",
                        UF = "EX",
                        Cod_Cidade = 9999999,
                        Cod_UF = 99
                    };
                    return _exterior;
                }
                else
                    return DAL.NFe_CidadesDAL.get(uf, cidade);
            }
            else if (integracao == 1)
            {
                // Ordem is not copied in this mode and stays 0.
                var _nfeCidade = new NFe_Cidades();
                var _cidade = CidadesBLL.get(uf, cidade);

                _nfeCidade.Cidade = _cidade.Cidade;
                _nfeCidade.UF = _cidade.UF;
                _nfeCidade.Cod_Cidade = _cidade.Cod_Cidade;
                _nfeCidade.Cod_UF = _cidade.Cod_UF;
                
                return _nfeCidade;
            }

            return new NFe_Cidades();
        }

    }
}
