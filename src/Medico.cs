/*
 * Plain data holder with three string properties and the int Retorno.
 */
namespace Ralsarex.ZalviDex
{
    public class Medico
    {
        public string NomeMedico { get; set; }
        public string CRMMedico { get; set; }
        public string EspecialidadeMedicoCFM { get; set; }
        public int Retorno { get; set; }
    }
}
