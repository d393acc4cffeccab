/*
 * Walks a vehicle's buffered history records in list order and applies each one to the trip
 * schedule of a timetable line. For each record it first adds to the per-terminal consumption
 * counters. Records inside a terminal then go to entry validation and the rest go to exit
 * validation. When the vehicle reaches a terminal other than the expected one, a planning-break or
 * trip-suppression alarm is raised first. Terminal progress lives on pLinhaTabela.ControladorLinha
 * (current and next terminal code, current index and group entities), and the same line object is
 * handed to every helper, so each record is judged against the state left by the records before
 * it. GetListaCodigosFormas builds the optional shape-code field that is attached to every alarm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using DataAcces.Entidades;
using DataAcces.Entidades.Historico;
using DataAcces.DAO;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.Alarme;
using LogBusNet.log;
using ServicoLinhasTempoReal;
using ServidorBusNet.Compartilhados.Metodos;
using ENum = DataAcces.Entidades.Auxiliares.ENum;

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        /// <summary>
        /// Uses a while loop with a manual index so that skip branches can jump to the next record
        /// with continue. Records skipped that way miss the trailing per-record updates: their
        /// CodigoRegistroTerminalVigente and IdentificadorLinha are not restamped, and the vehicle
        /// check is not run for them.
        /// </summary>
        public void ValidarEntradaSaida(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            try
            {
                // The index advances exactly once per pass, either just before a continue or at
                // the end of the loop body.
                int indice = 0;

                while (indice < Veiculo.ListaHistoricosBus.Count)
                {
                    // Consumption is counted only once the line has an activation time (a null
                    // time compares false). The record's absolute reading (null counts as 0) must
                    // also exceed the current terminal's stored reading. An equal or lower
                    // reading, or a null stored reading, leaves both counters untouched.
                    if (pLinhaTabela.DATA_HORA_ATIVACAO > DateTime.MinValue &&
                        Veiculo.ListaHistoricosBus[indice].ConsumoAbsoluto.GetValueOrDefault() > pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_ABSOLUTO)
                    {
                        // A stored reading of 0 means there is no baseline yet. The first higher
                        // reading becomes the baseline, adds nothing to the partial total and is
                        // not persisted.
                        if (pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_ABSOLUTO == 0)
                        {
                            pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_ABSOLUTO = Veiculo.ListaHistoricosBus[indice].ConsumoAbsoluto.GetValueOrDefault();
                        }
                        else
                        {
                            // The partial total is read before the baseline is overwritten, so the
                            // difference is taken against the previous reading.
                            int consumoParcial = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_PARCIAL.GetValueOrDefault();
                            // Example: stored 1000, partial 5, record 1040 gives soma 40, so the
                            // partial becomes 45 and the baseline becomes 1040. A following record
                            // at 1040 then fails the greater-than test and adds nothing.
                            int soma = (Veiculo.ListaHistoricosBus[indice].ConsumoAbsoluto.GetValueOrDefault() - pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_ABSOLUTO.GetValueOrDefault());
                            pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_PARCIAL = consumoParcial + soma;
                            pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_ABSOLUTO = Veiculo.ListaHistoricosBus[indice].ConsumoAbsoluto.GetValueOrDefault();

                            // Only CODIGO and the new CONSUMO_PARCIAL are sent to persistence; the
                            // updated baseline CONSUMO_ABSOLUTO is kept only on the in-memory
                            // terminal.
                            DAOProcessamento.AtualizarLinhaTabelaTerminais(new
                            {
                                CODIGO = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO,
                                CONSUMO_PARCIAL = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CONSUMO_PARCIAL.GetValueOrDefault(),
                            }, true);
                        }
                    }

                    // Records already flagged Apagado skip all terminal validation but still reach
                    // the trailing terminal-code, line-identifier and vehicle-check steps.
                    if (!Veiculo.ListaHistoricosBus[indice].Apagado)
                    {
                        // "T" marks a record taken inside a terminal. Any other value, including
                        // null, is treated as outside and goes to ValidarSaida.
                        if (Veiculo.ListaHistoricosBus[indice].DentroTerminal == "T")
                        {
                            // Before the line has an activation time, a terminal record is flagged
                            // Apagado and skipped entirely. Later passes over the same list then
                            // treat it as already handled, so it is never validated as an entry.
                            if (pLinhaTabela.DATA_HORA_ATIVACAO.GetValueOrDefault() == DateTime.MinValue)
                            {
                                Veiculo.ListaHistoricosBus[indice].Apagado = true;
                                indice++;
                                continue;
                            }
                            else if ((!pLinhaTabela.LinhasTerminais.LastOrDefault().PermiteEntradaTerminal && Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal == pLinhaTabela.LinhasTerminais.LastOrDefault().CODIGO))
                            {
                                // Records at the last terminal are ignored while that terminal's
                                // PermiteEntradaTerminal is false. This keeps them from being
                                // validated as entries until the flag is raised by one of the
                                // arrival-count checks below.
                                indice++;
                                continue;
                            }
                            else
                            {
                                // LinhaJaFoiAtivada picks the rule set. An ongoing trip compares
                                // the record against the current and next terminals; a trip not
                                // yet started compares it only against the first terminal.
                                if (pLinhaTabela.LinhaJaFoiAtivada)
                                {
                                    // This is the expected case: the record is at the next or the
                                    // current terminal, or there is no current terminal yet (code
                                    // 0). Entry is validated without any alarm.
                                    if (Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal == pLinhaTabela.ControladorLinha.CodigoTerminalProximo
                                        || Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal == pLinhaTabela.ControladorLinha.CodigoTerminalVigente
                                        || pLinhaTabela.ControladorLinha.CodigoTerminalVigente == 0)
                                    {
                                        ValidarEntrada(Veiculo.ListaHistoricosBus[indice], pLinhaTabela, Veiculo);

                                        // Counts terminals other than the last one (matched by
                                        // CODIGO) that have a recorded arrival. With 0 or 1 such
                                        // arrivals the last terminal is opened for entry, so the
                                        // skip above no longer holds it back. This method never
                                        // sets the flag back to false.
                                        if (pLinhaTabela.LinhasTerminais.Where(x => x.HORA_REALIZADA_CHEGADA != null && x.CODIGO != pLinhaTabela.LinhasTerminais.LastOrDefault().CODIGO).Count() < 2)
                                        {
                                            pLinhaTabela.LinhasTerminais.LastOrDefault().PermiteEntradaTerminal = true;
                                        }
                                    }
                                    else
                                    {
                                        // The reached terminal is neither current nor next. It is
                                        // handled only when its code is numerically at or above
                                        // the current terminal's code and the current terminal's
                                        // exit is not annulled. Otherwise the record is skipped,
                                        // including its trailing updates.
                                        if (Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal >= pLinhaTabela.ControladorLinha.CodigoTerminalVigente
                                                && !pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaAnulada )
                                        {
                                            #region Analisa Quebra Planejamento

                                            //Analisa quebra planejamento 
                                            if (Veiculo.ListaHistoricosBus[indice].CodigoGrupoEntidade == pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeVigente)
                                            {
                                                //Houve saída no terminal registrado pelo GPS. 
                                                if (pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_REALIZADA_SAIDA > DateTime.MinValue)
                                                {
                                                    // Alarm detail layout, shared by all four
                                                    // out-of-sequence branches: line code, expected
                                                    // (current) terminal code, reached terminal code,
                                                    // then the optional semicolon-joined shape codes.
                                                    List<string> lstDados = new List<string>();
                                                    lstDados.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                                                    lstDados.Add(pLinhaTabela.ControladorLinha.CodigoTerminalVigente.ToString());
                                                    lstDados.Add(Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal.ToString());
                                                    
                                                    // Shape codes cover terminals whose Indice runs from
                                                    // the current index up to the reached record's
                                                    // index, inclusive. If the reached index is lower,
                                                    // the range is empty, an empty string comes back and
                                                    // no fourth field is added.
                                                    var formas = GetListaCodigosFormas(pLinhaTabela, pLinhaTabela.ControladorLinha.IndiceTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].IndiceRegistroTerminal);
                                                    if (formas != string.Empty)
                                                        lstDados.Add(formas);

                                                    // Saída anulada no ponto, alarme Alterar o ponto de saida 
                                                    Comp_Metodos.GerarAlarme(
                                                        (int)ERegraOrigem.QuebraDePlanejamento,
                                                        pLinhaTabela.CODIGO,
                                                        pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal,
                                                        Veiculo.ListaHistoricosBus[indice].Latitude,
                                                        Veiculo.ListaHistoricosBus[indice].Longitude,
                                                        Veiculo.ListaHistoricosBus[indice].Velocidade,
                                                        pLinhaTabela.CodigoEmpresa,
                                                        pLinhaTabela.CodigoVeiculo,
                                                        pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO.GetValueOrDefault(),
                                                        pLinhaTabela.CodigoDispositivo,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora,
                                                        lstDados,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora.AddSeconds(1),
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt.AddSeconds(1));

                                                    // Reached the same group entity after the current
                                                    // terminal already has an actual exit, so this is
                                                    // reported as a planning break. The marker runs
                                                    // before ValidarEntrada, so entry validation sees
                                                    // whatever the marker changed on pLinhaTabela.
                                                    Comp_Metodos.SetRegisrosTerminaisQuebraPlanejamento(pLinhaTabela.ControladorLinha.CodigoTerminalVigente, 
                                                        Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal,pLinhaTabela, false, false, true);

                                                    // Entry is validated at the reached terminal. The
                                                    // last-terminal permission check follows as in the
                                                    // expected case.
                                                    ValidarEntrada(Veiculo.ListaHistoricosBus[indice], pLinhaTabela, Veiculo);

                                                    if (pLinhaTabela.LinhasTerminais.Where(x => x.HORA_REALIZADA_CHEGADA != null && x.CODIGO != pLinhaTabela.LinhasTerminais.LastOrDefault().CODIGO).Count() < 2)
                                                    {
                                                        pLinhaTabela.LinhasTerminais.LastOrDefault().PermiteEntradaTerminal = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // Não houve saída no terminal registrado pelo GPS. Deve ser suprimido todos os terminais anteriores ao registrado.
                                                    List<string> lstDados = new List<string>();
                                                    lstDados.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                                                    lstDados.Add(pLinhaTabela.ControladorLinha.CodigoTerminalVigente.ToString());
                                                    lstDados.Add(Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal.ToString());

                                                    var formas = GetListaCodigosFormas(pLinhaTabela, pLinhaTabela.ControladorLinha.IndiceTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].IndiceRegistroTerminal);
                                                    if (formas != string.Empty)
                                                        lstDados.Add(formas);

                                                    // Same group entity but no recorded exit from the
                                                    // current terminal, so this is reported as trip
                                                    // suppression. As in every alarm here, the event
                                                    // window runs from the record's DataHora to one
                                                    // second later, in both local and GMT time.
                                                    Comp_Metodos.GerarAlarme(
                                                        (int)ERegraOrigem.SupressaoDeViagem,
                                                        pLinhaTabela.CODIGO,
                                                        pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal,
                                                        Veiculo.ListaHistoricosBus[indice].Latitude,
                                                        Veiculo.ListaHistoricosBus[indice].Longitude,
                                                        Veiculo.ListaHistoricosBus[indice].Velocidade,
                                                        pLinhaTabela.CodigoEmpresa,
                                                        pLinhaTabela.CodigoVeiculo,
                                                        pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO.GetValueOrDefault(),
                                                        pLinhaTabela.CodigoDispositivo,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora, lstDados,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora.AddSeconds(1),
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt.AddSeconds(1));

                                                    // The suppression marker gets true as its last
                                                    // argument here; the next-group branch passes false.
                                                    setRegisrosTerminaisSuprimidos(pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal, pLinhaTabela, true);

                                                    // This branch calls TrocarRegistroTerminalVigente
                                                    // instead of ValidarEntrada and runs no
                                                    // last-terminal permission check afterwards.
                                                    TrocarRegistroTerminalVigente(Veiculo.ListaHistoricosBus[indice], pLinhaTabela, Veiculo);
                                                }
                                            }
                                            else
                                            {
                                                // The record belongs to the next terminal's group
                                                // entity. It is reported as suppression, the range
                                                // is marked with a false last flag, and then entry
                                                // is validated normally.
                                                if (Veiculo.ListaHistoricosBus[indice].CodigoGrupoEntidade == pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeProximo)
                                                {

                                                    List<string> lstDados = new List<string>();
                                                    lstDados.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                                                    lstDados.Add(pLinhaTabela.ControladorLinha.CodigoTerminalVigente.ToString());
                                                    lstDados.Add(Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal.ToString());
                                                    
                                                    var formas = GetListaCodigosFormas(pLinhaTabela, pLinhaTabela.ControladorLinha.IndiceTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].IndiceRegistroTerminal);
                                                    if (formas != string.Empty)
                                                        lstDados.Add(formas);

                                                    Comp_Metodos.GerarAlarme(
                                                        (int)ERegraOrigem.SupressaoDeViagem,
                                                        pLinhaTabela.CODIGO,
                                                        pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal,
                                                        Veiculo.ListaHistoricosBus[indice].Latitude,
                                                        Veiculo.ListaHistoricosBus[indice].Longitude,
                                                        Veiculo.ListaHistoricosBus[indice].Velocidade,
                                                        pLinhaTabela.CodigoEmpresa,
                                                        pLinhaTabela.CodigoVeiculo,
                                                        pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO.GetValueOrDefault(),
                                                        pLinhaTabela.CodigoDispositivo,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora, lstDados,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora.AddSeconds(1),
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt.AddSeconds(1));

                                                    // Marking happens before ValidarEntrada, so entry
                                                    // validation works on the already-marked terminal
                                                    // states.
                                                    setRegisrosTerminaisSuprimidos(pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                                       Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal, pLinhaTabela, false);

                                                    ValidarEntrada(Veiculo.ListaHistoricosBus[indice], pLinhaTabela, Veiculo);

                                                    if (pLinhaTabela.LinhasTerminais.Where(x => x.HORA_REALIZADA_CHEGADA != null && x.CODIGO != pLinhaTabela.LinhasTerminais.LastOrDefault().CODIGO).Count() < 2)
                                                    {
                                                        pLinhaTabela.LinhasTerminais.LastOrDefault().PermiteEntradaTerminal = true;
                                                    }
                                                }
                                                else
                                                {

                                                    // Any other group entity is treated like the
                                                    // same-group-with-exit case: a planning-break alarm,
                                                    // planning-break marking with the same flags, then
                                                    // entry validation.
                                                    List<string> lstDados = new List<string>();
                                                    lstDados.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                                                    lstDados.Add(pLinhaTabela.ControladorLinha.CodigoTerminalVigente.ToString());
                                                    lstDados.Add(Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal.ToString());

                                                    var formas = GetListaCodigosFormas(pLinhaTabela, pLinhaTabela.ControladorLinha.IndiceTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].IndiceRegistroTerminal);
                                                    if (formas != string.Empty)
                                                        lstDados.Add(formas);

                                                    Comp_Metodos.GerarAlarme(
                                                        (int)ERegraOrigem.QuebraDePlanejamento,
                                                        pLinhaTabela.CODIGO,
                                                        pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal,
                                                        Veiculo.ListaHistoricosBus[indice].Latitude,
                                                        Veiculo.ListaHistoricosBus[indice].Longitude,
                                                        Veiculo.ListaHistoricosBus[indice].Velocidade,
                                                        pLinhaTabela.CodigoEmpresa,
                                                        pLinhaTabela.CodigoVeiculo,
                                                        pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO.GetValueOrDefault(),
                                                        pLinhaTabela.CodigoDispositivo,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora, lstDados,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora.AddSeconds(1),
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt,
                                                        Veiculo.ListaHistoricosBus[indice].DataHora_Gmt.AddSeconds(1));

                                                    Comp_Metodos.SetRegisrosTerminaisQuebraPlanejamento(pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal, pLinhaTabela, false, false, true);

                                                    ValidarEntrada(Veiculo.ListaHistoricosBus[indice], pLinhaTabela, Veiculo);

                                                    if (pLinhaTabela.LinhasTerminais.Where(x => x.HORA_REALIZADA_CHEGADA != null && x.CODIGO != pLinhaTabela.LinhasTerminais.LastOrDefault().CODIGO).Count() < 2)
                                                    {
                                                        pLinhaTabela.LinhasTerminais.LastOrDefault().PermiteEntradaTerminal = true;
                                                    }
                                                }
                                            }

                                            #endregion
                                        }
                                        else
                                        {
                                            indice++;
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Before the trip starts, only the first terminal (position 0)
                                    // is accepted without an alarm.
                                    if (Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal == pLinhaTabela.LinhasTerminais[0].CODIGO)
                                    {
                                        ValidarEntrada(Veiculo.ListaHistoricosBus[indice], pLinhaTabela, Veiculo);

                                        if (pLinhaTabela.LinhasTerminais.Where(x => x.HORA_REALIZADA_CHEGADA != null && x.CODIGO != pLinhaTabela.LinhasTerminais.LastOrDefault().CODIGO).Count() < 2)
                                        {
                                            pLinhaTabela.LinhasTerminais.LastOrDefault().PermiteEntradaTerminal = true;
                                        }
                                    }
                                    else
                                    {
                                        #region verifica número terminal que deveria ter sido realizado

                                        // Starts with the reached terminal and steps back over
                                        // terminals whose arrival was annulled, so the alarm
                                        // reports the nearest earlier terminal whose arrival was
                                        // not annulled.
                                        int terminalRealizado = Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal;

                                        // Example: record index 3, terminals 3 and 2 annulled,
                                        // terminal 1 not. x=3 sets the code of terminal 2, x=2
                                        // sets the code of terminal 1, and x=1 breaks, so the
                                        // result is terminal 1's code. An annulled terminal 0
                                        // changes nothing because there is no earlier one.
                                        for (int x = Veiculo.ListaHistoricosBus[indice].IndiceRegistroTerminal; x >= 0; x--)
                                        {
                                            // The first terminal that is not annulled stops the
                                            // walk; any annulled terminals further back are never
                                            // examined.
                                            if (pLinhaTabela.LinhasTerminais[x].ChegadaAnulada)
                                            {
                                                if (x > 0)
                                                    terminalRealizado = pLinhaTabela.LinhasTerminais[x - 1].CODIGO;
                                            }
                                            else break;
                                        }

                                        #endregion

                                        List<string> lstDados = new List<string>();
                                        lstDados.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                                        // Here the expected terminal is the first one of the line
                                        // rather than the current one, and the reached value is
                                        // the adjusted terminalRealizado.
                                        lstDados.Add(pLinhaTabela.LinhasTerminais[0].CODIGO.ToString());
                                        lstDados.Add(terminalRealizado.ToString());

                                        // The shape range still starts at the current terminal
                                        // index, not at position 0, and ends at the record's own
                                        // index.
                                        var formas = GetListaCodigosFormas(pLinhaTabela, pLinhaTabela.ControladorLinha.IndiceTerminalVigente,
                                                        Veiculo.ListaHistoricosBus[indice].IndiceRegistroTerminal);
                                        if (formas != string.Empty)
                                            lstDados.Add(formas);

                                        // The operation code comes from the first terminal,
                                        // matching the expected terminal given in the alarm.
                                        Comp_Metodos.GerarAlarme(
                                            (int)ERegraOrigem.QuebraDePlanejamento,
                                            pLinhaTabela.CODIGO,
                                            pLinhaTabela.LinhasTerminais[0].CODIGO,
                                            terminalRealizado,
                                            Veiculo.ListaHistoricosBus[indice].Latitude,
                                            Veiculo.ListaHistoricosBus[indice].Longitude,
                                            Veiculo.ListaHistoricosBus[indice].Velocidade,
                                            pLinhaTabela.CodigoEmpresa,
                                            pLinhaTabela.CodigoVeiculo,
                                            pLinhaTabela.LinhasTerminais[0].CODIGO_OPERACAO.GetValueOrDefault(),
                                            pLinhaTabela.CodigoDispositivo,
                                            Veiculo.ListaHistoricosBus[indice].DataHora, lstDados,
                                            Veiculo.ListaHistoricosBus[indice].DataHora.AddSeconds(1),
                                            Veiculo.ListaHistoricosBus[indice].DataHora_Gmt,
                                            Veiculo.ListaHistoricosBus[indice].DataHora_Gmt.AddSeconds(1));

                                        // The marker receives the first terminal's code and the
                                        // record's own terminal code, not terminalRealizado. Its
                                        // first flag is true here, where the ongoing-trip
                                        // planning-break branches pass false.
                                        Comp_Metodos.SetRegisrosTerminaisQuebraPlanejamento(pLinhaTabela.LinhasTerminais[0].CODIGO,
                                            Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminal, pLinhaTabela, true, false, true);

                                        // Unlike the other entry paths, no last-terminal
                                        // permission check follows in this branch.
                                        ValidarEntrada(Veiculo.ListaHistoricosBus[indice], pLinhaTabela, Veiculo);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Exit validation receives only the record and the line, not the
                            // vehicle.
                            ValidarSaida(Veiculo.ListaHistoricosBus[indice], pLinhaTabela);
                        }
                    }

                    // Runs after validation, so the stamp holds the current terminal code as left
                    // by this record's processing. It also runs for records that were already
                    // flagged Apagado.
                    Veiculo.ListaHistoricosBus[indice].CodigoRegistroTerminalVigente = pLinhaTabela.ControladorLinha.CodigoTerminalVigente;

                    #region Atualiza Identificador Linha
                    //Atualiza a Linha baseada no Terminal atual
                    //Regra para atualizar o Identificador da Linha
                    //Regra com a linha em deslocamento
                    //Regra condicionada a linha ter Terminal
                    if (pLinhaTabela.ControladorLinha.LinhaAtivacao == ENum.ELinhaAtivacao.TerminalOrigem &&
                        pLinhaTabela.DATA_HORA_FIM_REALIZADO.GetValueOrDefault() == DateTime.MinValue)
                        Veiculo.ListaHistoricosBus[indice].IdentificadorLinha = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].IDENTIFICADOR_LINHA;

                    // Runs only while the line has no activation time. In that state unflagged
                    // terminal records were skipped earlier, so this is reached only for records
                    // outside a terminal and for records already flagged. The same GMT time is
                    // passed as both bounds.
                    if (pLinhaTabela.DATA_HORA_ATIVACAO.GetValueOrDefault() == DateTime.MinValue)
                    {
                        //Verifica veiculos no terminal
                        VerificaVeiculoOpRealizadaDeslocamento(Veiculo.Codigo, Veiculo.ListaHistoricosBus[indice].DataHora_Gmt, Veiculo.ListaHistoricosBus[indice].DataHora_Gmt);
                    }
                    #endregion

                    // Reached only by records that were not skipped by a continue above.
                    indice++;
                }
            }
            catch (Exception exc)
            {
                // Any exception ends the whole pass. Records after the failing one stay
                // unprocessed in this call, while changes already made to earlier records, the
                // line and the database remain.
                this.LogProcessamento.Error(exc, "Erro ValidarEntradaSaida");
            }
        }
        
        #region Métodos Privados

        /// <summary>
        /// Retorna em string uma lista de código entidade da forma cadastrada nos terminais
        /// </summary>
        private string GetListaCodigosFormas(LinhaTabela pLinhaTabela, int IndiceIni, int IndiceFim)
        {
            // The empty string is both the "no shapes" result and what is returned when nothing
            // was built before a failure. Callers compare against string.Empty to decide whether
            // to add the field.
            string resultado = string.Empty;

            try
            {
                // Filters on each terminal's Indice property, not on its list position, with both
                // bounds inclusive. A start greater than the end selects nothing.
                List<int> ListaCodigoGrupo = pLinhaTabela.LinhasTerminais
                                            .Where(x => x.Indice >= IndiceIni && x.Indice <= IndiceFim)
                                            .Select(l => l.CODIGO_GRUPO_ENTIDADE).ToList();
                
                // Duplicates are removed, so a group entity shared by several terminals
                // contributes only one shape code.
                ListaCodigoGrupo = ListaCodigoGrupo.Distinct().ToList();

                // Example: the terminals in range have groups 7, 7 and 9, so the list becomes 7
                // and 9. If their first shapes have codes 12 and 30, the result is "12;30". Only
                // the first shape of each group is used.
                for (int i = 0; i < ListaCodigoGrupo.Count; i++)
                {
                    // Groups are looked up in the line's full entity list. A group that is missing
                    // or has no shapes adds nothing and no separator.
                    GEntidade entidade = pLinhaTabela.LinhasEntidadesGLinhaTodas.Entidades.FirstOrDefault(x => x.Codigo == ListaCodigoGrupo[i]);

                    // Busca na forma cadastrada no grupo de entidade
                    if (entidade != null && entidade.Formas != null && entidade.Formas.Count > 0)
                        resultado = resultado + (resultado == string.Empty ? entidade.Formas[0].Codigo.ToString() : ";" + entidade.Formas[0].Codigo.ToString());
                }

            }
            catch (Exception Exc)
            {
                // A failure is logged and the codes joined so far are still returned.
                LogProcessamento.Error(Exc, "Erro GetListaCodigosFormas");
            }

            return resultado;
        }
       
        #endregion

    }
}
