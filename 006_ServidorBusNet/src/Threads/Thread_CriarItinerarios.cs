/*
 * Runs a background worker that, every five minutes, turns pending link-itinerary requests into
 * stored coordinate itineraries and then compresses old log files. The singleton instance owns one
 * thread, started once through Iniciar and asked to stop through the volatile flag set by Parar.
 * For each pending request, the worker reads the departure and arrival terminal records, loads the
 * vehicle's tracking history between those times, and builds a sequence of points carrying their
 * remaining distance and percentage. It then writes the points, the total distance and the
 * processed flags back through DAOProcessamento.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataAcces.DAO;
using ServidorBusNet.Compartilhados;

using LogBusNet.log;
using DataAcces.Entidades.RegraNegocio;
using System.Reflection;
using System.IO;
using System.IO.Compression;
using DataAcces.Entidades.Mapa;

namespace ServidorBusNet.Threads
{
    public class Thread_CriarItinerarios
    {
        /// <summary>
        /// The same lock guards both creating the instance and starting the thread, so concurrent
        /// callers can neither create two instances nor start two threads.
        /// </summary>
        static object s_LockInstancia = new object();
        private static Thread_CriarItinerarios s_Thread_CriarItinerarios = null;

        /// <summary>
        /// Created in Iniciar and never replaced, because Iniciado stays true afterwards.
        /// </summary>
        private Thread Thread_Itinerarios;
        private Logger LogThread_CriarItinerarios;

        //proprietade para ser Acessada de outro lugar
        public static Thread_CriarItinerarios Instance
        {
            get
            {
                lock (s_LockInstancia) // thread-safety
                {
                    // Lazy creation: the first caller builds the instance, and every later caller
                    // gets the same object.
                    if (s_Thread_CriarItinerarios == null) s_Thread_CriarItinerarios = new Thread_CriarItinerarios(); return s_Thread_CriarItinerarios;
                }
            }
        }
        /// <summary>
        /// Volatile so that the write in Parar, made on a caller's thread, is seen by the loop in
        /// Executar without caching.
        /// </summary>
        private volatile bool parar = false;

        /// <summary>
        /// Set once and never reset, so a call to Iniciar after Parar does not start a new thread.
        /// </summary>
        private bool Iniciado = false;

        private Thread_CriarItinerarios()
        {
            // The logger is created here, but Init is only called once the worker thread runs
            // Executar.
            LogThread_CriarItinerarios = new Logger(new FileLogger("CriarItinerarios"), "LogCriarItinerarios");
        }

        public void Iniciar()
        {
            lock (s_LockInstancia)
            {
                // The check and the set happen under the lock, so only the first call gets past
                // this line.
                if (Iniciado) return; Iniciado = true;
                Thread_Itinerarios = new Thread(Executar);
                // Cleared before Start, so the loop runs even if Parar was called before Iniciar.
                parar = false;
                Thread_Itinerarios.Start();
            }
        }

        public void Parar()
        {
            // Only raises the flag. The loop notices it after the current sleep and pass have
            // finished, so stopping can take up to five minutes plus one pass.
            parar = true;
        }

        private void Executar()
        {

            LogThread_CriarItinerarios.Init("Thread_CriarItinerarios");
            // Each pass sleeps first, so the first itinerary run happens five minutes (300000 ms)
            // after start.
            while (parar == false)
            {

                System.Threading.Thread.Sleep(300000);
                ProcessarEnlaceItinerarioPendente();
                CompactarLogs();
            }

        }

        /// <summary>
        /// Handles each pending request on its own. Failures inside one request are caught and
        /// logged per request, so the remaining requests still run. Requests skipped without being
        /// marked processed stay as they are in the database.
        /// </summary>
        private void ProcessarEnlaceItinerarioPendente()
        {
            try
            {
                List<EnlaceItinerarioPendente> ListaEnlaceItinerarioPendente = CarregarListaEnlaceItinerarioPendente();
                // The loader can return null if the DAO does, as well as an empty list after a
                // logged load error.
                if (ListaEnlaceItinerarioPendente == null || ListaEnlaceItinerarioPendente.Count <= 0) return;
                foreach (EnlaceItinerarioPendente ItiPendente in ListaEnlaceItinerarioPendente)
                {
                    try
                    {
                        LogThread_CriarItinerarios.Log("Inicio - Criar Itinerário - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);
                        //encontrar inico e fim
                        ItiPendente.LinhaTerminalIni = Comp_DaoCarregamento.daoCarregamento.GetLinhaTerminalCodigo(ItiPendente.CODIGO_LINHA_TERMINAL_INICIAL);
                        ItiPendente.LinhaTerminalFim = Comp_DaoCarregamento.daoCarregamento.GetLinhaTerminalCodigo(ItiPendente.CODIGO_LINHA_TERMINAL_FINAL);
                        // GetValueOrDefault turns a null time into DateTime.MinValue, so this
                        // catches both missing and unset departure or arrival times. Such requests
                        // are not marked processed.
                        if (ItiPendente.LinhaTerminalIni.HORA_REALIZADA_SAIDA.GetValueOrDefault() <= DateTime.MinValue || ItiPendente.LinhaTerminalFim.HORA_REALIZADA_CHEGADA.GetValueOrDefault() <= DateTime.MinValue)
                        {
                            LogThread_CriarItinerarios.Log("Fim Problema - Hora realizada saida ou chegada em branco - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);
                            continue;
                        }
                        LogThread_CriarItinerarios.Log(" - HORA_REALIZADA_SAIDA = " + ItiPendente.LinhaTerminalIni.HORA_REALIZADA_SAIDA.GetValueOrDefault());
                        LogThread_CriarItinerarios.Log(" - HORA_REALIZADA_CHEGADA = " + ItiPendente.LinhaTerminalFim.HORA_REALIZADA_CHEGADA.GetValueOrDefault());

                        //ir no histórico de espera e pegar os pontos desse período
                        ItiPendente.ListaRastreamentoHistorico = Comp_DaoCarregamento.daoCarregamento.CarregarHistoricoReprocessamentosLocal(
                            ItiPendente.CODIGO_VEICULO,
                            ItiPendente.LinhaTerminalIni.HORA_REALIZADA_SAIDA.GetValueOrDefault(),
                            ItiPendente.LinhaTerminalFim.HORA_REALIZADA_CHEGADA.GetValueOrDefault());
                        LogThread_CriarItinerarios.Log(" ListaRastreamentoHistorico.Count  = " + ItiPendente.ListaRastreamentoHistorico.Count);
                        if (ItiPendente.ListaRastreamentoHistorico == null || ItiPendente.ListaRastreamentoHistorico.Count <= 0)
                        {
                            LogThread_CriarItinerarios.Log("Fim Problema - ListaRastreamentoHistorico nulla ou vazia - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);
                            // No tracking points in the window means there is nothing to build, so
                            // the request is closed as processed instead of being retried.
                            DataAcces.DAO.DAOProcessamento.AtualizaEnlaceItinerarioPendente(new { CODIGO = ItiPendente.CODIGO, PROCESSADO = "T", DATA_HORA_PROCESSADO = DateTime.Now }, true);
                            continue;
                        }
                        LogThread_CriarItinerarios.Log(" - Histórico primeiro ponto = " + ItiPendente.ListaRastreamentoHistorico.First().DATAHORA);
                        LogThread_CriarItinerarios.Log(" -   Histórico último ponto = " + ItiPendente.ListaRastreamentoHistorico.Last().DATAHORA);

                        // listar pontos de itinerário destino -- codigo enlace
                        ItiPendente.Enlace = Comp_DaoCarregamento.daoCarregamento.GetLinhaTerminalEnlace(ItiPendente.CODIGO_ENLACE);
                        if (ItiPendente.Enlace == null)
                        {
                            LogThread_CriarItinerarios.Log("Fim Problema - Enlace nullo - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);
                            continue;
                        }
                        // If coordinates already exist for this link, the request is closed
                        // without inserting, so the same itinerary is not stored twice.
                        int itinCount = Comp_DaoCarregamento.daoCarregamento.GetLinhasEnlaceItinerariosCoordenadasRot(ItiPendente.CODIGO_ENLACE).Count();
                        if (itinCount > 0)
                        {
                            // Itinerario já criado e sendo finalizado
                            LogThread_CriarItinerarios.Log("Fim Problema - Itinerário já existente - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);
                            DataAcces.DAO.DAOProcessamento.AtualizaEnlaceItinerarioPendente(new { CODIGO = ItiPendente.CODIGO, PROCESSADO = "T", DATA_HORA_PROCESSADO = DateTime.Now }, true);
                            continue;
                        }
                        // Fills ListaEnlaceItinerariosCoordenadas and sets
                        // Enlace.DistanciaTotalMetros, which the writes below rely on.
                        MontarItinerarioCoordenadas(ItiPendente);
                        // An itinerary needs at least a start and an end point. With fewer,
                        // nothing is written and the request stays unprocessed.
                        if (ItiPendente.ListaEnlaceItinerariosCoordenadas.Count < 2)
                        {
                            LogThread_CriarItinerarios.Log("Fim Problema - Gerou menos que 2 pontos de itinerário - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);
                            continue;
                        }
                        // The order of writes is: total distance on the link, the coordinate rows,
                        // the pending request marked "T", and finally the line table flagged as
                        // updated.
                        DataAcces.DAO.DAOProcessamento.AtualizaLinhaEnlace(new { CODIGO = ItiPendente.CODIGO_ENLACE, DistanciaTotalMetros = ItiPendente.Enlace.DistanciaTotalMetros }, true);
                        DataAcces.DAO.DAOProcessamento.InserirLinhasEnlaceItinerariosCoordenadas(ItiPendente.ListaEnlaceItinerariosCoordenadas, true);
                        DataAcces.DAO.DAOProcessamento.AtualizaEnlaceItinerarioPendente(new { CODIGO = ItiPendente.CODIGO, PROCESSADO = "T", DATA_HORA_PROCESSADO = DateTime.Now }, true);
                        DataAcces.DAO.DAOProcessamento.AtualizarLinhaTabela(new { CODIGO = ItiPendente.CODIGO_LINHA_TABELA, ATUALIZADO = "T" }, true);
                        LogThread_CriarItinerarios.Log("Fim - Criar Itinerário - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);

                    }
                    catch (Exception exIni)
                    {
                        LogThread_CriarItinerarios.Error(exIni, "Erro em for CriarItinerario - EnlaceItinerarioPendente.CODIGO = " + ItiPendente.CODIGO);
                    }
                }

            }
            catch (Exception ex)
            {
                LogThread_CriarItinerarios.Error(ex, "Erro em CriarItinerario");
            }
        }

        /// <summary>
        /// Monta lista de pontos do itinerário
        /// </summary>
        /// <param name="ItiPendente"></param>
        private void MontarItinerarioCoordenadas(EnlaceItinerarioPendente ItiPendente)
        {
            // Unless the history is null, ListaEnlaceItinerariosCoordenadas must already exist,
            // because points are inserted into it below.
            if (ItiPendente.ListaRastreamentoHistorico == null)
                ItiPendente.ListaEnlaceItinerariosCoordenadas = new List<LinhasEnlaceItinerariosCoordenadas>();

            // Sorting by DATAHORA puts the points in travel order, which is needed for the
            // backwards pass that accumulates distance.
            ItiPendente.ListaRastreamentoHistorico = ItiPendente.ListaRastreamentoHistorico.OrderBy(h => h.DATAHORA).ToList();
            int distAnterior = 0;
            // Walks from the last point back to the first, so each point's DISTANCIA is the path
            // distance still left to the end. Example with points A, B, C: C gets 0; B gets
            // dist(C,B)=400; A gets dist(B,A)+400, for example 300+400=700.
            for (int i = ItiPendente.ListaRastreamentoHistorico.Count - 1; i >= 0; i--)
            {
                var Novo = new LinhasEnlaceItinerariosCoordenadas();
                Novo.CODIGOENLACE = ItiPendente.CODIGO_ENLACE;
                Novo.LATITUDE = ItiPendente.ListaRastreamentoHistorico[i].LATITUDE;
                Novo.LONGITUDE = ItiPendente.ListaRastreamentoHistorico[i].LONGITUDE;
                // SEQUENCIA keeps the index in the time order, so the first point is 0 even though
                // points are created last-first.
                Novo.SEQUENCIA = i;
                Novo.CALCULA_TEMPO = "F";
                Novo.PROXIMO_TERMINAL_VISIVEL = "F";

                if (i == ItiPendente.ListaRastreamentoHistorico.Count - 1)
                {
                    // se for o último registro
                    Novo.DISTANCIA = 0;
                    distAnterior = 0;
                }
                else
                {
                    // se não for o último registro
                    var lat = ItiPendente.ListaRastreamentoHistorico[i + 1].LATITUDE / 1000000d;
                    var lon = ItiPendente.ListaRastreamentoHistorico[i + 1].LONGITUDE / 1000000d;
                    var latNovo = Novo.LATITUDE / 1000000d;
                    var lonNovo = Novo.LONGITUDE / 1000000d;
                    // The leg distance is cut to an int before it is added to the running total,
                    // so each leg loses its fraction of a metre.
                    Novo.DISTANCIA = (int)DistanciaGPS.DistanciaPontosGPS(lon, lat, lonNovo, latNovo);
                    Novo.DISTANCIA = Novo.DISTANCIA + distAnterior;
                    distAnterior = Novo.DISTANCIA;
                }

                // Inserting at the front undoes the reverse walk, so the list ends up in travel
                // order: A(700), B(400), C(0).
                ItiPendente.ListaEnlaceItinerariosCoordenadas.Insert(0, Novo);
            }

            // The first point carries the whole path length, because it is the accumulated
            // distance from the start to the end.
            double distTotal = ItiPendente.ListaEnlaceItinerariosCoordenadas.First().DISTANCIA;
            for (int i = 0; i < ItiPendente.ListaEnlaceItinerariosCoordenadas.Count; i++)
            {
                // DISTANCIA is divided by a double, so the division is not integer division. In
                // the example, A gets 100, B gets 400/700*100, about 57.14, and C gets 0.
                ItiPendente.ListaEnlaceItinerariosCoordenadas[i].DISTANCIAPERCENTUAL =
                        (float)(ItiPendente.ListaEnlaceItinerariosCoordenadas[i].DISTANCIA / distTotal) * 100;
            }

            ItiPendente.Enlace.DistanciaTotalMetros = (int)distTotal;
        }



        /// <summary>
        /// Works differently from MontarItinerarioCoordenadas. Each point's distance is the
        /// straight line to the final point, not the path walked, and percentages are relative to
        /// the straight line from first to last point. Points are appended in time order.
        /// </summary>
        private void MontarItinerarioCoordenadas_old(EnlaceItinerarioPendente ItiPendente)
        {
            if (ItiPendente.ListaRastreamentoHistorico == null)
                ItiPendente.ListaEnlaceItinerariosCoordenadas = new List<LinhasEnlaceItinerariosCoordenadas>();

            ItiPendente.ListaRastreamentoHistorico = ItiPendente.ListaRastreamentoHistorico.OrderBy(h => h.DATAHORA).ToList();

            var lat1 = ItiPendente.ListaRastreamentoHistorico.Last().LATITUDE / 1000000d;
            var lon1 = ItiPendente.ListaRastreamentoHistorico.Last().LONGITUDE / 1000000d;
            var lat0 = ItiPendente.ListaRastreamentoHistorico.First().LATITUDE / 1000000d;
            var lon0 = ItiPendente.ListaRastreamentoHistorico.First().LONGITUDE / 1000000d;

            // Example: if the first point lies 1000 m in a straight line from the last, a midpoint
            // 600 m away from the last gets 60 percent. A point farther away than the first one
            // would get more than 100.
            double distIni = (int)DistanciaGPS.DistanciaPontosGPS(lon1, lat1, lon0, lat0);


            for (int i = 0; i < ItiPendente.ListaRastreamentoHistorico.Count; i++)
            {
                var Novo = new LinhasEnlaceItinerariosCoordenadas();
                Novo.CODIGOENLACE = ItiPendente.CODIGO_ENLACE;
                Novo.LATITUDE = ItiPendente.ListaRastreamentoHistorico[i].LATITUDE;
                Novo.LONGITUDE = ItiPendente.ListaRastreamentoHistorico[i].LONGITUDE;
                Novo.SEQUENCIA = i;
                Novo.CALCULA_TEMPO = "F";

                var lat = Novo.LATITUDE / 1000000d;
                var lon = Novo.LONGITUDE / 1000000d;

                Novo.DISTANCIA = (int)DistanciaGPS.DistanciaPontosGPS(lon1, lat1, lon, lat);
                Novo.DISTANCIAPERCENTUAL = (float)(Novo.DISTANCIA / distIni) * 100;

                ItiPendente.ListaEnlaceItinerariosCoordenadas.Add(Novo);

            }
            // Stores the straight-line distance between the endpoints as the total, not the sum of
            // the legs.
            ItiPendente.Enlace.DistanciaTotalMetros = (int)distIni;
        }

        /// <summary>
        /// Carrega a lista de Itinerarios Pendentes para criar Itinerario
        /// </summary>
        /// <returns></returns>
        private List<EnlaceItinerarioPendente> CarregarListaEnlaceItinerarioPendente()
        {
            // Starts as an empty list, so a failed load returns empty rather than throwing.
            List<EnlaceItinerarioPendente> ListaEnlaceItinerarioPendente = new List<EnlaceItinerarioPendente>();
            try
            {
                ListaEnlaceItinerarioPendente = Comp_DaoCarregamento.daoCarregamento.GetEnlaceItinerarioPendente();
            }
            catch (Exception ex)
            {
                LogThread_CriarItinerarios.Error(ex, "Erro em CarregarListaEnlaceItinerarioPendente");
            }
            return ListaEnlaceItinerarioPendente;
        }

        /// <summary>
        /// Only runs when Config.Configuracao.CompactarLogs is enabled. It reads the
        /// Logs/ServidorBusNet folder next to the executing assembly.
        /// </summary>
        private void CompactarLogs()
        {
            if (Config.Configuracao.CompactarLogs)
            {
                LogThread_CriarItinerarios.Log("CompactarLogs");
                try
                {
                    string path = string.Empty;
                    path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    path = System.IO.Path.Combine(path, "Logs");
                    path = System.IO.Path.Combine(path, "ServidorBusNet");
                    LogThread_CriarItinerarios.Log(string.Format("Diretório log = {0}", path));
                    DirectoryInfo directorySelected = new DirectoryInfo(path);

                    // Takes a snapshot of the folder. Archives created during this pass are not in
                    // the array, so they are never compressed again here.
                    FileInfo[] files = directorySelected.GetFiles("*.*");

                    foreach (FileInfo fi in files)
                    {
                        LogThread_CriarItinerarios.Log(fi.Name);
                        // The cutoff is midnight two days back. A file qualifies only if it was
                        // created before that day, is larger than 100 bytes, and has no ".gz" file
                        // with the same name already present.
                        DateTime minDate = DateTime.Now.Date.AddDays(-2);
                        int cont = (from x in files where x.Name == (fi.Name + ".gz") select x).Count();
                        if (fi.CreationTime.Date < minDate && fi.Length > 100 && cont == 0)
                        {
                            try
                            {
                                bool deletar = false;
                                using (FileStream originalFileStream = fi.OpenRead())
                                {
                                    FileAttributes fileAttribs = File.GetAttributes(fi.FullName);
                                    // Only visible ".txt" files are compressed. Other files pass
                                    // the date and size checks but are left alone, and deletar
                                    // stays false.
                                    if ((fileAttribs & FileAttributes.Hidden) != FileAttributes.Hidden && fi.Extension == ".txt")
                                    {
                                        using (FileStream compressedFileStream = File.Create(fi.FullName + ".gz"))
                                        {
                                            using (GZipStream compressionStream = new GZipStream(compressedFileStream,
                                               CompressionMode.Compress))
                                            {
                                                // Copies the whole source into the gzip stream. The
                                                // archive on disk is complete only when the using
                                                // blocks dispose the streams.
                                                originalFileStream.CopyTo(compressionStream);

                                                Console.WriteLine("Compressed {0} from {1} to {2} bytes.",
                                                    fi.Name, fi.Length.ToString(), compressedFileStream.Length.ToString());
                                                deletar = true;
                                            }
                                        }
                                    }
                                }

                                // The original is deleted only after every stream is disposed and
                                // only if compression finished. This way the file is no longer
                                // held open and is not lost without an archive.
                                if (deletar)
                                    File.Delete(fi.FullName);

                            }
                            catch (IOException)
                            {
                                LogThread_CriarItinerarios.Log("Erro de IO. Acho que o arquivo esta em uso.");
                            }
                        }
                    }
                    LogThread_CriarItinerarios.Log("");
                }
                catch (Exception ex)
                {
                    LogThread_CriarItinerarios.Error(ex, "erro ao compactar logs");
                }
            }
        }

    }
}
