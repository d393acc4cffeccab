/*
 * Writes vehicle operation, line, timetable, bus-stop, alarm and forecast records through the
 * Entity Framework EntityContext, with static methods per table and operation. Every database
 * method opens its own EntityContext inside a using block, so no tracking state survives between
 * calls and the only shared state is the static logger. Insert methods Add an entity and call
 * SaveChanges once. Update methods pass an object, often anonymous, to the Update extension of the
 * matching set, and several wrap that in a loop that makes up to three attempts 250 ms apart. Most
 * methods write paired ini/fim log lines when Logar is true, usually with the fields rendered by
 * LogarAtualizacao.
 */
using AutoMapper;
using DataAcces.DAO.Utils;
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using DataAcces.Mapping.Extenders;
using LogBusNet.log;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DataAcces.DAO
{
    /// <summary>
    /// Static holder with no instance state. Callers may invoke the methods in any order, since
    /// each one builds and disposes its own context.
    /// </summary>
    public static class DAOProcessamento
    {
        /// <summary>
        /// Log configurado atraves do arquivo LogBusNet.config
        /// solicitar o bouget do componente para configurar seus parâmetros
        /// </summary>
        public static LogBusNet.log.Logger LogDAOProcessamento = new LogBusNet.log.Logger(new LogBusNet.log.FileLogger("DAOProcessamento"), "LogDAOProcessamento");
        /// <summary>
        /// Renders every public property of obj as NAME = value, joined by " - ", for log lines.
        /// Property names are upper-cased, and a null value leaves nothing after the equals sign.
        /// For new { CODIGO = 7, STATUS = "D" } the result is CODIGO = 7 - STATUS = D, in the order
        /// reflection returns the properties. An object with no public properties yields an empty
        /// string, and a null obj throws when GetType is called.
        /// </summary>
        private static string LogarAtualizacao(object obj)
        {
			string retorno = string.Empty;
			// GetProperties with no flags returns public properties only, so non-public members of
			// the entity never appear in the log.
			PropertyInfo[] propriedades = obj.GetType().GetProperties();
			for (int i = 0; i < propriedades.Length; i++)
			{
				var propriedade = propriedades[i].Name.ToUpper();

				retorno += propriedade + " = ";

				// The value becomes text through ToString, so collections and nested entities
				// appear as whatever their type's ToString returns.
				var val = propriedades[i].GetValue(obj, null);

				// The separator is added after every value except the last, so no trailing " - "
				// appears.
				if (i == propriedades.Length - 1)
					retorno += val != null ? val.ToString() : null;
				else
					retorno += (val != null ? val.ToString() : null) + " - ";
			}
			return retorno;
		}
        /// <summary>
        /// Applies the values in atualizar to a LinhaTabela row through the Update extension,
        /// making up to three attempts. After the third failure it returns normally, and the errors
        /// are left only in the log.
        /// </summary>
        public static void AtualizarLinhaTabela(object atualizar,bool Logar = true)
        {
            // The full field dump is written once before the first attempt, so retries do not
            // repeat it.
            if (Logar)
                LogDAOProcessamento.Log("LinhaTabela Ini" + " - " + LogarAtualizacao(atualizar));

            // i counts attempts. A failure at i = 1, 2 and 3 pushes it to 4 and ends the loop, so
            // at most three attempts run; a success sets it straight to 4.
            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        // No SaveChanges follows here, unlike most update methods below, so what
                        // reaches the database depends entirely on Update.
                        db.dbsLinhasTabelas.Update<LinhaTabela>(db, atualizar);
                    }
                    // i is set to 4 before the Fim log. If that log throws, the catch raises i to
                    // 5 and the loop exits without repeating the update.
                    i = 4;
                    if (Logar)
                        LogDAOProcessamento.Log("LinhaTabela Fim");
                }
                catch (Exception ex)
                {
                    // Both the exception and its inner exception are logged, because data-layer
                    // errors often carry the underlying cause in the inner one.
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    // The 250 ms pause also runs after the last failed attempt, just before the
                    // loop ends.
                    System.Threading.Thread.Sleep(250);
                    // Here the number is logged before the increment, so the lines read Tentativa
                    // = 1, 2, 3 for the attempt that failed.
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                    i++;
                }

            } while (i < 4);
        }
        /// <summary>
        /// Same three-attempt shape as AtualizarLinhaTabela, for LinhaTerminal rows, again with no
        /// SaveChanges after Update.
        /// </summary>
        public static void AtualizarLinhaTabelaTerminais(object atualizar, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("LinhasTerminais" + " Ini" + " - " + LogarAtualizacao(atualizar));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsLinhaTerminal.Update<LinhaTerminal>(db, atualizar);
                    }
                    i = 4;
                    if (Logar)
                        LogDAOProcessamento.Log("LinhasTerminais" + " Fim");
                }
                catch (Exception ex)
                {
                    // Incrementing before logging makes the lines read Tentativa = 2, 3, 4 after
                    // failed attempts 1, 2, 3, one higher than in AtualizarLinhaTabela.
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Makes a single attempt with no try block, so any exception from Update reaches the
        /// caller and the fim line is then not written. Its log lines carry no field values.
        /// </summary>
        public static void AtualizarPrjetos(object atualizar, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizarPrjetos ini");

            using (EntityContext db = new EntityContext())
            {
                db.dbsProjetos.Update<Projetos>(db, atualizar);
            }

            if (Logar)
                LogDAOProcessamento.Log("AtualizarPrjetos fim");
        }
        /// <summary>
        /// Same single-attempt pattern as AtualizarPrjetos, for VeiculoAlarme rows.
        /// </summary>
        public static void AtualizarVeiculosAlarmes(object atualizar, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("VeiculosAlarmes ini");

            using (EntityContext db = new EntityContext())
            {
                db.dbsVeiculoAlarme.Update<VeiculoAlarme>(db, atualizar);
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("VeiculosAlarmes fim");
            }
        }
        /// <summary>
        /// Insert pattern shared by the Inserir methods: Add the entity to a fresh context and
        /// commit it with one SaveChanges. There is no retry, so a failure propagates to the caller
        /// and the fim line is skipped.
        /// </summary>
        public static void InserirLinhasFcvsPercPrevLog(Entidades.RegraNegocio.PercentualPrevisao.LinhasFcvsPercPrevLog Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhasFcvsPercPrevLog ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasFcvsPercPrevLog.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirLinhasFcvsPercPrevLog fim");
            }
        }
        /// <summary>
        /// Same insert pattern, into the LinhasFcvsPrevLogTerminal set.
        /// </summary>
        public static void InserirLinhasFcvsPrevLogTerminal(Entidades.RegraNegocio.PercentualPrevisao.LinhasFcvsPrevLogTerminal Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhasFcvsPrevLogTerminal ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasFcvsPrevLogTerminal.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirLinhasFcvsPrevLogTerminal fim");
            }
        }
        /// <summary>
        /// Adds to the same VeiculosOpRealReproc set as InserirVeiculosOpRealReproc below, with
        /// identical steps and only different log text.
        /// </summary>
        public static void InserirVeiculos_Op_Real_Reproc(VeiculosOpRealReproc Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirVeiculos_Op_Real_Reproc ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsVeiculosOpRealReproc.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirVeiculos_Op_Real_Reproc fim");
            }
        }
        /// <summary>
        /// Insert pattern for VeiculosOperacaoRealizada; AtualizaVeiculosOperacaoRealizada below
        /// updates the same set.
        /// </summary>
        public static void InserirVeiculosOperacaoRealizada(VeiculosOperacaoRealizada Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirVeiculosOperacaoRealizada ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsVeiculosOperacaoRealizada.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirVeiculosOperacaoRealizada fim");
            }
        }
        /// <summary>
        /// Three-attempt update of VeiculosOperacaoRealizada. Unlike AtualizarLinhaTabela, it calls
        /// SaveChanges after Update in the same context. Both calls sit inside the try, so a
        /// failure in either counts as a failed attempt.
        /// </summary>
        public static void AtualizaVeiculosOperacaoRealizada(object Update, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizaVeiculosOperacaoRealizada ini" + " - " + LogarAtualizacao(Update));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsVeiculosOperacaoRealizada.Update<VeiculosOperacaoRealizada>(db, Update);
                        db.SaveChanges();
                    }
                    i = 4;
                    if (Logar)
                    {
                        LogDAOProcessamento.Log("AtualizaVeiculosOperacaoRealizada fim");
                    }
                }
                catch (Exception ex)
                {
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Same steps as InserirVeiculos_Op_Real_Reproc, writing to the same set.
        /// </summary>
        public static void InserirVeiculosOpRealReproc(VeiculosOpRealReproc Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirVeiculosOpRealReproc ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsVeiculosOpRealReproc.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirVeiculosOpRealReproc fim");
            }
        }
        /// <summary>
        /// Three-attempt update for LinhasEnlaceItinerarios, with the same loop and counters as
        /// AtualizaVeiculosOperacaoRealizada.
        /// </summary>
        public static void AtualizaLinhaEnlace(object Update, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizaLinhaEnlace ini" + " - " + LogarAtualizacao(Update));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsLinhasEnlaceItinerarios.Update<LinhasEnlaceItinerarios>(db, Update);
                        db.SaveChanges();
                    }
                    i = 4;
                    if (Logar)
                    {
                        LogDAOProcessamento.Log("AtualizaLinhaEnlace fim");
                    }
                }
                catch (Exception ex)
                {
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Same three-attempt update with SaveChanges, applied to the Linha set.
        /// </summary>
        public static void AtualizaLinha(object Update, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizaLinha ini" + " - " + LogarAtualizacao(Update));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsLinha.Update<Linha>(db, Update);
                        db.SaveChanges();
                    }
                    i = 4;
                    if (Logar)
                    {
                        LogDAOProcessamento.Log("AtualizaLinha fim");
                    }
                }
                catch (Exception ex)
                {
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Adds every coordinate in ListaInsere to one context and writes them with a single
        /// SaveChanges, rather than one commit per item.
        /// </summary>
        public static void InserirLinhasEnlaceItinerariosCoordenadas(List<LinhasEnlaceItinerariosCoordenadas> ListaInsere, bool Logar = true)
        {
            // With Logar true, only the first item is logged, and an empty list throws
            // ArgumentOutOfRangeException here before any database work. With Logar false, an
            // empty list just saves nothing. The log text reads InserirLinhasEnlacesPontosOnibus,
            // the same as that method's own lines.
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhasEnlacesPontosOnibus ini" + " - " + LogarAtualizacao(ListaInsere[0]));

            using (EntityContext db = new EntityContext())
            {
                for (int i = 0; i < ListaInsere.Count; i++)
                {
                    db.dbsLinhasEnlaceItinerariosCoordenadas.Add(ListaInsere[i]);
                }
                
                // Entity Framework 6 runs one SaveChanges in a single transaction, so a failure
                // leaves none of the listed coordinates stored.
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirLinhasEnlacesPontosOnibus fim");
            }
        }
        /// <summary>
        /// Reproceda eventos de alarmes conforme período e alarmes enviados.
        /// ESTE MÉTODO SERVE APENAS PARA SER EXECUTADO MANUALMENTE.
        /// </summary>
        /// <param name="pNumeroSerie">Veículo a ser reprocessado</param>
        /// <param name="pDataHoraIni">Data e hora inicial do reprocessamento</param>
        /// <param name="pDataHoraFim">Data e hora final do reprocessamento</param>
        /// <param name="ListaAlarmes">Lista de alarmes selecionados</param>
        public static void RreprocessaEventosAlarmes(string pNumeroSerie, DateTime pDataHoraIni, DateTime pDataHoraFim, List<VeiculoAlarme> ListaAlarmes)
        {
            // One context is shared by the status updates, the query and the final SaveChanges.
            using (EntityContext db = new EntityContext())
            {
                // Each selected alarm gets STATUS D through Update, using an anonymous object
                // keyed by CODIGO.
                foreach (var al in ListaAlarmes)
                {
                    db.dbsVeiculoAlarme.Update<VeiculoAlarme>(db, new { CODIGO = al.CODIGO, STATUS = "D"});
                    // These log lines begin with FechaVeiculoOperacaoRealizada rather than this
                    // method's name.
                    LogDAOProcessamento.Log("FechaVeiculoOperacaoRealizada - Setou Deletado para o alarme = " + al.CODIGO);
                }

                List<AlarmesTempoRealProcessados> lista = null;

                // Eagerly loads the vehicle's processed events together with their
                // ALARMES_TEMPOREAL_PROC_INF_DIN children, with both ends of the period inclusive.
                // For 08:00 to 09:00, an event stamped exactly 09:00 is included. The filter uses
                // only the serial number and period, not ListaAlarmes, so every processed event in
                // that window is moved back.
                lista = db.dbsAlarmesTempoRealProcessados.Include("ALARMES_TEMPOREAL_PROC_INF_DIN")
                                                 .Where(lt => lt.NUMERO_SERIE == pNumeroSerie &&
                                                     lt.DATAHORA >= pDataHoraIni && lt.DATAHORA <= pDataHoraFim).ToList();
                // When no events match, the block is skipped and no inserts or removals are saved.
                if (lista != null && lista.Count > 0)
                {
                    for (int i = 0; i < lista.Count; i++)
                    {
                        // Sorting the children in place with OrdenaPorCodigo fixes the order in
                        // which their copies are added to the new event.
                        lista[i].ALARMES_TEMPOREAL_PROC_INF_DIN.Sort(new OrdenaPorCodigo());

                        // The new AlarmesTempoReal is built field by field from the processed
                        // event. Fields not copied below keep their default values.
                        AlarmesTempoReal ins_al = new AlarmesTempoReal();

                        ins_al.IDENTIFICADOR_TECNOLOGIA = lista[i].IDENTIFICADOR_TECNOLOGIA;
                        ins_al.IDENTIFICADOR_EVENTO = lista[i].IDENTIFICADOR_EVENTO;
                        ins_al.IDENTIFICADOR_DISPOSITIVO = lista[i].IDENTIFICADOR_DISPOSITIVO;
                        ins_al.NUMERO_SERIE = lista[i].NUMERO_SERIE;
                        ins_al.DATAHORA = lista[i].DATAHORA;
                        ins_al.LONGITUDE = lista[i].LONGITUDE;
                        ins_al.LATITUDE = lista[i].LATITUDE;
                        ins_al.VELOCIDADE = lista[i].VELOCIDADE;
                        ins_al.SINALGPS = lista[i].SINALGPS;
                        ins_al.DIRECAO = lista[i].DIRECAO;
                        ins_al.INFORMACAO_ADICIONAL = lista[i].INFORMACAO_ADICIONAL;
                        ins_al.ORIGEM = lista[i].ORIGEM;
                        ins_al.MOTORISTA = lista[i].MOTORISTA;
                        ins_al.HODOMETRO = lista[i].HODOMETRO;
                        ins_al.HODOMETRO_SOBRA = lista[i].HODOMETRO_SOBRA;
                        ins_al.HORIMETRO = lista[i].HORIMETRO;
                        ins_al.SINCRONIZADOR_EVENTO = lista[i].SINCRONIZADOR_EVENTO;

                        // Only INFORMACAO is copied from each child; no other child field is
                        // carried over.
                        for (int j = 0; j < lista[i].ALARMES_TEMPOREAL_PROC_INF_DIN.Count; j++)
                        {
                            AlarmesTempoRealInfDin infdin = new AlarmesTempoRealInfDin();
                            infdin.INFORMACAO = lista[i].ALARMES_TEMPOREAL_PROC_INF_DIN[j].INFORMACAO;
                            ins_al.ALARMES_TEMPOREAL_INF_DIN.Add(infdin);
                        }
                        

                        // Add and Remove only mark changes in the context; both take effect
                        // together at the SaveChanges after the loop.
                        db.dbsAlarmesTempoReal.Add(ins_al);
                        LogDAOProcessamento.Log("RreprocessaEventosAlarmes - " + LogarAtualizacao(ins_al));
                        db.dbsAlarmesTempoRealProcessados.Remove(lista[i]);
                        // The removed event is logged after Remove, and the object still holds its
                        // loaded values at this point.
                        LogDAOProcessamento.Log("RreprocessaEventosAlarmes - " + LogarAtualizacao(lista[i]));
                    }

                    // A single SaveChanges writes every new event and every deletion together, so
                    // the batch is committed or rejected as a whole.
                    db.SaveChanges();
                    
                }
            }
        }
        /// <summary>
        /// Insert pattern for LinhasEnlacesPontosOnibus.
        /// </summary>
        public static void InserirLinhasEnlacesPontosOnibus(LinhasEnlacesPontosOnibus Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhasEnlacesPontosOnibus ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasEnlacesPontosOnibus.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirLinhasEnlacesPontosOnibus fim");
            }
        }
        /// <summary>
        /// Insert pattern for LinhasTabelasAberturaPorta; AtualizaLinhaTabelaAberturaPorta below
        /// updates the same set.
        /// </summary>
        public static void InserirLinhaTabelaAberturaPorta(LinhasTabelasAberturaPorta Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaTabelaAberturaPorta ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasTabelasAberturaPorta.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaTabelaAberturaPorta fim");
        }
        /// <summary>
        /// Single-attempt update followed by SaveChanges; exceptions reach the caller without a
        /// retry.
        /// </summary>
        public static void AtualizaLinhaTabelaAberturaPorta(object atualizar, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizaLinhaTabelaAberturaPorta ini" + " - " + LogarAtualizacao(atualizar));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasTabelasAberturaPorta.Update<LinhasTabelasAberturaPorta>(db, atualizar);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("AtualizaLinhaTabelaAberturaPorta fim");
        }
        /// <summary>
        /// Inserts a TabVertRepositorio entity with the usual single SaveChanges.
        /// </summary>
        public static void InserirEntidadePontoOnibus(TabVertRepositorio Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirEntidadePontoOnibus ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsTabVertRepositorio.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("InserirEntidadePontoOnibus fim");
        }
        /// <summary>
        /// Insert pattern for LinhasEntidades. Its fim line reads InserirEntidadePontoOnibus fim,
        /// the same text InserirEntidadePontoOnibus writes.
        /// </summary>
        public static void InserirLinhaEntidade(LinhasEntidades Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaEntidade ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasEntidades.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("InserirEntidadePontoOnibus fim");
        }
        /// <summary>
        /// Insert pattern for Forma.
        /// </summary>
        public static void InserirForma(Forma Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirForma ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsForma.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("InserirForma fim");
        }
        /// <summary>
        /// Insert pattern for EntidadeForma.
        /// </summary>
        public static void InserirEntidadeForma(EntidadeForma Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirEntidadeForma ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsEntidadeForma.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("InserirEntidadeForma fim");
        }
        /// <summary>
        /// Insert pattern for LinhaTerminalPontoOnibus; AtualizarLinhaTerminalPontoOnibus below
        /// edits the same set.
        /// </summary>
        public static void InserirLinhaTerminalPontoOnibus(LinhaTerminalPontoOnibus Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaTerminalPontoOnibus ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasTerminaisPontoOnibus.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaTerminalPontoOnibus fim");
        }
        /// <summary>
        /// Single-attempt update with SaveChanges for LinhaTerminalPontoOnibus. Its log lines use
        /// the text AlterarLinhaTerminalPontoOnibus rather than the method name.
        /// </summary>
        public static void AtualizarLinhaTerminalPontoOnibus(object Atualiza, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AlterarLinhaTerminalPontoOnibus ini" + " - " + LogarAtualizacao(Atualiza));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasTerminaisPontoOnibus.Update<LinhaTerminalPontoOnibus>(db, Atualiza);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("AlterarLinhaTerminalPontoOnibus fim");
        }
        /// <summary>
        /// Insert pattern for LinhaTerminalPontoOnibusRFID.
        /// </summary>
        public static void InserirLinhaTerminalPontoOnibusRFID(LinhaTerminalPontoOnibusRFID Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaTerminalPontoOnibusRFID ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhaTerminalPontoOnibusRFID.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaTerminalPontoOnibusRFID fim");
        }
        /// <summary>
        /// Insert pattern for EnlaceItinerarioPendente; the next method updates the same set with
        /// retries.
        /// </summary>
        public static void InserirLinhaTabelaEnlaceItinerarioPendente(EnlaceItinerarioPendente Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirLinhaTabelaEnlaceItinerarioPendente ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsEnlaceItinerarioPendente.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirLinhaTabelaEnlaceItinerarioPendente fim");
            }
        }
        /// <summary>
        /// Three-attempt update with SaveChanges for EnlaceItinerarioPendente, with the same
        /// counters as AtualizaLinha.
        /// </summary>
        public static void AtualizaEnlaceItinerarioPendente(object Update, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizaEnlaceItinerarioPendente ini" + " - " + LogarAtualizacao(Update));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsEnlaceItinerarioPendente.Update<EnlaceItinerarioPendente>(db, Update);
                        db.SaveChanges();
                    }
                    i = 4;
                    if (Logar)
                    {
                        LogDAOProcessamento.Log("AtualizaEnlaceItinerarioPendente fim");
                    }
                }
                catch (Exception ex)
                {
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Overload that takes any object, such as an anonymous one carrying only some fields, and
        /// sends it through Update inside the three-attempt loop. Passing a
        /// LinhasFcvsPercentualPrevisao instance selects the typed overload below instead, because
        /// C# overload resolution prefers the more specific parameter type.
        /// </summary>
        public static void AtualizaLinhasFcvsPercPrevisao(object Update, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizaLinhasFcvsPercPrevisao ini" + " - " + LogarAtualizacao(Update));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsLinhasFcvsPercentualPrevisao.Update<Entidades.RegraNegocio.PercentualPrevisao.LinhasFcvsPercentualPrevisao>(db, Update);
                        db.SaveChanges();
                    }
                    i = 4;
                    if (Logar)
                    {
                        LogDAOProcessamento.Log("AtualizaLinhasFcvsPercPrevisao fim");
                    }
                }
                catch (Exception ex)
                {
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Typed overload: attaches the full entity to a fresh context and marks it Modified, so
        /// SaveChanges writes every mapped column from Update, not just the changed ones. It makes
        /// a single attempt and lets exceptions reach the caller.
        /// </summary>
        public static void AtualizaLinhasFcvsPercPrevisao(Entidades.RegraNegocio.PercentualPrevisao.LinhasFcvsPercentualPrevisao Update, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizaLinhasFcvsPercPrevisao ini" + " - " + LogarAtualizacao(Update));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasFcvsPercentualPrevisao.Attach(Update);
                // Without setting Modified, an attached entity is Unchanged and SaveChanges would
                // send nothing for it.
                db.Entry(Update).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
            }

            if (Logar)
                LogDAOProcessamento.Log("AtualizaLinhasFcvsPercPrevisao fim");
        }
        /// <summary>
        /// Inserts a LinhasFcvsPercentualPrevisao with one SaveChanges and writes no log lines.
        /// </summary>
        public static void InserirLinhasFcvsPercPrevisao(Entidades.RegraNegocio.PercentualPrevisao.LinhasFcvsPercentualPrevisao Insere, bool Logar = true)
        {
            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasFcvsPercentualPrevisao.Add(Insere);
                db.SaveChanges();
            }
        }
        /// <summary>
        /// Insert pattern for LinhasEnlacesPontosOnibusCriados.
        /// </summary>
        public static void InserirPontosOnibusCriados(LinhasEnlacesPontosOnibusCriados Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirPontosOnibusCriados ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasEnlacesPontosOnibusCriados.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirPontosOnibusCriados fim");
            }
        }
        /// <summary>
        /// Three-attempt update with SaveChanges for LinhasEnlacesPontosOnibusCriados.
        /// </summary>
        public static void AtualizarPontosOnibusCriados(object Atualiza, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizarPontosOnibusCriados ini" + " - " + LogarAtualizacao(Atualiza));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsLinhasEnlacesPontosOnibusCriados.Update<LinhasEnlacesPontosOnibusCriados>(db, Atualiza);
                        db.SaveChanges();
                    }
                    i = 4;
                    if (Logar)
                        LogDAOProcessamento.Log("AtualizarPontosOnibusCriados fim");
                }
                catch (Exception ex)
                {
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Insert pattern for LinhasEnlacesPontosOnibusCriadosQtd.
        /// </summary>
        public static void InserirPontosOnibusCriadosQtd(LinhasEnlacesPontosOnibusCriadosQtd Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirPontosOnibusCriadosQtd ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasEnlacesPontosOnibusCriadosQtd.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirPontosOnibusCriadosQtd fim");
            }
        }
        /// <summary>
        /// Three-attempt update with SaveChanges for LinhasEnlacesPontosOnibusCriadosQtd. After
        /// three failures it returns without throwing.
        /// </summary>
        public static void AtualizarPontosOnibusCriadosQtd(object Atualiza, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("AtualizarPontosOnibusCriadosQtd ini" + " - " + LogarAtualizacao(Atualiza));

            int i = 1;

            do
            {
                try
                {
                    using (EntityContext db = new EntityContext())
                    {
                        db.dbsLinhasEnlacesPontosOnibusCriadosQtd.Update<LinhasEnlacesPontosOnibusCriadosQtd>(db, Atualiza);
                        db.SaveChanges();
                    }
                    i = 4;

                    if (Logar)
                        LogDAOProcessamento.Log("AtualizarPontosOnibusCriadosQtd fim");
                }
                catch (Exception ex)
                {
                    i++;
                    LogDAOProcessamento.Error(ex);
                    if (ex.InnerException != null)
                        LogDAOProcessamento.Error(ex.InnerException);
                    System.Threading.Thread.Sleep(250);
                    LogDAOProcessamento.Log("Tentativa = " + i.ToString());
                }
            } while (i < 4);
        }
        /// <summary>
        /// Insert pattern for LinhasEnlacesPontosOnibusCriadosPosicao.
        /// </summary>
        public static void InserirPontosOnibusCriadosPosicao(LinhasEnlacesPontosOnibusCriadosPosicao Insere, bool Logar = true)
        {
            if (Logar)
                LogDAOProcessamento.Log("InserirPontosOnibusCriadosPosicao ini" + " - " + LogarAtualizacao(Insere));

            using (EntityContext db = new EntityContext())
            {
                db.dbsLinhasEnlacesPontosOnibusCriadosPosicao.Add(Insere);
                db.SaveChanges();
            }

            if (Logar)
            {
                LogDAOProcessamento.Log("InserirPontosOnibusCriadosPosicao fim");
            }
        }
        /// <summary>
        /// Runs the SP_CARREGA_CONSUMO_LT stored procedure through raw SQL, with no logging, retry
        /// or parameters. The count that ExecuteSqlCommand returns is discarded.
        /// </summary>
        public static void ProcessaSpCarregaConsumoLt()
        {
            using (EntityContext db = new EntityContext())
            {
                // ExecuteSqlCommand sends the text straight to the database and bypasses change
                // tracking, so no SaveChanges is needed.
                db.Database.ExecuteSqlCommand("EXECUTE PROCEDURE SP_CARREGA_CONSUMO_LT");
            }
        }
    }
}
