/*
 * Turns one processed GPS record and the FCV it belongs to into a VeiculoHistoricoMoovit. It then
 * stores that record in the shared Comp_ListaHistoricoMoovit dictionary, which has one entry per
 * vehicle code. The singleton keeps no state of its own. The dictionary write is done under
 * Comp_ListaHistoricoMoovit.SecaoCriticaDicHisotrico, and any other user of that dictionary has to
 * take the same lock.
 */
using System;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using ServidorBusNet.Compartilhados;

namespace ServidorBusNet.Threads.Moovit
{
    /// <summary>
    /// Guarda a última posição processada de cada veículo, com a sua FCV, para o serviço REST da Moovit (GetTempoReal).
    /// </summary>
    public class Thread_AcumulaHistoricoMoovit
    {
        static object s_LockInstancia = new object();
        private static Thread_AcumulaHistoricoMoovit s_Thread_AcumulaHistoricoMoovit;

        public static Thread_AcumulaHistoricoMoovit Instance
        {
            get
            {
                lock (s_LockInstancia)
                {
                    if (s_Thread_AcumulaHistoricoMoovit == null) s_Thread_AcumulaHistoricoMoovit = new Thread_AcumulaHistoricoMoovit();
                    return s_Thread_AcumulaHistoricoMoovit;
                }
            }
        }

        /// <summary>Troca a posição do veículo da FCV pela recebida, se for mais nova.</summary>
        public void RecebeHistorico(HistoricoBusNet historico, LinhaTabela linhaTabela)
        {
            // IndiceTerminalVigente is used directly as an index, so it must point inside
            // LinhasTerminais.
            int indice = linhaTabela.ControladorLinha.IndiceTerminalVigente;
            LinhaTerminal terminal = linhaTabela.LinhasTerminais[indice];
            // The current terminal may be the last one; then there is no next terminal.
            LinhaTerminal proximo = indice + 1 < linhaTabela.LinhasTerminais.Count ? linhaTabela.LinhasTerminais[indice + 1] : null;

            // Enlace uses the itinerary link identifier when it is present and non-empty.
            // Otherwise it is built from the terminal pair, for example "T1-T2".
            var veiculo = new VeiculoHistoricoMoovit
            {
                DataHora = historico.DataHora,
                Ordem = historico.IdentificadorVeiculo,
                Linha = historico.IdentificadorLinha,
                Latitude = historico.Latitude,
                Longitude = historico.Longitude,
                Velocidade = historico.Velocidade,
                SaidaPrevista = terminal.HORA_PREVISTA_SAIDA.GetValueOrDefault(),
                Descricao_Linha = linhaTabela.DESCRICAO_LINHA,
                Enlace = terminal.LinhasEnlaceItinerarios != null && !string.IsNullOrEmpty(terminal.LinhasEnlaceItinerarios.IDENTIFICADOR)
                    ? terminal.LinhasEnlaceItinerarios.IDENTIFICADOR : terminal.IDENTIFICADOR_TERMINAL + "-" + terminal.IDENTIFICADOR_PROXIMO_TERMINAL,
                // minutos da chegada prevista pelo tempo real em relação à planejada do próximo terminal
                DiferencaChegadaRealizada = proximo == null || !proximo.HORA_PREVISTA_CHEGADA.HasValue || historico.DataHoraPrevisaoChegada == DateTime.MinValue ? 0
                    : (int)Math.Round((historico.DataHoraPrevisaoChegada - proximo.HORA_PREVISTA_CHEGADA.Value).TotalMinutes)
            };

            lock (Comp_ListaHistoricoMoovit.SecaoCriticaDicHisotrico)
            {
                VeiculoHistoricoMoovit atual;
                // Keyed by vehicle, not by FCV. A record with an equal or newer DataHora replaces
                // the stored one, so a late, older packet cannot overwrite a newer position.
                if (!Comp_ListaHistoricoMoovit.DicHistoricoMoovit.TryGetValue(linhaTabela.CodigoVeiculo, out atual) || atual.DataHora <= veiculo.DataHora)
                    Comp_ListaHistoricoMoovit.DicHistoricoMoovit[linhaTabela.CodigoVeiculo] = veiculo;
            }
        }
    }
}
