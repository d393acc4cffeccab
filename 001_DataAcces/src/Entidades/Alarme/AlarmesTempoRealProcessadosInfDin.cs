/*
 * Holds one text entry linked by CODIGO_ALARMES_TEMPOREAL_PROC to a processed alarm, with
 * navigation back to it.
 */
namespace DataAcces.Entidades.Alarme
{
    public class AlarmesTempoRealProcessadosInfDin
    {
        public int CODIGO { get; set; }
        public int CODIGO_ALARMES_TEMPOREAL_PROC { get; set; }
        public string INFORMACAO { get; set; }
        public AlarmesTempoRealProcessados ALARMES_TEMPOREAL_PROCESSADOS { get; set; }
    }
}
