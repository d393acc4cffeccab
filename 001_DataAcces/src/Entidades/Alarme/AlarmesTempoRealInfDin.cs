/*
 * Holds one text entry, INFORMACAO, linked by CODIGO_ALARMES_TEMPOREAL to its real-time alarm
 * record.
 */
namespace DataAcces.Entidades.Alarme
{
    public class AlarmesTempoRealInfDin
    {

        public int CODIGO { get; set; }
        public int CODIGO_ALARMES_TEMPOREAL { get; set; }
        public string INFORMACAO { get; set; }
        public AlarmesTempoReal ALARMES_TEMPOREAL { get; set; }
    }
}
