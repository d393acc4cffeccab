/*
 * Three named options: history, periodic, and periodic without history.
 */
namespace DataAcces.Entidades.Historico
{
    public enum EHistoricoPeriodicoNet
    {
        HistoricoNet,
        PeriodicoNet,
        PeriodicoSemHistoricoNet
    }

}
