/*
 * Compares processed real-time alarm records by CODIGO alone, giving ascending order when passed
 * to a sort that takes an IComparer.
 */
using DataAcces.Entidades.Alarme;
using System.Collections.Generic;

namespace DataAcces.DAO
{
    public class OrdenaPorCodigo : IComparer<AlarmesTempoRealProcessadosInfDin>
    {
        public int Compare(AlarmesTempoRealProcessadosInfDin x, AlarmesTempoRealProcessadosInfDin y)
        {
            // Both arguments must be non-null, because CODIGO is read from each; equal codes
            // return 0.
            if (x.CODIGO < y.CODIGO)
                return -1;
            else if (x.CODIGO > y.CODIGO)
                return 1;
            else
                return 0;
        }
    }
}
