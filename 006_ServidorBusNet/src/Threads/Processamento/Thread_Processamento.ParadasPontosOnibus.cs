/*
 * Works out which bus stop each stop or door-open event of a vehicle belongs to, and records each
 * stop once per trip. ProcessaSemRFID_old and VerificaAberturaPortaTerminalTodos match history
 * points against stop shapes, using the shared lists in Comp_ConfiguracoesPadroes. When a line
 * allows it, they also insert new itinerary-link and line-entity rows for a stop found by
 * position. Both then call RegistrarParadaPontoOnibus, which keeps
 * LinhaTerminal.ListaLinhasTerminaisPontoOnibus in step with the database and the two real-time
 * event sinks. SetaPontoAberturaPorta keeps a single door-opening record per line on
 * Linha.ControladorLinha, updating it once it has a code and inserting it otherwise.
 */
using DataAcces;
using DataAcces.DAO;
using DataAcces.Entidades;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using ServidorBusNet.Config;
using ServidorBusNet.Compartilhados;
using ServicoLinhasTempoReal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Dalnolia.Core.ConnectionMQ;


namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        #region Metodos Privados
        // Esta função processa todos os pontos que não receberam tag e estão dentro de pontos contidos no itinerário
        private void ProcessaSemRFID_old(VeiculoBusNet Veiculo, LinhaTerminal LTerm, LinhaTabela Linha)
        {
            // Every history record of the vehicle is visited in list order, and a record can have
            // its CodigoPontoOnibus overwritten here.
            foreach (HistoricoBusNet historicoBusNet in Veiculo.ListaHistoricosBus)
            {

                // Only records flagged "T" for door opening or for being stopped are examined, and
                // all others keep their current stop code.
                if (historicoBusNet.AberturaPorta == "T" || historicoBusNet.Parado == "T")
                {
                    // Points for which Linha.PontoDentroEntidadeTerminalFCV returns true are
                    // skipped entirely, so their CodigoPontoOnibus is not changed.
                    if (!Linha.PontoDentroEntidadeTerminalFCV(historicoBusNet.PontoGLatLng))
                    {
                        // Verifica no ponto quais os enlaces que contenham pelo menos um ponto de ônibus, estão neste meio
                        LinhasEnlacesPontosOnibus Entidade = LTerm.GetEntidadePontoOnibusEnlace(historicoBusNet.PontoGLatLng);
                        // Zero means that no stop group matched, and it is written to the record
                        // even then, which replaces any earlier value.
                        int codigoGrupoPontoOnibus = 0;

                        // Both the link record and its entity must exist; a link with a null
                        // entity leaves the code at 0.
                        if (Entidade != null && Entidade.entidade != null)
                            codigoGrupoPontoOnibus = Entidade.entidade.CODIGO_GRUPO;
                        
                        historicoBusNet.CodigoPontoOnibus = codigoGrupoPontoOnibus;
                        //Parada no ponto encontrado
                        if (codigoGrupoPontoOnibus > 0)
                        {
                            // The link's own CODIGO is passed rather than the group code, because
                            // RegistrarParadaPontoOnibus keys its cache by the link code.
                            RegistrarParadaPontoOnibus(LTerm, Entidade.CODIGO, historicoBusNet.DataHora);
                            //existe ponto - inserir
                        }
                        //não tem ponto de onibus
                        //-  busca na tabela se o torna automatico
                        // insere ponto de onibus na tabela de calculos
                        if ((LTerm.LINHA.BUS_CRIAR_PONTO_ONIBUS == "T") && (codigoGrupoPontoOnibus <= 0) && (historicoBusNet.DentroItinerario && historicoBusNet.PosicaoItinerarioReal >= 0
                            && historicoBusNet.PosicaoItinerarioReal < LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas.Count
                            && historicoBusNet.AberturaPorta == "T"))
                        {
                            // Reached only when the line has BUS_CRIAR_PONTO_ONIBUS set to "T" and
                            // no stop matched. The record must also be inside the itinerary, with
                            // PosicaoItinerarioReal inside the coordinate list, and the door must
                            // have opened, so a bus that is merely stopped never creates a stop.
                            LogProcessamento.Log("Tentando Criar ponto de ônibus Fcv = (" + Linha.CODIGO + ") -  DataHoraHist = ("
                                + historicoBusNet.DataHora + ") "
                                );
                            //busca linhas entidades
                            DataAcces.Entidades.RegraNegocio.Entidade entiPontoOnibus = BuscaPontoOnibusEntidades(historicoBusNet.PontoGLatLng, Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados);
                            LinhasEntidades linhasEntidade;
                            if (entiPontoOnibus == null)
                            {
                                // As a fallback, the first TIPO 1 line entity with a shape that
                                // contains the point is used.
                                linhasEntidade = BuscaPontoDentroTerminalTodos(historicoBusNet.PontoGLatLng, Compartilhados.Comp_ConfiguracoesPadroes.ListaLinhasEntidades);
                                if (linhasEntidade != null && linhasEntidade.Entidade != null)
                                    entiPontoOnibus = linhasEntidade.Entidade;
                            }


                            // If neither search finds an entity, nothing is inserted and the
                            // record keeps stop code 0.
                            if (entiPontoOnibus != null)
                            {
                                List<LinhasEnlaceItinerariosCoordenadas> LstItinerario = LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas;

                                int intDistancia;
                                float floDistanciaPercentual;
                                GArrayLatLng GArrayLatLngItinerario = new GArrayLatLng(LstItinerario);
                                // Coordinates are stored as integer millionths of a degree, so a
                                // stored center latitude of -23550520 becomes -23.55052.
                                GLatLng PontoOnibusGLatLng = new GLatLng
                                {
                                    Lat = entiPontoOnibus.EntidadesFormas[0].Forma.CENTRO_LATITUDE.Value / 1000000.0,
                                    Lng = entiPontoOnibus.EntidadesFormas[0].Forma.CENTRO_LONGITUDE.Value / 1000000.0
                                };
                                int Local = 0;
                                var DistanciaForaIti = new TDistanciaItinerario();
                                // The search starts one position before the record's
                                // PosicaoItinerario. The matched vertex index comes back in Local,
                                // and the projection details come back in DistanciaForaIti, both
                                // by ref.
                                GArrayLatLngItinerario.ContemItinerario(PontoOnibusGLatLng, 100, ref Local, historicoBusNet.PosicaoItinerario - 1, ref DistanciaForaIti);
                                // These log lines only trace the inputs of the interpolation below
                                // and do not affect the result.
                                LogProcessamento.Log("historico.DataHora = " + historicoBusNet.DataHora);
                                LogProcessamento.Log("historico.Latitude = " + historicoBusNet.Latitude);
                                LogProcessamento.Log("historico.Longitude = " + historicoBusNet.Longitude);
                                LogProcessamento.Log("historico.DistanciaIti.PosicaoIni = " + historicoBusNet.DistanciaIti.PosicaoIni);
                                LogProcessamento.Log("historico.DistanciaIti.PosicaoFim = " + historicoBusNet.DistanciaIti.PosicaoFim);
                                LogProcessamento.Log("PontoOnibusGLatLng.Lat = " + PontoOnibusGLatLng.Lat);
                                LogProcessamento.Log("PontoOnibusGLatLng.Lng = " + PontoOnibusGLatLng.Lng);
                                // When the stop projects onto the middle of a segment, its
                                // position is interpolated between the segment's start vertex and
                                // end vertex.
                                if (DistanciaForaIti.PontoProximoITI ==
                                    ETipoPontoProximoITI.Meio)
                                {
                                    // This is the distance from the projection point to the
                                    // segment's start vertex, with both in degrees.
                                    double DistPontoIni = Utils.DistanciaLatLng(
                                        DistanciaForaIti.PontoIntersecao.Lat, DistanciaForaIti.PontoIntersecao.Lng,
                                        LstItinerario[DistanciaForaIti.PosicaoIni].LATITUDE / 1000000.0, LstItinerario[DistanciaForaIti.PosicaoIni].LONGITUDE / 1000000.0
                                        );
                                    LogProcessamento.Log("DistanciaPontoIni = " + DistPontoIni);
                                    double DistPontoFim =
                                        Utils.DistanciaLatLng(
                                        DistanciaForaIti.PontoIntersecao.Lat, DistanciaForaIti.PontoIntersecao.Lng,
                                        LstItinerario[DistanciaForaIti.PosicaoFim].LATITUDE / 1000000.0, LstItinerario[DistanciaForaIti.PosicaoFim].LONGITUDE / 1000000.0
                                        );
                                    LogProcessamento.Log("DistanciaPontoFim = " + DistPontoFim);
                                    // The segment length uses the integer-coordinate variant, so
                                    // it is computed on the raw stored values instead of the
                                    // divided ones.
                                    double DistRetaIti = Utils.DistanciaLatLng_Int(LstItinerario[DistanciaForaIti.PosicaoIni].LATITUDE, LstItinerario[DistanciaForaIti.PosicaoIni].LONGITUDE,
                                        LstItinerario[DistanciaForaIti.PosicaoFim].LATITUDE, LstItinerario[DistanciaForaIti.PosicaoFim].LONGITUDE);
                                    LogProcessamento.Log("DistanciaReta = " + DistRetaIti);
                                    // This is the share of the segment covered before the
                                    // projection point: 30 over a length of 120 gives 25.
                                    double PctPontoIni = (DistPontoIni / DistRetaIti * 100);//porcentagem relativo à reta total que ta o ponto
                                    LogProcessamento.Log("PercentualPontoIni = " + PctPontoIni);
                                    double DifPercentualIti = Math.Abs(LstItinerario[DistanciaForaIti.PosicaoIni].DISTANCIAPERCENTUAL - LstItinerario[DistanciaForaIti.PosicaoFim].DISTANCIAPERCENTUAL);
                                    LogProcessamento.Log("ListaIti[DistanciaIT.PosicaoIni].DISTANCIAPERCENTUAL = " + LstItinerario[DistanciaForaIti.PosicaoIni].DISTANCIAPERCENTUAL);
                                    LogProcessamento.Log("ListaIti[DistanciaIT.PosicaoFim].DISTANCIAPERCENTUAL = " + LstItinerario[DistanciaForaIti.PosicaoFim].DISTANCIAPERCENTUAL);
                                    LogProcessamento.Log("DifPercentualIti = " + DifPercentualIti);
                                    // The start vertex's percentage is reduced by that share of
                                    // the segment's percentage span. For example, start 42.0, end
                                    // 40.0, span 2.0 and share 25 give 42.0 - 0.5 = 41.5.
                                    floDistanciaPercentual = LstItinerario[DistanciaForaIti.PosicaoIni].DISTANCIAPERCENTUAL - (float)((DifPercentualIti * PctPontoIni) / 100);
                                    LogProcessamento.Log("DistanciaPercentual = " + floDistanciaPercentual);
                                    double DifKmIti = Math.Abs((LstItinerario[DistanciaForaIti.PosicaoIni].DISTANCIA - LstItinerario[DistanciaForaIti.PosicaoFim].DISTANCIA));
                                    LogProcessamento.Log("ListaIti[DistanciaIT.PosicaoIni].DISTANCIA = " + LstItinerario[DistanciaForaIti.PosicaoIni].DISTANCIA);
                                    LogProcessamento.Log("ListaIti[DistanciaIT.PosicaoFim].DISTANCIA = " + LstItinerario[DistanciaForaIti.PosicaoFim].DISTANCIA);
                                    LogProcessamento.Log("DifKmIti = " + DifKmIti);
                                    // The same interpolation is applied to DISTANCIA. With start
                                    // 5000, end 5400 and share 25, the difference 400 gives 5000 -
                                    // 100 = 4900. The int cast then truncates toward zero.
                                    double Km = LstItinerario[DistanciaForaIti.PosicaoIni].DISTANCIA -
                                        ((DifKmIti * PctPontoIni) / 100);
                                    intDistancia = (int)Km;
                                    LogProcessamento.Log("Distancia = " + intDistancia);
                                }
                                else
                                {
                                    // For any other projection type, the stored values of the
                                    // matched vertex Local are used with no interpolation.
                                    intDistancia = LstItinerario[Local].DISTANCIA;
                                    floDistanciaPercentual = LstItinerario[Local].DISTANCIAPERCENTUAL;
                                }
                                // This creates the link between the itinerary and the stop at the
                                // computed position. The CODIGO of the returned object is what the
                                // stop is registered under.
                                var pontoOnibus = Comp_Entidades_PontoOnibus.MontaInsereLinhaEnlacePontoOnibus(
                                    LTerm.LinhasEnlaceItinerarios.CODIGO,
                                    intDistancia,
                                    floDistanciaPercentual,
                                    entiPontoOnibus);
                                //insere ponto de ônibus no terminal
                                Comp_Entidades_PontoOnibus.MontaInsereLinhaEntidadePontoOnibus(LTerm.LINHA.CODIGO, 2, entiPontoOnibus);
                                // The new stop is registered at once, so this event counts as the
                                // first stop at the newly created point.
                                RegistrarParadaPontoOnibus(LTerm, pontoOnibus.CODIGO, historicoBusNet.DataHora);
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Looks for the point among line entities whose group code this line does not already
        /// have. It sets the record's stop code from the match and can create a link at the
        /// record's itinerary vertex. A stop is registered only when a link was created in this
        /// call.
        /// </summary>
        private void VerificaAberturaPortaTerminalTodos(HistoricoBusNet historicoBusNet, LinhaTerminal LTerm, LinhaTabela Linha)
        {
            // Every global entry whose CODIGOGRUPOENTIDADE appears in Linha.LinhasEntidades is
            // dropped before the search.
            var ListaLinhasEntidade = Compartilhados.Comp_ConfiguracoesPadroes.ListaLinhasEntidades
                //pega apenas as linhaEntidades que esta linha não possui
                .Where(l2 => !Linha.LinhasEntidades.Any(l1 => l1.CODIGOGRUPOENTIDADE == l2.CODIGOGRUPOENTIDADE))
                .ToList();
            //busca qual linhaEntidade, pega o ponto onibus e pega o codigo
            LinhasEntidades linhaEntidade = this.BuscaPontoDentroTerminalTodos(historicoBusNet.PontoGLatLng, ListaLinhasEntidade);
            // With no match, the record and the database are left untouched.
            if (linhaEntidade != null)
            {

                // Entidade is never null here, because BuscaPontoDentroTerminalTodos returns only
                // entries with a non-null Entidade.
                historicoBusNet.CodigoPontoOnibus =
                    linhaEntidade.Entidade.CODIGO_GRUPO;
                LinhasEnlacesPontosOnibus pontoOnibusEnlaceItinerario = null;
                // The >= 0 test also accepts a group code of 0. That case then fails the > 0 check
                // below, so no stop is registered for it.
                if (LTerm.LINHA.BUS_CRIAR_PONTO_ONIBUS == "T"
                    && historicoBusNet.CodigoPontoOnibus >= 0
                    && historicoBusNet.DentroItinerario
                    && historicoBusNet.PosicaoItinerarioReal >= 0
                    && historicoBusNet
                    .PosicaoItinerarioReal < LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas.Count)
                {
                    // The link takes the stored distance and percentage of the vertex at
                    // PosicaoItinerario, with no interpolation of the kind ProcessaSemRFID_old
                    // does.
                    pontoOnibusEnlaceItinerario = Comp_Entidades_PontoOnibus
                        .MontaInsereLinhaEnlacePontoOnibus(
                        LTerm.LinhasEnlaceItinerarios.CODIGO,
                        LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas[historicoBusNet.PosicaoItinerario].DISTANCIA,
                        LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas[historicoBusNet.PosicaoItinerario].DISTANCIAPERCENTUAL,
                        linhaEntidade.Entidade);
                    //insere ponto de ônibus no terminal
                    Comp_Entidades_PontoOnibus.MontaInsereLinhaEntidadePontoOnibus(LTerm.LINHA.CODIGO, 2, linhaEntidade.Entidade);
                }
                // If the line does not allow stop creation, pontoOnibusEnlaceItinerario stays null
                // and no stop is registered, even though the stop code was set.
                if (historicoBusNet.CodigoPontoOnibus > 0 && pontoOnibusEnlaceItinerario != null)
                    this.RegistrarParadaPontoOnibus(LTerm, pontoOnibusEnlaceItinerario.CODIGO, historicoBusNet.DataHora);
            }
        }
        /// <summary>
        /// Scans the list linearly and returns the first TIPO 1 entry with a shape that contains
        /// the point. It returns null for an empty list or when nothing matches, and where shapes
        /// overlap, list order decides the result.
        /// </summary>
        private LinhasEntidades BuscaPontoDentroTerminalTodos(GLatLng PontoGLatLng, List<LinhasEntidades> ListaLinhasEntidades)
        {
            LinhasEntidades PontoConteudo = null;
            for (int j = 0; j < ListaLinhasEntidades.Count; j++)
            {
                if (ListaLinhasEntidades[j].TIPO == 1 &&
                    ListaLinhasEntidades[j].Entidade != null &&
                    ListaLinhasEntidades[j].Entidade.EntidadesFormas != null &&
                    ListaLinhasEntidades[j].Entidade.EntidadesFormas.Count > 0)
                {
                    // Contem is reset for each entity, and shapes with a null GForma are skipped
                    // without changing it.
                    bool Contem = false;
                    // Busca em todas as formas da entidade ponto de interesse
                    for (int i = 0; i < ListaLinhasEntidades[j].Entidade.EntidadesFormas.Count; i++)
                    {
                        if (ListaLinhasEntidades[j].Entidade.EntidadesFormas[i].GForma != null)
                        {
                            Contem = ListaLinhasEntidades[j].Entidade.EntidadesFormas[i].GForma.Contem(PontoGLatLng);
                            if (Contem)
                            {
                                PontoConteudo = ListaLinhasEntidades[j];
                                break;
                            }
                        }
                    }
                    // The inner break only leaves the loop over shapes, so this second break is
                    // what stops the scan over entities.
                    if (Contem)
                    {
                        break;
                    }
                }
            }
            return PontoConteudo;
        }
        /// <summary>
        /// Makes one insert call per RFID string, tied to the terminal stop code, so duplicates in
        /// the list produce repeated calls and an empty list produces none.
        /// </summary>
        private void RegistraRFIDPontoOnibus(int CodigoLinhaTerminalPontoOnibus, List<string> ListaRFID,DateTime DataHoraPonto)
        {
            foreach (string rfid in ListaRFID)
            {
                var LinhaTerminalPontoOnibusRFID = new LinhaTerminalPontoOnibusRFID();
                LinhaTerminalPontoOnibusRFID.CODIGO_LINHAS_TERM_PONTO_ONIBUS = CodigoLinhaTerminalPontoOnibus;
                LinhaTerminalPontoOnibusRFID.RFID = rfid;
                //insere o código na terminalPontoOnibus
                DAOProcessamento.InserirLinhaTerminalPontoOnibusRFID(LinhaTerminalPontoOnibusRFID, true);
            }

        }
        /// <summary>
        /// Uses the same row type and the same DAO call as RegistraRFIDPontoOnibus, but fills
        /// CODIGO_LINHAS_TERMINAIS in place of the terminal stop code.
        /// </summary>
        private void RegistraRFIDLinhaTerminal(int CodigoLinhaTerminal, List<string> ListaRFID, DateTime DataHoraPonto)
        {
            foreach (string rfid in ListaRFID)
            {
                var LinhaTerminalPontoOnibusRFID = new LinhaTerminalPontoOnibusRFID();
                LinhaTerminalPontoOnibusRFID.CODIGO_LINHAS_TERMINAIS = CodigoLinhaTerminal;
                LinhaTerminalPontoOnibusRFID.RFID = rfid;
                //insere o código na terminalPontoOnibus
                DAOProcessamento.InserirLinhaTerminalPontoOnibusRFID(LinhaTerminalPontoOnibusRFID, true);
            }

        }
        //Regista a parada, caso esta parada ainda não está registrada na segunda tabela
        private void RegistrarParadaPontoOnibus(LinhaTerminal linhaTerminal, int codigoLinhaEnlacePontoOnibus, DateTime dataHora)
        {
            // The cached list on the LinhaTerminal is the source of truth for whether this link
            // was already stopped at during this trip.
            var linhaTerPontoOnibus = linhaTerminal
                .ListaLinhasTerminaisPontoOnibus
                .FirstOrDefault(l => l.CODIGO_LINHA_ENL_PONTO_ONIBUS == codigoLinhaEnlacePontoOnibus);
            //se ele ainda não foi parado nesse ponto
            if (linhaTerPontoOnibus == null)
            {
                // The first stop at a link creates the row with the event time as the realized
                // stop time.
                var terPontoOnibus = new LinhaTerminalPontoOnibus();
                terPontoOnibus.CODIGO_LINHA_TERMINAL = linhaTerminal.CODIGO;
                terPontoOnibus.CODIGO_LINHA_ENL_PONTO_ONIBUS = codigoLinhaEnlacePontoOnibus;
                terPontoOnibus.HORA_REALIZADA_PARADA = dataHora;
                DAOProcessamento.InserirLinhaTerminalPontoOnibus(terPontoOnibus, true);
                // Adding the row to the cache right after the insert makes a later call for the
                // same link take the update branch instead of inserting again.
                linhaTerminal.ListaLinhasTerminaisPontoOnibus.Add(terPontoOnibus);
                // Both real-time sinks are notified whenever a time is recorded, whether by insert
                // or by filling in a missing time.
                ServicoLinhasTempoReal.ContainerEventos.AddLinhaTerminalPontoOnibus(terPontoOnibus, linhaTerminal.CODIGO_LINHAS_TABELAS);
                //#AcumulaEventosCarga
                TempoRealEventos.AcumulaEventosCarga.Instance.AddLinhaTerminalPontoOnibus(linhaTerminal,terPontoOnibus);
            }
            else
            {
                // GetValueOrDefault returns DateTime.MinValue for null, so both null and MinValue
                // count as not yet stopped. An existing time is never overwritten, so the first
                // stop time wins.
                if (linhaTerPontoOnibus.HORA_REALIZADA_PARADA.GetValueOrDefault() == DateTime.MinValue)
                {
                    linhaTerPontoOnibus.HORA_REALIZADA_PARADA = dataHora;
                    // Only the code and the new time are sent through the anonymous object, so the
                    // other columns are not part of this update.
                    DAOProcessamento.AtualizarLinhaTerminalPontoOnibus(new { linhaTerPontoOnibus.CODIGO, linhaTerPontoOnibus.HORA_REALIZADA_PARADA }, true);
                    ServicoLinhasTempoReal.ContainerEventos.AddLinhaTerminalPontoOnibus(linhaTerPontoOnibus, linhaTerminal.CODIGO_LINHAS_TABELAS);
                    TempoRealEventos.AcumulaEventosCarga.Instance.AddLinhaTerminalPontoOnibus(linhaTerminal, linhaTerPontoOnibus);
                }
            }
        }
        /// <summary>
        /// Overwrites the line's single door-opening record with this history point and then
        /// persists it.
        /// </summary>
        private void SetaPontoAberturaPorta(LinhaTabela Linha, LinhaTerminal LTerm, HistoricoBusNet PontoHistorico)
        {

            // The record is created lazily and reused on every later call, so it always holds the
            // most recent door opening.
            if (Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta == null)
                Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta = new LinhasTabelasAberturaPorta();

            Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.CODIGO_LINHAS_TABELAS = Linha.CODIGO;
            Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.DATA_HORA = PontoHistorico.DataHora;
            Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.LATITUDE = PontoHistorico.Latitude;
            Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.LONGITUDE = PontoHistorico.Longitude;
            // PosicaoItinerario must be a valid index into the coordinate list, because it is used
            // here with no bounds check.
            Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.DISTANCIA = LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas[PontoHistorico.PosicaoItinerario].DISTANCIA;
            Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.DISTANCIAPERCENTUAL = LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas[PontoHistorico.PosicaoItinerario].DISTANCIAPERCENTUAL;
            Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.PontoGLatLng = PontoHistorico.PontoGLatLng;

            // A positive CODIGO marks a record that was already stored. The update sends only the
            // time and coordinates, so DISTANCIA and DISTANCIAPERCENTUAL reach the database only
            // through the insert.
            if (Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.CODIGO > 0)
            {
                DAOProcessamento.AtualizaLinhaTabelaAberturaPorta(new
                {
                    CODIGO = Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.CODIGO,
                    DATA_HORA = Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.DATA_HORA,
                    LATITUDE = Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.LATITUDE,
                    LONGITUDE = Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta.LONGITUDE
                }, true);
            }
            else
            {
                DAOProcessamento.InserirLinhaTabelaAberturaPorta(Linha.ControladorLinha.RFIDPontoHistoricoAberturaPorta, true);
            }
        }


        /// <summary>
        /// Returns the nearer of at most two candidate stops, or null when none lies within the
        /// configured radius. On equal distances, the first in the candidate order is kept.
        /// </summary>
        private Entidade BuscaPontoOnibusEntidades(GLatLng PontoGLatLng, List<Entidade> ListaEntidades)
        {
            // Caso existam dois pontos de ônibus próximos ao ônibus, escolhe o que está mais próximo
            List<DataAcces.Entidades.RegraNegocio.Entidade> ListaPontosOnibus = GetDoisPontosOnibusProximos(PontoGLatLng, ListaEntidades);

            if (ListaPontosOnibus == null || ListaPontosOnibus.Count == 0)
                return null;

            return ListaPontosOnibus.OrderBy(x => x.DistanciaPontoOnibus).First();
        }
        /// <summary>
        /// Each entity is tested on its first shape only, with the configured default radius.
        /// Matches get their distance from the point to the center of the first shape, and only the
        /// two nearest are returned.
        /// </summary>
        private List<DataAcces.Entidades.RegraNegocio.Entidade> GetDoisPontosOnibusProximos(GLatLng PontoGLatLng, List<Entidade> ListaEntidades)
        {
            LogProcessamento.Log(string.Format("ListaEntidades.Count = ({0})", ListaEntidades.Count));

            List<DataAcces.Entidades.RegraNegocio.Entidade> ListaPontosOnibus = new List<DataAcces.Entidades.RegraNegocio.Entidade>();

            for (int j = 0; j < ListaEntidades.Count; j++)
            {
                if (ListaEntidades[j].EntidadesFormas.Count > 0
                        && ListaEntidades[j].EntidadesFormas[0].GForma != null)
                {
                    // The radius comes from configuration through Cfg.CriaPO and is read again for
                    // each entity.
                    int raioPadrao = Cfg.CriaPO.CriaPontoOnibus_RaioPadrao_Metros;
                    bool Contem = ListaEntidades[j].EntidadesFormas[0].GForma.Contem(PontoGLatLng, raioPadrao);

                    if (Contem)
                    {
                        DataAcces.Entidades.RegraNegocio.Entidade PontoOnibus = ListaEntidades[j];
                        // The distance is written onto the entity object itself, which is an
                        // element of the caller's list, so the value stays on that shared object
                        // and is what both sorts read.
                        PontoOnibus.DistanciaPontoOnibus = Utils.DistanciaLatLng
                            (
                                PontoGLatLng.Lat,
                                PontoGLatLng.Lng,
                                PontoOnibus.EntidadesFormas[0].Forma.CENTRO_LATITUDE.Value / 1000000.0,
                                PontoOnibus.EntidadesFormas[0].Forma.CENTRO_LONGITUDE.Value / 1000000.0
                            );


                        // verifica se o ponto de ônibus na lista ainda não entrou na lista ListaPontosOnibus
                        if (ListaPontosOnibus.Where(x => x.CODIGO_GRUPO == PontoOnibus.CODIGO_GRUPO).Count() == 0)
                            ListaPontosOnibus.Add(PontoOnibus);

                        // The group check above keeps the first entity seen for each CODIGO_GRUPO,
                        // even when a later one of the same group is nearer. This log line runs
                        // for every matching entity.
                        LogProcessamento.Log(string.Format("ListaEntidades[j].CODIGO_GRUPO = ({0})", ListaEntidades[j].CODIGO_GRUPO));
                    }
                }
            }

            // pega apenas os dois pontos de ônibus mais próximos da latitude e longitude informada
            ListaPontosOnibus = ListaPontosOnibus.OrderBy(x => x.DistanciaPontoOnibus).Take(2).ToList();

            // Sorting ascending and taking two leaves zero, one or two entries, so matches at 40,
            // 12 and 75 become the entities at 12 and 40.
            return ListaPontosOnibus;
        }

        /// <summary>
        /// Returns the first imported stop whose first shape contains the point, in list order, or
        /// null if none does.
        /// </summary>
        private DataAcces.Entidades.RegraNegocio.Entidade BuscaPontoOnibusBaseDadosPrimeiro(LinhaTerminal LTerm, GLatLng PontoGLatLng)
        {
            DataAcces.Entidades.RegraNegocio.Entidade EntidadePontoOnibus = null;
            LogProcessamento.Log(string.Format("Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibus.Count = ({0})", Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados.Count));

            for (int j = 0; j < Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados.Count; j++)
            {
                if (Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados[j].EntidadesFormas.Count > 0
                        && Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados[j].EntidadesFormas[0].GForma != null)
                {
                    // Contem is called here without the radius argument, unlike in
                    // GetDoisPontosOnibusProximos, so only the shape itself is tested.
                    bool Contem = Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados[j].EntidadesFormas[0].GForma.Contem(PontoGLatLng);

                    if (Contem)
                    {
                        EntidadePontoOnibus = Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados[j];

                        LogProcessamento.Log(string.Format("Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibus[j].CODIGO_GRUPO = ({0})", Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados[j].CODIGO_GRUPO));

                        // Breaking on the first match means the list order decides the result, not
                        // the distance to the point.
                        break;
                    }
                }
            }

            return EntidadePontoOnibus;
        }
        #endregion Metodos Privados
    }
}
