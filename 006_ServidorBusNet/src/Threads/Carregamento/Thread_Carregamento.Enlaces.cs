/*
 * Loads a line's itinerary between a terminal's group entity and the next one, with its bus stops,
 * route coordinates, excluded entities and detours, through daoCarregamento and a per-instance
 * cache. CarregarLinhasEnlaceItinerarios_Cache is the entry point. It returns a cached itinerary
 * or calls CarregarLinhasEnlaceItinerarios, which picks one DAO record by itinerary identifier, or
 * builds a default one, and fills it through the smaller loaders below. Each loader wraps its work
 * in LogCarregamento.Start/End, logs and swallows exceptions, and returns whatever it had built.
 * The main loader adds the wall-clock time of each step to shared TimeSpan_Planejamento_*
 * accumulators, reusing the single DateTime_Ini_Teste_Performance field as the start mark.
 */
using DataAcces.DAO;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using Dalnolia.Core.Utils.Extensions;
using LogBusNet.log;
using ServidorBusNet.Compartilhados;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServidorBusNet.Threads.Carregamento
{
    public partial class Thread_Carregamento
    {
        #region Carregar LinhasEnlaceItinerarios

        /// <summary>
        /// Returns the itinerary for the hop from pLinhaTerminal.CODIGO_GRUPO_ENTIDADE to
        /// CodigoGrupoEntidadeProximo. With no DAO records it builds a default through
        /// calcularPadroes plus GetDistanciaTerminais. With itinerary identifier "0" it takes the
        /// first record. Otherwise it takes the record whose IDENTIFICADOR equals the terminal's,
        /// and falls back to the default when none match.
        /// </summary>
        private LinhasEnlaceItinerarios CarregarLinhasEnlaceItinerarios(int? pLinhaTabela_CodigoLinha, LinhaTerminal pLinhaTerminal, bool pCarregarPlanejamento, LinhaTabela pLinhaTabela)
        {
            LogCarregamento.Start(this, "carregarLinhasEnlaceItinerarios");

            LinhasEnlaceItinerarios RetornoLinhasEnlacesItinerarios = null;

            try
            {

                List<LinhasEnlaceItinerarios> TempLinhasEnlacesItinerarios = null;

                //GERAR O TRAJETO DO TERMINAL ORIGEM - PARADA
                DateTime_Ini_Teste_Performance = DateTime.Now;
                // A null line code becomes 0 through GetValueOrDefault. The DAO also receives the
                // table's ConfiguracoesPadroes, the same object later passed to calcularPadroes
                // for the default itinerary.
                TempLinhasEnlacesItinerarios = daoCarregamento.GetLinhaTerminalEnlacesConfigEmpresa(pLinhaTabela_CodigoLinha.GetValueOrDefault(), pLinhaTerminal.CODIGO_GRUPO_ENTIDADE, pLinhaTerminal.CodigoGrupoEntidadeProximo, pLinhaTabela.ConfiguracoesPadroes);
                // Elapsed time is added, not assigned, so each accumulator sums the cost of every
                // call made on this instance rather than holding only the last one.
                TimeSpan_Planejamento_GetLinhaTerminalEnlacesConfigEmpresa += (DateTime.Now - DateTime_Ini_Teste_Performance);

                #region  "Descobre Trajeto Configurado pela Linha"

                // Null and empty results are treated alike. No configured record means the
                // distance comes only from GetDistanciaTerminais, and no stops, coordinates,
                // exclusions or detours are loaded.
                if (TempLinhasEnlacesItinerarios == null || TempLinhasEnlacesItinerarios.Count == 0)
                {
                    LinhasEnlaceItinerarios enlace = new LinhasEnlaceItinerarios();

                    enlace.calcularPadroes(pLinhaTabela_CodigoLinha.GetValueOrDefault(), pLinhaTerminal.CODIGO_GRUPO_ENTIDADE, pLinhaTerminal.CodigoGrupoEntidadeProximo, pLinhaTabela.ConfiguracoesPadroes);
                    enlace.DistanciaTotalMetros = GetDistanciaTerminais(pLinhaTabela, pLinhaTerminal, pLinhaTerminal.CODIGO_GRUPO_ENTIDADE, pLinhaTerminal.CodigoGrupoEntidadeProximo);
                    RetornoLinhasEnlacesItinerarios = enlace;
                }

                #endregion

                #region  "Descobre Trajeto Cadastrado na Parada"

                else
                {
                    // Identifier "0" selects the first DAO record whatever its own identifier is.
                    // Stamping "0" on it lets the cache lookup in
                    // CarregarLinhasEnlaceItinerarios_Cache, which is keyed on the terminal's
                    // identifier, match it later.
                    if (pLinhaTerminal.IDENTIFICADOR_ITINERARIO == "0")
                    {
                        TempLinhasEnlacesItinerarios[0].IDENTIFICADOR = "0";

                        //GERAR O TRAJETO DO TERMINAL ORIGEM - PARADA
                        DateTime_Ini_Teste_Performance = DateTime.Now;
                        // Bus stops are loaded only in this "0" branch. The identifier-match
                        // branch below never fills LINHAS_ENLACES_PONTOS_ONIBUS.
                        List<LinhasEnlacesPontosOnibus> TempLinhasEnlacesPontosOnibus = CarregarLinhasEnlaceItinerariosPontosOnibus(TempLinhasEnlacesItinerarios[0].CODIGO);
                        TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosPontosOnibus += (DateTime.Now - DateTime_Ini_Teste_Performance);

                        // A null or empty result leaves the record's existing list in place
                        // instead of overwriting it.
                        if (TempLinhasEnlacesPontosOnibus != null && TempLinhasEnlacesPontosOnibus.Count > 0)
                            TempLinhasEnlacesItinerarios[0].LINHAS_ENLACES_PONTOS_ONIBUS = TempLinhasEnlacesPontosOnibus;

                        // Without pCarregarPlanejamento the "0" record is returned with stops
                        // only. The identifier-match branch below loads coordinates, exclusions
                        // and detours whatever this flag says.
                        if (pCarregarPlanejamento)
                        {
                            //Carregar as Coordenadas do Enlace
                            DateTime_Ini_Teste_Performance = DateTime.Now;
                            List<LinhasEnlaceItinerariosCoordenadas> TempLinhasEnlaceItinerariosCoordenadas = CarregarLinhasEnlaceItinerariosCoordenadas(TempLinhasEnlacesItinerarios[0].CODIGO);
                            TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosCoordenadas += (DateTime.Now - DateTime_Ini_Teste_Performance);

                            if (TempLinhasEnlaceItinerariosCoordenadas != null && TempLinhasEnlaceItinerariosCoordenadas.Count > 0)
                                TempLinhasEnlacesItinerarios[0].linhasEnlaceItinerariosCoordenadas = TempLinhasEnlaceItinerariosCoordenadas;

                            //Exclusões Feitas Pelo Planejamento
                            DateTime_Ini_Teste_Performance = DateTime.Now;
                            List<LinhasEnlacesExclusao> TempLinhasEnlaceEntidadesExluidas = CarregarLinhasEnlaceEntidadesExluidas(TempLinhasEnlacesItinerarios[0].CODIGO);
                            TimeSpan_Planejamento_CarregarLinhasEnlaceEntidadesExluidas += (DateTime.Now - DateTime_Ini_Teste_Performance);

                            // Planning exclusions are appended first and project exclusions after
                            // them, into the same LINHAS_ENLACES_EXCLUSAO list. The project ones
                            // carry CODIGO_ENLACE 0, as set in CarregarProjetosEntidadesExluidas.
                            if (TempLinhasEnlaceEntidadesExluidas != null && TempLinhasEnlaceEntidadesExluidas.Count > 0)
                                TempLinhasEnlacesItinerarios[0].LINHAS_ENLACES_EXCLUSAO.AddRange(TempLinhasEnlaceEntidadesExluidas);

                            //Exclusões Feitas Pelo Projeto do Banco de Excluídos
                            DateTime_Ini_Teste_Performance = DateTime.Now;
                            // The enlace identifier passed here is the terminal's
                            // IDENTIFICADOR_ITINERARIO, which is "0" in this branch, so only
                            // project enlaces registered with identifier "0" contribute.
                            List<LinhasEnlacesExclusao> TempProjetosEntidadesExluidas = CarregarProjetosEntidadesExluidas(pLinhaTabela, pLinhaTerminal.IDENTIFICADOR_LINHA, pLinhaTerminal.CODIGO_GRUPO_ENTIDADE, pLinhaTerminal.CodigoGrupoEntidadeProximo, pLinhaTerminal.IDENTIFICADOR_ITINERARIO);
                            TimeSpan_Planejamento_CarregarProjetosEntidadesExluidas += (DateTime.Now - DateTime_Ini_Teste_Performance);

                            if (TempProjetosEntidadesExluidas != null && TempProjetosEntidadesExluidas.Count > 0)
                                TempLinhasEnlacesItinerarios[0].LINHAS_ENLACES_EXCLUSAO.AddRange(TempProjetosEntidadesExluidas);

                            //Descobrir Os Desvios do Terminal
                            DateTime_Ini_Teste_Performance = DateTime.Now;
                            // Detours are resolved against the coordinate list just loaded, so
                            // their start and end sequence, distance and index fields refer to
                            // positions in that list.
                            List<LinhasEnlacesDesvios> TempLinhasEnlaceDesvios = CarregarLinhasEnlaceDesvios(TempLinhasEnlacesItinerarios[0].CODIGO, TempLinhasEnlaceItinerariosCoordenadas);
                            TimeSpan_Planejamento_CarregarLinhasEnlaceDesvios += (DateTime.Now - DateTime_Ini_Teste_Performance);

                            if (TempLinhasEnlaceDesvios != null && TempLinhasEnlaceDesvios.Count > 0)
                                TempLinhasEnlacesItinerarios[0].LINHAS_ENLACES_DESVIOS = TempLinhasEnlaceDesvios;
                        }

                        RetornoLinhasEnlacesItinerarios = TempLinhasEnlacesItinerarios[0];
                    }
                    else
                    {
                        bool Achou = false;

                        // The loop does not break on a match. If several records share the
                        // identifier, each is fully loaded and the last one becomes the result.
                        foreach (LinhasEnlaceItinerarios Enl in TempLinhasEnlacesItinerarios)
                        {
                            if (Enl.IDENTIFICADOR == pLinhaTerminal.IDENTIFICADOR_ITINERARIO)
                            {
                                //Carregar as Coordenadas do Enlace
                                DateTime_Ini_Teste_Performance = DateTime.Now;
                                List<LinhasEnlaceItinerariosCoordenadas> TempLinhasEnlaceItinerariosCoordenadas = CarregarLinhasEnlaceItinerariosCoordenadas(Enl.CODIGO);
                                TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosCoordenadas += (DateTime.Now - DateTime_Ini_Teste_Performance);

                                if (TempLinhasEnlaceItinerariosCoordenadas != null && TempLinhasEnlaceItinerariosCoordenadas.Count > 0)
                                    Enl.linhasEnlaceItinerariosCoordenadas = TempLinhasEnlaceItinerariosCoordenadas;

                                //Exclusões Feitas Pelo Planejamento
                                DateTime_Ini_Teste_Performance = DateTime.Now;
                                List<LinhasEnlacesExclusao> TempLinhasEnlaceEntidadesExluidas = CarregarLinhasEnlaceEntidadesExluidas(Enl.CODIGO);
                                TimeSpan_Planejamento_CarregarLinhasEnlaceEntidadesExluidas += (DateTime.Now - DateTime_Ini_Teste_Performance);

                                if (TempLinhasEnlaceEntidadesExluidas != null && TempLinhasEnlaceEntidadesExluidas.Count > 0)
                                    Enl.LINHAS_ENLACES_EXCLUSAO.AddRange(TempLinhasEnlaceEntidadesExluidas);

                                //Exclusões Feitas Pelo Projeto do Banco de Excluídos
                                DateTime_Ini_Teste_Performance = DateTime.Now;
                                // The project exclusions depend only on the table and terminal,
                                // not on Enl, so every matching record receives the same set.
                                List<LinhasEnlacesExclusao> TempProjetosEntidadesExluidas = CarregarProjetosEntidadesExluidas(pLinhaTabela, pLinhaTerminal.IDENTIFICADOR_LINHA, pLinhaTerminal.CODIGO_GRUPO_ENTIDADE, pLinhaTerminal.CodigoGrupoEntidadeProximo, pLinhaTerminal.IDENTIFICADOR_ITINERARIO);
                                TimeSpan_Planejamento_CarregarProjetosEntidadesExluidas += (DateTime.Now - DateTime_Ini_Teste_Performance);

                                if (TempProjetosEntidadesExluidas != null && TempProjetosEntidadesExluidas.Count > 0)
                                    Enl.LINHAS_ENLACES_EXCLUSAO.AddRange(TempProjetosEntidadesExluidas);

                                //Descobrir Os Desvios do Terminal
                                DateTime_Ini_Teste_Performance = DateTime.Now;
                                List<LinhasEnlacesDesvios> TempLinhasEnlaceDesvios = CarregarLinhasEnlaceDesvios(Enl.CODIGO, TempLinhasEnlaceItinerariosCoordenadas);
                                TimeSpan_Planejamento_CarregarLinhasEnlaceDesvios += (DateTime.Now - DateTime_Ini_Teste_Performance);

                                if (TempLinhasEnlaceDesvios != null && TempLinhasEnlaceDesvios.Count > 0)
                                    Enl.LINHAS_ENLACES_DESVIOS = TempLinhasEnlaceDesvios;

                                RetornoLinhasEnlacesItinerarios = Enl;

                                Achou = true;
                            }
                        }

                        // Also reached when records exist but none carries the terminal's
                        // identifier. The default is built exactly as in the empty case above.
                        if (!Achou)
                        {
                            LinhasEnlaceItinerarios enlace = new LinhasEnlaceItinerarios();

                            enlace.calcularPadroes(pLinhaTabela_CodigoLinha.GetValueOrDefault(), pLinhaTerminal.CODIGO_GRUPO_ENTIDADE, pLinhaTerminal.CodigoGrupoEntidadeProximo, pLinhaTabela.ConfiguracoesPadroes);

                            enlace.DistanciaTotalMetros = GetDistanciaTerminais(pLinhaTabela, pLinhaTerminal, pLinhaTerminal.CODIGO_GRUPO_ENTIDADE, pLinhaTerminal.CodigoGrupoEntidadeProximo);
                            RetornoLinhasEnlacesItinerarios = enlace;
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Errors are only logged. The caller gets null or a partly filled record,
                // depending on where the failure happened.
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return RetornoLinhasEnlacesItinerarios;
        }
        #endregion

        #region  "Cache Linhas_Enlaces_Itinerários"

        /// <summary>
        /// Entry point backed by the per-instance list Cache_Thread_LinhasEnlacesItinerarios. A hit
        /// needs the same line code, start and end groups and itinerary identifier, and is used
        /// only when multilinha is false. With multilinha true the itinerary is always reloaded and
        /// never stored.
        /// </summary>
        LinhasEnlaceItinerarios CarregarLinhasEnlaceItinerarios_Cache(int? LinhaTabela_CodigoLinha, LinhaTerminal fLinhaTerminal, bool multilinha, bool carregarPlanejamento, LinhaTabela fLinhaTabela)
        {
            LogCarregamento.Start(this, "carregarLinhasEnlaceItinerarios_Cache - LinhaTabela_CodigoLinha = " + LinhaTabela_CodigoLinha + " - carregarPlanejamento = " + carregarPlanejamento + " - CodigoGrupoEntidadeIni = " + fLinhaTerminal.CODIGO_GRUPO_ENTIDADE + " - CodigoGrupoEntidadeFim = " + fLinhaTerminal.CodigoGrupoEntidadeProximo + " - IdentificadorEnlaceItinerario = " + fLinhaTerminal.IDENTIFICADOR_ITINERARIO);

            LinhasEnlaceItinerarios fLinhasEnlaceItinerarios = null;
            
            try
            {
                //trajetos do cache
                var trajetos = Cache_Thread_LinhasEnlacesItinerarios.Where(le => le.CODIGOLINHA == LinhaTabela_CodigoLinha
                                                                            && le.CodigoTerminalInicio == fLinhaTerminal.CODIGO_GRUPO_ENTIDADE
                                                                            && le.CodigoTerminalFim == fLinhaTerminal.CodigoGrupoEntidadeProximo
                                                                            && le.IDENTIFICADOR == fLinhaTerminal.IDENTIFICADOR_ITINERARIO).FirstOrDefault();

                Boolean flagAddCache = false;

                // The lookup key does not include carregarPlanejamento, so a cached hit is
                // returned with whatever detail it was first loaded with.
                if (trajetos != null && !multilinha)
                {
                    LogCarregamento.Log("Achou LinhasEnlace no Cache");

                    fLinhasEnlaceItinerarios = trajetos;
                }
                else
                {
                    LogCarregamento.Log("Buscou LinhasEnlace no Banco");

                    fLinhasEnlaceItinerarios = CarregarLinhasEnlaceItinerarios(LinhaTabela_CodigoLinha, fLinhaTerminal, carregarPlanejamento, fLinhaTabela);

                    LogCarregamento.Log("Buscou LinhasEnlace no Banco - PK = " + fLinhasEnlaceItinerarios.CODIGO);


                    // Diagnostic only: logs each coordinate that still points to a rotograma.
                    // Codes whose loaded rotograma was marked deleted were already reset to 0 by
                    // CarregarLinhasEnlaceItinerariosCoordenadas.
                    if (fLinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas != null && fLinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas.Count > 0)
                    {
                        foreach (LinhasEnlaceItinerariosCoordenadas iti in fLinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas)
                        {
                            if (iti.CODIGOROTOGRAMA > 0) LogCarregamento.Log("iti pk " + iti.CODIGO + " rotograma = " + iti.CODIGOROTOGRAMA);
                        }
                    }

                    //Colocar o Próximo Terminal Visi = BCE2 no LinhasEnlaceItinerarios para CorrigirLimitadoCercaIda de BCE1
                    LinhasEnlaceItinerariosCoordenadas IndexITIProximoVisi = fLinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas.FirstOrDefault(x => x.PROXIMO_TERMINAL_VISIVEL.ToSBool());
                    // The first coordinate flagged PROXIMO_TERMINAL_VISIVEL gives its SEQUENCIA as
                    // ProximoTerminalVisivelIti_Posicao, and with none flagged the property is not
                    // touched. Example: flags on sequences 12 and 30 give position 12.
                    if (IndexITIProximoVisi != null)
                    {
                        fLinhasEnlaceItinerarios.ProximoTerminalVisivelIti_Posicao = IndexITIProximoVisi.SEQUENCIA;
                    }
                    // flagAddCache marks that the record came from the loader rather than from the
                    // cache, so a cache hit is never added a second time.
                    flagAddCache = true;
                }
                // Only non-null results of single-line calls are stored, which is the same
                // condition under which hits are used above.
                if (flagAddCache && fLinhasEnlaceItinerarios != null && !multilinha)
                {
                    //Cache de primeiaj vez
                    Cache_Thread_LinhasEnlacesItinerarios.Add(fLinhasEnlaceItinerarios);
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return fLinhasEnlaceItinerarios;
        }
        #endregion

        #region  "Carregar Linhas_Enlaces_Desvios"

        /// <summary>
        /// Loads the detours of an enlace. For each one it loads the detour's points and finds
        /// where its start and end coordinates sit in TempLinhasEnlaceItinerariosCoordenadas,
        /// matching on coordinate CODIGO.
        /// </summary>
        private List<LinhasEnlacesDesvios> CarregarLinhasEnlaceDesvios(int CodigoEnlace, List<LinhasEnlaceItinerariosCoordenadas> TempLinhasEnlaceItinerariosCoordenadas)
        {
            LogCarregamento.Start(this, "carregarLinhasEnlaceDesvios");

            List<LinhasEnlacesDesvios> RetornoLinhasEnlacesDesvios = null;

            try
            {
                RetornoLinhasEnlacesDesvios = daoCarregamento.GetLinhasEnlacesDesvios(CodigoEnlace);

                if (RetornoLinhasEnlacesDesvios != null && RetornoLinhasEnlacesDesvios.Count > 0)
                {
                    for (int index = 0; index < RetornoLinhasEnlacesDesvios.Count; index++)
                    {
                        RetornoLinhasEnlacesDesvios[index].LINHAS_ENL_DESV_PONTOS = CarregarLinhasEnlaceDesvioCoordenadas(RetornoLinhasEnlacesDesvios[index].CODIGO);

                        // A linear search in which the first match wins through break. A
                        // CODIGO_PONTO_INICIAL absent from the list leaves the PontoInicial fields
                        // as the DAO left them. Example: coordinate codes [501, 502, 503] with
                        // CODIGO_PONTO_INICIAL 502 give PontoInicialIndice 1 and that coordinate's
                        // SEQUENCIA, DISTANCIA and DISTANCIAPERCENTUAL.
                        for (int ITIndex = 0; ITIndex < TempLinhasEnlaceItinerariosCoordenadas.Count; ITIndex++)
                        {
                            if (TempLinhasEnlaceItinerariosCoordenadas[ITIndex].CODIGO == RetornoLinhasEnlacesDesvios[index].CODIGO_PONTO_INICIAL)
                            {
                                RetornoLinhasEnlacesDesvios[index].PontoInicialSequencia = TempLinhasEnlaceItinerariosCoordenadas[ITIndex].SEQUENCIA;
                                RetornoLinhasEnlacesDesvios[index].PontoInicialDistancia = TempLinhasEnlaceItinerariosCoordenadas[ITIndex].DISTANCIA;
                                RetornoLinhasEnlacesDesvios[index].PontoInicialDistanciaPercentual = (double)TempLinhasEnlaceItinerariosCoordenadas[ITIndex].DISTANCIAPERCENTUAL;
                                RetornoLinhasEnlacesDesvios[index].PontoInicialIndice = ITIndex;
                                break;
                            }
                        }

                        // The same search, for CODIGO_PONTO_FINAL. The two searches are
                        // independent, so an end point that comes before the start point in the
                        // list is accepted as found.
                        for (int ITIndex = 0; ITIndex < TempLinhasEnlaceItinerariosCoordenadas.Count; ITIndex++)
                        {
                            if (TempLinhasEnlaceItinerariosCoordenadas[ITIndex].CODIGO == RetornoLinhasEnlacesDesvios[index].CODIGO_PONTO_FINAL)
                            {
                                RetornoLinhasEnlacesDesvios[index].PontoFinalSequencia = TempLinhasEnlaceItinerariosCoordenadas[ITIndex].SEQUENCIA;
                                RetornoLinhasEnlacesDesvios[index].PontoFinalDistancia = TempLinhasEnlaceItinerariosCoordenadas[ITIndex].DISTANCIA;
                                RetornoLinhasEnlacesDesvios[index].PontoFinalDistanciaPercentual = (double)TempLinhasEnlaceItinerariosCoordenadas[ITIndex].DISTANCIAPERCENTUAL;
                                RetornoLinhasEnlacesDesvios[index].PontoFinalIndice = ITIndex;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return RetornoLinhasEnlacesDesvios;
        }

        /// <summary>
        /// Loads a detour's points and drops links to deleted rotogramas. A point whose loaded
        /// LINHAS_ROTOGRAMAS has APAGADO "T" gets CODIGO_ROTOGRAMA 0 and a null reference, the same
        /// rule CarregarLinhasEnlaceItinerariosCoordenadas applies to route coordinates.
        /// </summary>
        private List<LinhasEnlacesDesviosPontos> CarregarLinhasEnlaceDesvioCoordenadas(int CodigoDesvio)
        {
            LogCarregamento.Start(this, "carregarLinhasEnlaceDesvios");

            List<LinhasEnlacesDesviosPontos> RetornoLinhasEnlacesDesviosPontos = null;

            try
            {
                RetornoLinhasEnlacesDesviosPontos = daoCarregamento.GetLinhasEnlacesDesviosPontos(CodigoDesvio);

                if (RetornoLinhasEnlacesDesviosPontos != null && RetornoLinhasEnlacesDesviosPontos.Count > 0)
                {
                    for (int index = 0; index < RetornoLinhasEnlacesDesviosPontos.Count; index++)
                    {
                        // A positive code with no loaded rotograma object is left as it is,
                        // because its deletion flag cannot be read.
                        if (RetornoLinhasEnlacesDesviosPontos[index].CODIGO_ROTOGRAMA > 0 && RetornoLinhasEnlacesDesviosPontos[index].LINHAS_ROTOGRAMAS != null)
                        {
                            if (RetornoLinhasEnlacesDesviosPontos[index].LINHAS_ROTOGRAMAS.APAGADO == "T")
                            {
                                RetornoLinhasEnlacesDesviosPontos[index].CODIGO_ROTOGRAMA = 0;
                                RetornoLinhasEnlacesDesviosPontos[index].LINHAS_ROTOGRAMAS = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return RetornoLinhasEnlacesDesviosPontos;
        }
        #endregion

        #region  "Carregar Linhas_Enlaces_Pontos_Onibus"

        /// <summary>
        /// Loads an enlace's bus stops and attaches each stop's entity. It looks first in the
        /// imported-stop list in Comp_ConfiguracoesPadroes, then in the created-stop list, and only
        /// then reads the database.
        /// </summary>
        private List<LinhasEnlacesPontosOnibus> CarregarLinhasEnlaceItinerariosPontosOnibus(int CodigoEnlace)
        {
            LogCarregamento.Start(this, "CarregarLinhasEnlaceItinerariosPontosOnibus - CodigoEnlace = " + CodigoEnlace);

            List<LinhasEnlacesPontosOnibus> RetornoLinhasEnlacesPontosOnibus = null;

            try
            {
                RetornoLinhasEnlacesPontosOnibus = daoCarregamento.GetLinhasEnlacesPontosOnibus(CodigoEnlace);

                if (RetornoLinhasEnlacesPontosOnibus != null && RetornoLinhasEnlacesPontosOnibus.Count > 0)
                {
                    foreach (LinhasEnlacesPontosOnibus item in RetornoLinhasEnlacesPontosOnibus)
                    {
                        // The lookup matches CODIGO_GRUPO against the stop's CODIGOGRUPOENTIDADE.
                        // When both lists hold it, the imported entity wins.
                        var entidadeIA = Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados.Where(l => l.CODIGO_GRUPO == item.CODIGOGRUPOENTIDADE).FirstOrDefault();

                        var entidadeIB = Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusCriados.Where(l => l.CODIGO_GRUPO == item.CODIGOGRUPOENTIDADE).FirstOrDefault();

                        if (entidadeIA != null || entidadeIB != null)
                        {
                            item.entidade = entidadeIA != null ? entidadeIA : entidadeIB;
                        }
                        else
                        {
                            // Entities from the two shared lists are used as they are. Only
                            // entities read from the database get their forms loaded and
                            // CriarGForma run on each form here.
                            item.entidade = daoCarregamento.GetEntidade(item.CODIGOGRUPOENTIDADE);
                            item.entidade.EntidadesFormas = CarregarEntidadesFormas(item.entidade.CODIGO_GRUPO);
                            item.entidade.EntidadesFormas.ForEach(l => l.CriarGForma());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on one stop ends the loop. The list is still returned, with the
                // later stops lacking their entity.
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return RetornoLinhasEnlacesPontosOnibus;
        }
        #endregion

        #region  "Carregar Linhas_Enlace_Entidades_Excluídas"

        /// <summary>
        /// Plain DAO read of the enlace's own exclusions. It returns null when the read throws.
        /// </summary>
        private List<LinhasEnlacesExclusao> CarregarLinhasEnlaceEntidadesExluidas(int CodigoEnlace)
        {
            LogCarregamento.Start(this, "carregarLinhasEnlaceEntidadesExluidas");

            List<LinhasEnlacesExclusao> RetornoLinhasEnlaceEntidadesExluidas = null;

            try
            {
                RetornoLinhasEnlaceEntidadesExluidas = daoCarregamento.GetLinhasEnlacesExclusao(CodigoEnlace);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return RetornoLinhasEnlaceEntidadesExluidas;
        }
        #endregion

        #region  "Carregar Exclusões Feitas Pelo Projeto do Banco de Excluídos"

        /// <summary>
        /// Builds exclusions from the cached projects by narrowing in steps. First come projects
        /// matching the table's line, table and journey identifiers. Then their non-deleted lines
        /// with IdentificadorLinha, then non-deleted enlaces with the given start group, end group
        /// and identifier, then those enlaces' non-deleted exclusions. The result is never null,
        /// only empty.
        /// </summary>
        private List<LinhasEnlacesExclusao> CarregarProjetosEntidadesExluidas(LinhaTabela pLinhaTabela, string IdentificadorLinha, int CodigoGrupoIni, int CodigoGrupoFim, string IdentificadorEnlace)
        {
            LogCarregamento.Start(this, "CarregarProjetosEntidadesExluidas");

            List<LinhasEnlacesExclusao> ListaLinhasEnlacesExclusao = new List<LinhasEnlacesExclusao>();

            try
            {

                var achouProjeto = false;

                var projetosNaTabela = Cache_Thread_Projetos.Where(x => x.IDENTIFICADOR_LINHA == pLinhaTabela.IDENTIFICADOR_LINHA && x.IDENTIFICADOR_TABELA == pLinhaTabela.IDENTIFICADOR_TABELA && x.IDENTIFICADOR_JORNADA == pLinhaTabela.IDENTIFICADOR_JORNADA).ToList();

                foreach (var projeto in projetosNaTabela)
                {
                    var projetosLinha = projeto.ListaProjetos_Linhas.Where(x => x.IDENTIFICADOR == IdentificadorLinha && x.APAGADO == "F").ToList();

                    foreach (var projetosLinhas in projetosLinha)
                    {
                        var projetosEnlaces = projetosLinhas.ListaProjetosEnlaces.Where(x =>
                            x.CODIGO_GRUPO_INICIAL == CodigoGrupoIni && x.CODIGO_GRUPO_FINAL == CodigoGrupoFim && x.IDENTIFICADOR_ENLACE == IdentificadorEnlace && x.APAGADO == "F").ToList();

                        foreach (var projetosEnlace in projetosEnlaces)
                        {
                            if (projetosEnlace.ListaProjetosEnlacesExclusao != null && projetosEnlace.ListaProjetosEnlacesExclusao.Count > 0)
                            {
                                foreach (var projetosExcluidos in projetosEnlace.ListaProjetosEnlacesExclusao.Where(x => x.APAGADO == "F").ToList())
                                {
                                    // Each copy keeps only CODIGO and CODIGO_GRUPO from the
                                    // project exclusion.
                                    var PegaEntidadeExcluidasProjeto = new LinhasEnlacesExclusao()
                                    {
                                        CODIGO = projetosExcluidos.CODIGO,
                                        CODIGO_ENLACE = 0,
                                        CODIGO_GRUPO = projetosExcluidos.CODIGO_GRUPO,
                                        APAGADO = "F"
                                    };

                                    ListaLinhasEnlacesExclusao.Add(PegaEntidadeExcluidasProjeto);
                                }

                                // achouProjeto is set when an enlace has any exclusions at all,
                                // even if every one is deleted and nothing was added, so such a
                                // project still ends the search.
                                achouProjeto = true;
                            }
                        }
                    }
                    // The check sits after the project's loops. All matching lines and enlaces of
                    // the first project with exclusions contribute, and later projects are
                    // skipped. Example: projects P1 (no exclusions), P2 (two) and P3 (one), in
                    // cache order, give the two from P2.
                    if (achouProjeto)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return ListaLinhasEnlacesExclusao;
        }

        #region  "Carregar Linhas_Enlaces_Itinerarios_Coordenadas"

        /// <summary>
        /// Loads an enlace's route coordinates through the DAO's Rot read and drops links to
        /// deleted rotogramas. A coordinate whose loaded record has APAGADO "T" gets
        /// CODIGOROTOGRAMA 0 and LINHAS_ROTOGRAMAS null, so the cache method's log and later code
        /// see no rotograma there.
        /// </summary>
        private List<LinhasEnlaceItinerariosCoordenadas> CarregarLinhasEnlaceItinerariosCoordenadas(int CodigoEnlace)
        {
            LogCarregamento.Start(this, "carregarLinhasEnlaceItinerariosCoordenadas");

            List<LinhasEnlaceItinerariosCoordenadas> RetornoLinhasEnlaceItinerariosCoordenadas = null;

            try
            {
                RetornoLinhasEnlaceItinerariosCoordenadas = daoCarregamento.GetLinhasEnlaceItinerariosCoordenadasRot(CodigoEnlace);

                for (int index = 0; index < RetornoLinhasEnlaceItinerariosCoordenadas.Count; index++)
                {
                    if (RetornoLinhasEnlaceItinerariosCoordenadas[index].CODIGOROTOGRAMA > 0 && RetornoLinhasEnlaceItinerariosCoordenadas[index].LINHAS_ROTOGRAMAS != null)
                    {
                        if (RetornoLinhasEnlaceItinerariosCoordenadas[index].LINHAS_ROTOGRAMAS.APAGADO == "T")
                        {
                            RetornoLinhasEnlaceItinerariosCoordenadas[index].CODIGOROTOGRAMA = 0;
                            RetornoLinhasEnlaceItinerariosCoordenadas[index].LINHAS_ROTOGRAMAS = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }

            return RetornoLinhasEnlaceItinerariosCoordenadas;
        }
        #endregion 
        #endregion
    }
}
