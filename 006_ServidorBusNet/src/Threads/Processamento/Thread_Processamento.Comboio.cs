/*
 * Detects convoys, meaning two lines running together along the same itinerary, for one line at a
 * time. ValidarComboio groups the line's unprocessed history points by terminal register code and,
 * for each group, takes a time window. It then compares those points with the matching points of
 * each other candidate line. A pair of points counts as a convoy when both the straight-line
 * distance and the distance along the itinerary are within the configured tolerance. A convoy can
 * queue an alarm on ControladorLinha.AlarmesAcumulados and can send or withdraw a display command
 * to both vehicles. TryDistanciaItiPorRef and TryGetDistanciaItinerario turn a point's projection
 * onto the itinerary into a distance, and the history entries are finally marked PROCESSADO = "T".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServidorBusNet.Config;
using ServidorBusNet.Compartilhados.Metodos;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.Comando;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Auxiliares;
using Dalnolia.Core.ConnectionMQ;
using Dalnolia.Core.Utils.Extensions;
using Dalnolia.Core.Utils;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.Alarme;

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        /// <summary>
        /// Runs once per processing pass for a line. It reads and mutates state shared with the
        /// candidate lines: the LINHAS_COMBOIO strings on history entries, FormouComboio,
        /// DataHoraEnviouComandoComboio and AlarmesAcumulados. Any exception is logged and
        /// swallowed. In that case the PROCESSADO flags may be left partly unchanged, and those
        /// points are picked up again on the next call.
        /// </summary>
        private void ValidarComboio(LinhaTabela Linha)
        {
            // Trecho de composição não pode realizar os processamentos baseado na DataHora anterior em aberto pois além da lógica de comboio não ser reexecultável, o processamento do historico somente é realizado quando da ativação da rota
            if (Linha.DATA_HORA_ATIVACAO.GetValueOrDefault() == DateTime.MinValue)
                return;

            // Everything below runs inside this try, so a failure in a helper, a lookup or a
            // command send stops the rest of the comparison for this call.
            try
            {
                // Set once a display command has been sent in this call. From then on, no further
                // send or release is attempted for any other pair in the same call.
                bool encontrouObjetivo = false;
                // Marks the two cases with nothing to compare: the line is inside a terminal, or
                // there are no candidate lines. In both cases every "F" history entry is still
                // flipped to "T" at the end.
                bool encontrouErroEntendimentoTest = false;

                // Filled by GetLinhasPossiveis with the other lines to be compared against this
                // one.
                List<LinhaTabela> LinhasPossiveis;
                // One entry per terminal register code that has at least two points. Each entry
                // holds that group's terminal, next terminal, itinerary and first/last DATA_HORA
                // window.
                List<THistoricoDistinct> ListaHistoricoDistinct = new List<THistoricoDistinct>();

                //Se for fora de terminal, processa
                if (!Linha.ControladorLinha.DentroTerminal)
                {
                    // Only runs when the line is outside a terminal. Its result decides whether
                    // the comparison runs at all.
                    GetLinhasPossiveis(out LinhasPossiveis, Linha);

                    //Se tem linhas obtendo algo no mesmo itinerario nos ultimos ContadoresAcesso
                    if (LinhasPossiveis.Count > 0)
                    {
                        //Linhas históricos com o mesmo return da para frente
                        List<LinhasHistorico> LinhasHistoricoFiltroLinhaAtual = Linha.ControladorLinha.LinhasHistoricosComboio
                            .Where(lh => lh.PROCESSADO == "F"
                                      && lh.CODIGO_REGISTRO_TERMINAL != 0
                                      && lh.DENTRO_TERMINAL != "T"
                                      && lh.DENTRO_ITINERARIO)
                            .ToList();

                        // Distinct register codes, in order of first appearance. Each code becomes
                        // at most one THistoricoDistinct window.
                        IEnumerable<int> ListaCodigoRG = LinhasHistoricoFiltroLinhaAtual.Select(p => p.CODIGO_REGISTRO_TERMINAL).Distinct();

                        // A code with a single point is skipped, because it cannot form a window
                        // of two timestamps.
                        foreach (int itemCodigoRG in ListaCodigoRG)
                        {
                            List<LinhasHistorico> LinhasHistoricoFiltroLinhaAtualCodigoRG = LinhasHistoricoFiltroLinhaAtual.Where(lhf => lhf.CODIGO_REGISTRO_TERMINAL == itemCodigoRG).ToList();

                            //Somente se tem mais de um ponto coletado
                            if (LinhasHistoricoFiltroLinhaAtualCodigoRG.Count > 1)
                            {
                                //Para linha atual
                                LinhasHistorico FirstLHFLinhaAtualCodigoRg = LinhasHistoricoFiltroLinhaAtualCodigoRG.First();

                                // DataHoraIni and DataHoraFim come from the first and last entries
                                // of the group in list order. Terminal, next terminal and
                                // itinerary are copied from the first entry only.
                                THistoricoDistinct HistoricoDistinct = new THistoricoDistinct();
                                HistoricoDistinct.DataHoraIni = FirstLHFLinhaAtualCodigoRg.DATA_HORA;
                                HistoricoDistinct.IdentificadorTerminal = FirstLHFLinhaAtualCodigoRg.IDENTIFICADOR_TERMINAL;
                                HistoricoDistinct.IdentificadorTerminalProximo = FirstLHFLinhaAtualCodigoRg.IDENTIFICADOR_PROXIMO_TERMINAL;
                                HistoricoDistinct.IdentificadorItinerario = FirstLHFLinhaAtualCodigoRg.IDENTIFICADOR_ITINERARIO;
                                HistoricoDistinct.CodigoRegistroTerminal = FirstLHFLinhaAtualCodigoRg.CODIGO_REGISTRO_TERMINAL;

                                //Para linha atual
                                LinhasHistorico LastLHFLinhaAtualCodigoRg = LinhasHistoricoFiltroLinhaAtualCodigoRG.Last();

                                // Example: a group with points at 10:00:05, 10:00:35 and 10:01:05
                                // gives the window 10:00:05–10:01:05. The window is added to the
                                // list only after both ends are set.
                                HistoricoDistinct.DataHoraFim = LastLHFLinhaAtualCodigoRg.DATA_HORA;
                                ListaHistoricoDistinct.Add(HistoricoDistinct);
                            }
                        }

                        // For each window, the current line's points are selected again by
                        // terminal, next terminal, itinerary and time range rather than by
                        // register code. A point from another code that shares these values and
                        // falls inside the window is therefore included.
                        foreach (THistoricoDistinct itemListaHistoricoDistinct in ListaHistoricoDistinct)
                        {
                            List<LinhasHistorico> LinhasHistoricoFiltroLinhaAtualCodigoRG =
                                LinhasHistoricoFiltroLinhaAtual.Where
                                (lhf => lhf.IDENTIFICADOR_TERMINAL == itemListaHistoricoDistinct.IdentificadorTerminal
                                     && lhf.IDENTIFICADOR_PROXIMO_TERMINAL == itemListaHistoricoDistinct.IdentificadorTerminalProximo
                                     && lhf.IDENTIFICADOR_ITINERARIO == itemListaHistoricoDistinct.IdentificadorItinerario
                                     && lhf.DATA_HORA >= itemListaHistoricoDistinct.DataHoraIni
                                     && lhf.DATA_HORA <= itemListaHistoricoDistinct.DataHoraFim).ToList();

                            //Para cada linha possivel que tem o mesmo grupo historico e agora todos historicos estao entre DataHoraIni e DataHoraFim
                            foreach (LinhaTabela LinhaFiltrada in LinhasPossiveis)
                            {
                                // The candidate's points matching the same terminal pair,
                                // itinerary and window. PROCESSADO is not checked on this side, so
                                // points the other line has already processed still take part.
                                // DENTRO_ITINERARIO is required, as it is on the current line's
                                // side.
                                List<LinhasHistorico> LinhasHistoricoFiltroLinhaFiltrada =
                                    LinhaFiltrada.ControladorLinha.LinhasHistoricosComboio.Where
                                    (lhf => lhf.IDENTIFICADOR_TERMINAL == itemListaHistoricoDistinct.IdentificadorTerminal
                                         && lhf.IDENTIFICADOR_PROXIMO_TERMINAL == itemListaHistoricoDistinct.IdentificadorTerminalProximo
                                         && lhf.IDENTIFICADOR_ITINERARIO == itemListaHistoricoDistinct.IdentificadorItinerario
                                         && lhf.DENTRO_ITINERARIO
                                         && lhf.DATA_HORA >= itemListaHistoricoDistinct.DataHoraIni
                                         && lhf.DATA_HORA <= itemListaHistoricoDistinct.DataHoraFim).ToList();

                                //Para cada posição da linha que possui o mesmo grupo
                                foreach (LinhasHistorico itemListaHistoricoFiltroLinhaAtual in LinhasHistoricoFiltroLinhaAtualCodigoRG)
                                {
                                    #region Nova Quase Confluencia

                                    // The current line's terminal for this point. Its Indice is
                                    // later stored on the alarm, and without itinerary coordinates
                                    // no comparison is possible for the point.
                                    LinhaTerminal LinhaTerminalAtualItemLHFL = Linha.LinhasTerminais.FirstOrDefault(x => x.CODIGO == itemListaHistoricoFiltroLinhaAtual.CODIGO_REGISTRO_TERMINAL);
                                    if (LinhaTerminalAtualItemLHFL != null)
                                    {
                                        // An empty coordinate list would make every itinerary
                                        // distance lookup fail, so the point is skipped entirely.
                                        if (LinhaTerminalAtualItemLHFL.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas.Count > 0)
                                        {
                                            // Timestamp of the current line's point. The
                                            // candidate's points are matched against it, and it is
                                            // stamped on commands and alarms.
                                            DateTime DataHora = itemListaHistoricoFiltroLinhaAtual.DATA_HORA;

                                            // LATITUDE and LONGITUDE are stored as integers scaled
                                            // by 1,000,000. They are divided back before the
                                            // straight-line distance call.
                                            GLatLng itemHFLAtualGLatLng = new GLatLng();
                                            itemHFLAtualGLatLng.Lat = itemListaHistoricoFiltroLinhaAtual.LATITUDE / 1000000d;
                                            itemHFLAtualGLatLng.Lng = itemListaHistoricoFiltroLinhaAtual.LONGITUDE / 1000000d;

                                            //Para cada posição reportada pela Linha a ser analisada que esteja dentro do tempo relativo ao ponto da linha atual
                                            List<LinhasHistorico> LinhasHistoricoFiltroLinhaFiltradaDataHoraAtualLinhaHFL = LinhasHistoricoFiltroLinhaFiltrada.Where
                                            (lhf => lhf.DATA_HORA >= DataHora.Subtract(Linha.ConfiguracoesPadroes.BUS_COMBOIO_TOLER_TEMPO.GetValueOrDefault())
                                                 && lhf.DATA_HORA <= DataHora.Add(Linha.ConfiguracoesPadroes.BUS_COMBOIO_TOLER_TEMPO.GetValueOrDefault())).ToList();
                                            // BUS_COMBOIO_TOLER_TEMPO is a nullable TimeSpan, and
                                            // null gives TimeSpan.Zero, so only points with
                                            // exactly the same DATA_HORA match. With a 30 s
                                            // tolerance and DataHora 10:00:20, candidate points
                                            // from 10:00:00 to 10:00:40 are compared.
                                            foreach (LinhasHistorico itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual in LinhasHistoricoFiltroLinhaFiltradaDataHoraAtualLinhaHFL)
                                            {
                                                // Convoy membership is kept as a concatenation of
                                                // markers, each being "{" + line code + "]". A
                                                // candidate point whose LINHAS_COMBOIO already names
                                                // the current line is not compared again.
                                                string ConcatComboioLinhaAtual = "{" + Linha.CODIGO.ToString() + "]";
                                                //Nova verificação de combio, caso a linha ainda nao tenha se enquadrado em um combio
                                                if (!itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.LINHAS_COMBOIO.Contains(ConcatComboioLinhaAtual))
                                                {
                                                    //Verificar se são linhas quase coincidentes com o mesmo ponto/datahora
                                                    GLatLng gLatLnItemLHFL = new GLatLng();
                                                    // The candidate point is scaled the same way as the
                                                    // current point, so the two can go into
                                                    // DistanciaLatLng together.
                                                    gLatLnItemLHFL.Lat = itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.LATITUDE / 1000000d;
                                                    gLatLnItemLHFL.Lng = itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.LONGITUDE / 1000000d;

                                                    // Straight-line distance between the two reported
                                                    // positions, regardless of the itinerary.
                                                    double DistanciaPontosHistoricos = DataAcces.Entidades.Mapa.Utils.DistanciaLatLng(itemHFLAtualGLatLng, gLatLnItemLHFL);
                                                    // Starts one unit above the tolerance, so that if
                                                    // either itinerary distance cannot be computed, the
                                                    // later AND test fails. If the tolerance is null,
                                                    // the value starts at 1.
                                                    double DistanciaPontosItinerario = (Linha.ConfiguracoesPadroes.BUS_COMBOIO_TOLER_DISTANCIA_MET ?? 0) + 1;

                                                    // Same lookup as LinhaTerminalAtualItemLHFL. The
                                                    // candidate's terminal is looked up on the candidate
                                                    // line by its own register code.
                                                    LinhaTerminal LinhaTerminalAtual = Linha.LinhasTerminais.Where(x => x.CODIGO == itemListaHistoricoFiltroLinhaAtual.CODIGO_REGISTRO_TERMINAL).FirstOrDefault();
                                                    LinhaTerminal LinhaTerminalFiltrada = LinhaFiltrada.LinhasTerminais.Where(x => x.CODIGO == itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.CODIGO_REGISTRO_TERMINAL).FirstOrDefault();

                                                    double Distancia_LinhaAtual = 0;
                                                    double Distancia_LinhaFiltrada = 0;

                                                    // Both terminals must exist and both projections
                                                    // must resolve. Otherwise DistanciaPontosItinerario
                                                    // keeps its over-tolerance starting value.
                                                    if (LinhaTerminalAtual != null && LinhaTerminalFiltrada != null)
                                                    {
                                                        if (TryDistanciaItiPorRef(LinhaTerminalAtual.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas, itemListaHistoricoFiltroLinhaAtual.DistanciaIti, out Distancia_LinhaAtual))
                                                        {
                                                            if (TryDistanciaItiPorRef(LinhaTerminalFiltrada.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas, itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.DistanciaIti, out Distancia_LinhaFiltrada))
                                                            {
                                                                // Example: positions of 1,250 m and 1,230 m along
                                                                // the itinerary give 20 m. This compares offsets
                                                                // along each line's own coordinate list.
                                                                DistanciaPontosItinerario = Math.Abs(Distancia_LinhaAtual - Distancia_LinhaFiltrada);
                                                            }
                                                        }
                                                    }

                                                    //Id do terminal para escrever na linha do historico, é escrito em comboio independente se pode ser comboio ignorando a validacao da posicao do onibus no itinerario
                                                    string ConcatComboioLinhaFiltrada = "{" + LinhaFiltrada.CODIGO.ToString() + "]";

                                                    //Caso a linha atual esteja dentro da outra, dos R30M
                                                    if (!itemListaHistoricoFiltroLinhaAtual.LINHAS_COMBOIO.Contains(ConcatComboioLinhaFiltrada))
                                                    {
                                                        // The marker added here uses the trimmed code. The
                                                        // check above uses the untrimmed one.
                                                        itemListaHistoricoFiltroLinhaAtual.LINHAS_COMBOIO = itemListaHistoricoFiltroLinhaAtual.LINHAS_COMBOIO + "{" + LinhaFiltrada.CODIGO.ToString().Trim() + "]";
                                                    }

                                                    // The current line's point, carried into both the
                                                    // command timestamp and the alarm's Historico.
                                                    HistoricoBusNet PontoHistoricoComboio = new HistoricoBusNet();
                                                    PontoHistoricoComboio.DataHora = DataHora;
                                                    PontoHistoricoComboio.Latitude = itemListaHistoricoFiltroLinhaAtual.LATITUDE;
                                                    PontoHistoricoComboio.Longitude = itemListaHistoricoFiltroLinhaAtual.LONGITUDE;

                                                    // Logs the case where at least one distance is
                                                    // within tolerance. BUS_COMBOIO_TOLER_DISTANCIA_MET
                                                    // is nullable, and a null tolerance makes both
                                                    // comparisons false, so nothing is logged and no
                                                    // convoy is ever formed.
                                                    if (DistanciaPontosItinerario <= Linha.ConfiguracoesPadroes.BUS_COMBOIO_TOLER_DISTANCIA_MET
                                                     || DistanciaPontosHistoricos <= Linha.ConfiguracoesPadroes.BUS_COMBOIO_TOLER_DISTANCIA_MET)
                                                    {
                                                        LogProcessamento.Log("Comboio - DistanciaPontosItinerario = " + DistanciaPontosItinerario.ToString());
                                                        LogProcessamento.Log("Comboio - DistanciaPontosHistoricos = " + DistanciaPontosHistoricos.ToString());
                                                    }

                                                    // A convoy requires both distances within tolerance.
                                                    // Example: with a tolerance of 30, an itinerary gap
                                                    // of 20 m and a straight-line gap of 25 m form a
                                                    // convoy, but 20 m and 40 m do not, because the two
                                                    // buses may be on parallel streets.
                                                    if (DistanciaPontosItinerario <= Linha.ConfiguracoesPadroes.BUS_COMBOIO_TOLER_DISTANCIA_MET
                                                     && DistanciaPontosHistoricos <= Linha.ConfiguracoesPadroes.BUS_COMBOIO_TOLER_DISTANCIA_MET)
                                                    {
                                                        LogProcessamento.Log("Comboio - Fcv proc - codigo = " + Linha.CODIGO.ToString());
                                                        LogProcessamento.Log("Comboio - Fcv proc - pontoHistorico datahora = " + itemListaHistoricoFiltroLinhaAtual.DATA_HORA.ToString());
                                                        LogProcessamento.Log("Comboio - Fcv proc - pontoIti PosicaoIni = " + itemListaHistoricoFiltroLinhaAtual.DistanciaIti.PosicaoIni.ToString());
                                                        LogProcessamento.Log("Comboio - Fcv proc - ponto Distancia_LinhaAtual = " + Distancia_LinhaAtual.ToString());

                                                        // PontoIntersecao is only logged for ENTRE, the case
                                                        // where the point projects between two itinerary
                                                        // vertices.
                                                        if (itemListaHistoricoFiltroLinhaAtual.DistanciaIti.PontoProximoITI == DataAcces.Entidades.Mapa.ETipoPontoProximoITI.ENTRE)
                                                        {
                                                            LogProcessamento.Log("Comboio - Fcv proc - pontoIti PontoIntersecao.Lat = " + itemListaHistoricoFiltroLinhaAtual.DistanciaIti.PontoIntersecao.Lat.ToString());
                                                            LogProcessamento.Log("Comboio - Fcv proc - pontoIti PontoIntersecao.Lng = " + itemListaHistoricoFiltroLinhaAtual.DistanciaIti.PontoIntersecao.Lng.ToString());
                                                        }

                                                        LogProcessamento.Log("Comboio - Fcv analisada - codigo = " + LinhaFiltrada.CODIGO.ToString());
                                                        LogProcessamento.Log("Comboio - Fcv analisada - pontoHistorico datahora = " + itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.DATA_HORA.ToString());
                                                        LogProcessamento.Log("Comboio - Fcv analisada - pontoIti PosicaoIni = " + itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.DistanciaIti.PosicaoIni.ToString());
                                                        LogProcessamento.Log("Comboio - Fcv analisada - ponto Distancia_LinhaPossivel = " + Distancia_LinhaFiltrada.ToString());

                                                        if (itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.DistanciaIti.PontoProximoITI == DataAcces.Entidades.Mapa.ETipoPontoProximoITI.ENTRE)
                                                        {
                                                            LogProcessamento.Log("Comboio - Fcv analisada - pontoIti PontoIntersecao.Lat = " + itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.DistanciaIti.PontoIntersecao.Lat.ToString());
                                                            LogProcessamento.Log("Comboio - Fcv analisada - pontoIti PontoIntersecao.Lng = " + itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.DistanciaIti.PontoIntersecao.Lng.ToString());
                                                        }

                                                        // Extra values for the alarm. Filled only when a new
                                                        // alarm is created.
                                                        List<string> Adicionais = new List<string>();

                                                        #region Comando Pleds Comboio

                                                        //Valida se o comando comboio na tendo sido enviado em um menor tempo estabelecido

                                                        if (Linha.ConfiguracoesPadroes.BUS_COMANDO_PLEDS_COMBOIO.ToSBool())
                                                        {
                                                            // At most one send per call, even if many pairs
                                                            // qualify.
                                                            if (!encontrouObjetivo)
                                                            {
                                                                //Comando com menor tempo tornado em inteiro
                                                                string ComandoPledsComboioMenorTempo = Cfg.Pleds.ComandoPleds_Comboio.Substring(2, 4);

                                                                int ComandoPledsComboioMenorTempo10 = 0;

                                                                if (ComandoPledsComboioMenorTempo != string.Empty)
                                                                    ComandoPledsComboioMenorTempo10 = Convert.ToInt32(ComandoPledsComboioMenorTempo, 16);

                                                                // DataHoraEnviouComandoComboio is per line and
                                                                // persists across calls, and MinValue means no
                                                                // command is outstanding.
                                                                DateTime DataHoraPlusTempoSolicitado = Linha.ControladorLinha.DataHoraEnviouComandoComboio.AddSeconds(ComandoPledsComboioMenorTempo10);
                                                                DateTime DataHoraAgora = DateTime.Now;

                                                                // Example: hex "003C" gives 60 s. 80% of that is 48
                                                                // s, and the condition below becomes sent + 60 < now
                                                                // + 48, that is, more than 12 s (20% of the period)
                                                                // since the last send.
                                                                double doubleTempoSolicitado80porcento = (ComandoPledsComboioMenorTempo10 * 80) / 100.0;

                                                                DateTime DataHoraAgoraMais80Porcento = DataHoraAgora.AddSeconds(Math.Truncate(doubleTempoSolicitado80porcento));

                                                                // Sends when the 20% margin has elapsed or nothing
                                                                // was sent before. Otherwise the command is
                                                                // considered still active.
                                                                if (DataHoraPlusTempoSolicitado < DataHoraAgoraMais80Porcento
                                                                    || Linha.ControladorLinha.DataHoraEnviouComandoComboio == DateTime.MinValue)
                                                                {
                                                                    // The timestamp is updated before sending. Only the
                                                                    // current line's timer is touched, even though both
                                                                    // vehicles receive the command.
                                                                    Linha.ControladorLinha.DataHoraEnviouComandoComboio = DateTime.Now;

                                                                    // Each vehicle receives the command only if its own
                                                                    // Envia_Comando_Pleds flag is set.
                                                                    if (Linha.Envia_Comando_Pleds)
                                                                        Comp_Metodos.EnviarComandoPleds(Linha.CodigoVeiculo, Linha.CodigoDispositivo, Cfg.Pleds.ComandoPleds_Comboio, Linha.NumeroSerie, PontoHistoricoComboio.DataHora);

                                                                    if (LinhaFiltrada.Envia_Comando_Pleds)
                                                                        Comp_Metodos.EnviarComandoPleds(LinhaFiltrada.CodigoVeiculo, LinhaFiltrada.CodigoDispositivo, Cfg.Pleds.ComandoPleds_Comboio, LinhaFiltrada.NumeroSerie, PontoHistoricoComboio.DataHora);

                                                                    // Set whenever the send branch ran, even if neither
                                                                    // vehicle had Envia_Comando_Pleds set.
                                                                    encontrouObjetivo = true;
                                                                }
                                                            }
                                                        }
                                                        #endregion

                                                        // Key combining the current point's register code
                                                        // and the candidate line code, e.g. "{57]{12]". It
                                                        // deduplicates alarms per terminal and candidate
                                                        // pair for as long as FormouComboio keeps the entry.
                                                        string ConcatComboio = "{" + itemListaHistoricoFiltroLinhaAtual.CODIGO_REGISTRO_TERMINAL.ToString() + "]{" + LinhaFiltrada.CODIGO.ToString() + "]";

                                                        LogProcessamento.Log("concatComboio = " + ConcatComboio);
                                                        // Exact string match against earlier keys. Only an
                                                        // empty result creates a new alarm.
                                                        List<string> ListaFormouComboio = Linha.FormouComboio.Where(fc => fc == ConcatComboio).ToList();

                                                        if (ListaFormouComboio.Count == 0)
                                                        {
                                                            // The alarm stores the current point and the
                                                            // terminal index from LinhaTerminalAtualItemLHFL. It
                                                            // does not store the candidate's point.
                                                            LogProcessamento.Log("Gerou alarme para linha = " + Linha.CODIGO.ToString());

                                                            // Armazena alarme para ser processado assim que receber PR próximo ao terminal objetivo
                                                            var alarme = new LinhaAlarmesAcumulados
                                                            {
                                                                CodigoOrigemAlarme = (int)ERegraOrigem.Comboio,
                                                                CodigoVeiculo = Linha.CodigoVeiculo,
                                                                CodigoTerminalVigente = itemListaHistoricoFiltroLinhaAtual.CODIGO_REGISTRO_TERMINAL,
                                                                IndiceTerminalVigente = LinhaTerminalAtualItemLHFL.Indice,

                                                                Historico = new HistoricoBusNet
                                                                {
                                                                    DataHora = PontoHistoricoComboio.DataHora,
                                                                    Latitude = PontoHistoricoComboio.Latitude,
                                                                    Longitude = PontoHistoricoComboio.Longitude
                                                                }
                                                            };

                                                            // Adicionais order: candidate vehicle code,
                                                            // candidate line code, then the candidate point's
                                                            // terminal register code. Consumers read these by
                                                            // position.
                                                            Adicionais.Add(LinhaFiltrada.CodigoVeiculo.ToString());
                                                            Adicionais.Add(LinhaFiltrada.CODIGO.ToString());
                                                            Adicionais.Add(itemListaHistoricoFiltroLinhaFiltradaDataHoraAtual.CODIGO_REGISTRO_TERMINAL.ToString());
                                                            alarme.Adicionais = Adicionais;

                                                            // The alarm is queued, and the key is recorded so
                                                            // the same pair does not raise again.
                                                            Linha.ControladorLinha.AlarmesAcumulados.Add(alarme);
                                                            Linha.FormouComboio.Add(ConcatComboio);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        #region Futuro comando Liberar Pleds Comboio

                                                        // Runs for pairs that are not a convoy. It uses the
                                                        // same hex period and the same once-per-call guard
                                                        // as the send branch.
                                                        if (Linha.ConfiguracoesPadroes.BUS_COMANDO_PLEDS_COMBOIO.ToSBool())
                                                        {
                                                            if (!encontrouObjetivo)
                                                            {
                                                                //Comando com menor tempo tornado em inteiro
                                                                string ComandoPledsComboioMenorTempo = Cfg.Pleds.ComandoPleds_Comboio.Substring(2, 4);

                                                                // Zero if parsing is skipped, and then the condition
                                                                // below only holds for a send timestamp in the
                                                                // future.
                                                                int ComandoPledsComboioMenorTempo10 = 0;

                                                                if (ComandoPledsComboioMenorTempo != string.Empty)
                                                                    ComandoPledsComboioMenorTempo10 = Convert.ToInt32(ComandoPledsComboioMenorTempo, 16);

                                                                // True while the last send is still within its
                                                                // period, e.g. sent 40 s ago with a 60 s period.
                                                                if (Linha.ControladorLinha.DataHoraEnviouComandoComboio.AddSeconds(ComandoPledsComboioMenorTempo10) > DateTime.Now)
                                                                {
                                                                    //Esqueceu ou não conseguiu sair do código comboio, reeenvia comando, nunca será igual a MinValue
                                                                    if (Linha.ControladorLinha.DataHoraEnviouComandoComboio != DateTime.MinValue)
                                                                    {
                                                                        // Resetting to MinValue means the next convoy will
                                                                        // send immediately. The fixed release string then
                                                                        // goes to both vehicles, gated by their own flags.
                                                                        // encontrouObjetivo is not set here.
                                                                        Linha.ControladorLinha.DataHoraEnviouComandoComboio = DateTime.MinValue;

                                                                        //REENVIA C45 - LIBERA COMANDO
                                                                        if (Linha.Envia_Comando_Pleds)
                                                                            Comp_Metodos.EnviarComandoPleds(Linha.CodigoVeiculo, Linha.CodigoDispositivo, "18000000", Linha.NumeroSerie, PontoHistoricoComboio.DataHora);

                                                                        if (LinhaFiltrada.Envia_Comando_Pleds)
                                                                            Comp_Metodos.EnviarComandoPleds(LinhaFiltrada.CodigoVeiculo, LinhaFiltrada.CodigoDispositivo, "18000000", LinhaFiltrada.NumeroSerie, PontoHistoricoComboio.DataHora);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        #endregion
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    #endregion
                                }
                            }
                        }
                        // Only the entries picked by the initial filter are marked. Each one's
                        // LINHAS_COMBOIO is replaced by the most recent FormouComboio key,
                        // overwriting the "{code]" markers appended above, and is left unchanged
                        // if no convoy key exists.
                        foreach (LinhasHistorico itemHistoricoProcessado in LinhasHistoricoFiltroLinhaAtual)
                        {
                            itemHistoricoProcessado.PROCESSADO = "T";
                            if (Linha.FormouComboio.Count > 0)
                                itemHistoricoProcessado.LINHAS_COMBOIO = Linha.FormouComboio.Last().Trim();
                        }
                    }
                    else
                    {
                        // No candidate lines, so the pending entries are still consumed below.
                        encontrouErroEntendimentoTest = true;
                    }
                }
                else
                {
                    // Inside a terminal, no convoy is evaluated.
                    encontrouErroEntendimentoTest = true;
                }

                if (encontrouErroEntendimentoTest)
                {
                    //Não grava as linhas como N, o fechamento ocorre em outro momento na query de fecharliha passando para F
                    var itemHistoricosFToProcess = Linha.ControladorLinha.LinhasHistoricosComboio
                                                .Where(lh => lh.PROCESSADO == "F")
                                                .ToList();

                    // Flips every "F" entry, regardless of terminal code or itinerary flags. These
                    // points are then not considered again on later calls.
                    foreach (LinhasHistorico itemHistoricoProcessado in itemHistoricosFToProcess)
                    {
                        itemHistoricoProcessado.PROCESSADO = "T";
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and swallows. The caller never sees the failure, and unmarked entries stay
                // "F".
                LogProcessamento.Error(ex, "Erro ValidarCombio");
            }
        }

        /// <summary>
        /// Converts a point's projection onto the itinerary into a distance value read from the
        /// coordinate list. ENTRE subtracts, from the DISTANCIA at vertex PosicaoIni, the
        /// straight-line distance from that vertex to the intersection point. ANTES reads
        /// PosicaoIni and APOS reads PosicaoFim. If PontoProximoITI matches none of the three, true
        /// is returned with -1. Exceptions return false.
        /// </summary>
        private bool TryDistanciaItiPorRef(List<LinhasEnlaceItinerariosCoordenadas> pLinhasEnlaceItinerariosCoordenadas, TDistanciaItinerario pDistanciaIti, out double pDistancia)
        {
            bool bRetorno = true;
            // -1 is what the caller receives if no branch assigns the distance.
            pDistancia = -1.0;

            try
            {
                if (pDistanciaIti.PontoProximoITI == ETipoPontoProximoITI.ENTRE)
                {
                    double distanciaPosIni = 0;

                    // An invalid PosicaoIni returns false immediately, leaving pDistancia at -1.
                    if (!TryGetDistanciaItinerario(pDistanciaIti.PosicaoIni, pLinhasEnlaceItinerariosCoordenadas, out distanciaPosIni))
                        return false;

                    double pDistanciaPosIni_Proj = 0;
                    // The vertex must have a following vertex, i.e. an index below Count - 1, for
                    // an ENTRE projection to exist. Otherwise false is returned, though pDistancia
                    // is still assigned with a zero offset.
                    if (pDistanciaIti.PosicaoIni >= 0 && pDistanciaIti.PosicaoIni < pLinhasEnlaceItinerariosCoordenadas.Count - 1)
                    {
                        GLatLng gLatLngProjIni = new GLatLng();
                        gLatLngProjIni.Lat = pLinhasEnlaceItinerariosCoordenadas[pDistanciaIti.PosicaoIni].LATITUDE / 1000000d;
                        gLatLngProjIni.Lng = pLinhasEnlaceItinerariosCoordenadas[pDistanciaIti.PosicaoIni].LONGITUDE / 1000000d;

                        // Example: a vertex DISTANCIA of 1,200 and a projection 50 m from that
                        // vertex give 1,150.
                        pDistanciaPosIni_Proj = DataAcces.Entidades.Mapa.Utils.DistanciaLatLng(gLatLngProjIni, pDistanciaIti.PontoIntersecao);
                    }
                    else
                    {
                        bRetorno = false;
                    }

                    pDistancia = distanciaPosIni - pDistanciaPosIni_Proj;
                }
                else if (pDistanciaIti.PontoProximoITI == ETipoPontoProximoITI.ANTES)
                {
                    if (!TryGetDistanciaItinerario(pDistanciaIti.PosicaoIni, pLinhasEnlaceItinerariosCoordenadas, out pDistancia))
                        bRetorno = false;
                }
                else if (pDistanciaIti.PontoProximoITI == ETipoPontoProximoITI.APOS)
                {
                    // APOS uses the segment's end position instead of its start.
                    if (!TryGetDistanciaItinerario(pDistanciaIti.PosicaoFim, pLinhasEnlaceItinerariosCoordenadas, out pDistancia))
                        bRetorno = false;
                }
            }
            catch (Exception e)
            {
                // Any exception yields false, so the caller keeps its over-tolerance default.
                bRetorno = false;
                LogProcessamento.Error(e, "Erro TryDistanciaItiPorRef");
            }

            return bRetorno;
        }
        /// <summary>
        /// Bounds-checked read of a vertex's DISTANCIA. A negative or too-large Posicao returns
        /// false with Distancia 0, and an empty list always returns false.
        /// </summary>
        private bool TryGetDistanciaItinerario(int Posicao, List<LinhasEnlaceItinerariosCoordenadas> linhasEnlaceItinerariosCoordenadas, out double Distancia)
        {
            bool bRetorno = true;

            Distancia = 0;

            //Confirma se itinerario é valido e se posição é válida
            if (Posicao >= 0 && Posicao < linhasEnlaceItinerariosCoordenadas.Count)
            {
                Distancia = linhasEnlaceItinerariosCoordenadas[Posicao].DISTANCIA;
            }
            else
            {
                bRetorno = false;
            }

            return bRetorno;
        }
    }
}
