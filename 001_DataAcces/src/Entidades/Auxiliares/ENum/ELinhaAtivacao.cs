namespace DataAcces.Entidades.Auxiliares.ENum
{

    public enum ELinhaAtivacao
    {
        stInativa,
        stAtivando,
        stAtivada,

        // nomes com que o processamento se refere à FCV ativada
        ItinerarioPontoTerminal = stAtivada,
        EAtivadaRelatorioEvento = stAtivada,
        TerminalOrigem = stAtivada
    }

    public enum EAlarmeCodigoEvento
    {
        Planejamento_ETA_ChegadaAtrasada = 11
    }

}
