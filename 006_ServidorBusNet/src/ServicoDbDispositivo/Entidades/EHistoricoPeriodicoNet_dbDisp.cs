namespace ServidorBusNet.ServicoDbDispositivo.Entidades
{
    /// <summary>
    /// Tipo do pacote recebido do dbDisp (chega como inteiro no JSON).
    /// </summary>
    public enum EHistoricoPeriodicoNet_dbDisp
    {
        HistoricoNet = 0,
        PeriodicoNet = 1,
        PeriodicoSemHistoricoNet = 2
    }
}
