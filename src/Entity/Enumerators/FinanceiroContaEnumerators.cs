namespace Entity.Enumerators.FinanceiroContaEnumerators
{
    public static class AdministradoraCartaoEnumerators
    {
        /// <summary>
        /// Filtro da busca de administradoras pelo tipo Pix.
        /// </summary>
        public enum FiltrarTipoPix
        {
            Todos,
            Pix,
        }
    }
}
