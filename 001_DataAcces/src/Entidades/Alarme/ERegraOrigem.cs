/*
 * Names the rule an alarm came from, each with a fixed numeric code.
 */
namespace DataAcces.Entidades.Alarme
{
    public enum ERegraOrigem
    {                        
        /// <summary>
        /// Codes are explicit and non-contiguous (14, 15 and 17 are skipped), so a stored integer
        /// must match these numbers exactly; an unlisted number still casts but equals no member.
        /// </summary>
        QuebraItinerario = 9,
        ChegadaAdiantada = 10,
        ChegadaAtrasada = 11,
        SaidaAdiantada = 12,
        SaidaAtrasada = 13,
        Comboio = 16,
        SupressaoDeViagem = 18,
        RotogramaVelociadeComChuva = 19,
        RotogramaVelociadeSemChuva = 20,
        RotogramaParadaIndevida = 21,
        RotogramaRestricaoDeHorario = 22,
        QuebraDePlanejamento = 23,
        AtrasoOperacao = 24,
        FormacaoComboio = 25,
        SaidaNaoRealizada = 26,
    }
}
