/*
 * Loads registration data for the loading thread and links it into the shared lists of
 * Comp_ConfiguracoesPadroes, Comp_LinhasTabelas and Comp_DispositivosComandos. Vehicles and
 * devices are matched to a line-table from lists already in memory, company defaults are merged
 * into the existing configuration objects, and entities, shapes and coordinates are read from
 * daoCarregamento and joined in memory. Entity lookups go through two per-thread caches:
 * CarregarLinhasEntidades_Cache calls CarregarLinhasEntidades, which calls CarregarEntidade_Cache,
 * which calls CarregarEntidade on a miss. CarregarTabelasVerticaisTodas has to run before
 * CarregarEntidadesFormasCoordenadasTodos, because the second one reads ListaTabelasVerticais.
 * Each method logs and swallows exceptions, so a failure can leave partly updated state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LogBusNet.log;
using DataAcces.DAO;
using DataAcces.Entidades.RegraNegocio;
using System.Data.SqlClient;
using ServidorBusNet.Config;
using ServidorBusNet.Compartilhados;
using AutoMapper;
using DataAcces.Entidades.Auxiliares;

namespace ServidorBusNet.Threads.Carregamento
{
    public partial class Thread_Carregamento
    {
        #region Carregamento normal do sistema (Não envolvem Transaction)
        /// <summary>
        /// Attaches a VEICULO and a DISPOSITIVO to every LinhaTabelaVeiculo, then copies the first
        /// vehicle's data onto the line-table itself. It needs ListaVeiculos,
        /// ListaVeiculoDispositivo and ListaDispositivo to be loaded first.
        /// </summary>
        private void CarregarLinhaTabelaVeiculos(LinhaTabela fLinhaTabela)
        {
            LogCarregamento.Start(this, "carregarLinhaTabelaVeiculos codigo = " + fLinhaTabela.CODIGO);
            try
            {
                if (fLinhaTabela.LINHAS_TABELAS_VEICULOS.Count >= 0)
                {
                    foreach (LinhaTabelaVeiculo linhaTabelaVeiculo in fLinhaTabela.LINHAS_TABELAS_VEICULOS)
                    {
                        // Gets null when no vehicle has this code, so the reads of VEICULO further
                        // down use ?. for that case.
                        linhaTabelaVeiculo.VEICULO = Comp_ConfiguracoesPadroes.ListaVeiculos.Where(l => l.CODIGO == linhaTabelaVeiculo.CODIGO_VEICULO).FirstOrDefault();
                        VeiculoDispositivo tempVeiculoDispositivo = Comp_ConfiguracoesPadroes.ListaVeiculoDispositivo.Where(l => l.CODIGOVEICULO == linhaTabelaVeiculo.CODIGO_VEICULO).FirstOrDefault();

                        // A default device with CODIGO 0 and an empty serial keeps DISPOSITIVO
                        // non-null. The DISPOSITIVO reads below depend on that, since they have no
                        // null check.
                        linhaTabelaVeiculo.DISPOSITIVO = new Dispositivo() { CODIGO = 0, NUMERO_SERIE = "" };
                        if (tempVeiculoDispositivo != null)
                            linhaTabelaVeiculo.DISPOSITIVO = Comp_ConfiguracoesPadroes.ListaDispositivo.Where(l => l.CODIGO == tempVeiculoDispositivo.CODIGODISPOSITIVO).FirstOrDefault() ?? linhaTabelaVeiculo.DISPOSITIVO;
                    }

                    // Only the first vehicle in the list sets the line-table fields. With an empty
                    // list the earlier values of those fields stay as they are.
                    if (fLinhaTabela.LINHAS_TABELAS_VEICULOS.Count > 0)
                    {
                        fLinhaTabela.CodigoVeiculo = fLinhaTabela.LINHAS_TABELAS_VEICULOS[0].CODIGO_VEICULO;
                        fLinhaTabela.IdentificadorVeiculo = fLinhaTabela.LINHAS_TABELAS_VEICULOS[0].VEICULO?.IDENTIFICADOR;
                        fLinhaTabela.CodigoEmpresa = fLinhaTabela.LINHAS_TABELAS_VEICULOS[0].VEICULO?.CODIGOEMPRESA ?? 0;
                        // Only the exact string "T" gives true. A missing vehicle gives null,
                        // which does not equal "T", so the result is false.
                        fLinhaTabela.Envia_Comando_Pleds = fLinhaTabela.LINHAS_TABELAS_VEICULOS[0].VEICULO?.BUS_ENVIA_COMANDO_PLEDS == "T" ? true : false;
                        fLinhaTabela.CodigoDispositivo = fLinhaTabela.LINHAS_TABELAS_VEICULOS[0].DISPOSITIVO.CODIGO;
                        fLinhaTabela.NumeroSerie = fLinhaTabela.LINHAS_TABELAS_VEICULOS[0].DISPOSITIVO.NUMERO_SERIE;
                        fLinhaTabela.Imei = fLinhaTabela.LINHAS_TABELAS_VEICULOS[0].DISPOSITIVO.IMEI;
                    }
                }
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Scans ListaLinhasTabelas in order and returns true at the first CODIGO match, logging
        /// the duplicate code.
        /// </summary>
        private bool LinhaExiste(int codigo)
        {
            for (int i = 0; i < Comp_LinhasTabelas.ListaLinhasTabelas.Count; i++)
            {
                if (Comp_LinhasTabelas.ListaLinhasTabelas[i].CODIGO == codigo)
                {
                    LogCarregamento.Log("já exite linha tabela codigo = " + codigo);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads every company's defaults and puts them into the shared list. On the first load it
        /// assigns the list directly. On later loads it copies into the existing objects, so
        /// references already held elsewhere see the new values.
        /// </summary>
        private void CarregarConfiguracoesPadroes()
        {
            LogCarregamento.Start(this, "carregarConfiguracoesPadroes");
            try
            {
                List<ConfiguracoesPadroesEmpresa> listTemp = daoCarregamento.ConfiguracoesGetAll();
                foreach (ConfiguracoesPadroesEmpresa existe in listTemp)
                {
                    // A zero is treated as unset and replaced with 3. For example, a row read with
                    // 0 packets to accumulate ends up with 3.
                    if (existe.BUS_NUM_PACOTES_ACUMULAR_REPROC == 0)
                        existe.BUS_NUM_PACOTES_ACUMULAR_REPROC = 3;

                    if (existe.BUS_NUM_PACOTES_ACUMULAR_TEMP_R == 0)
                        existe.BUS_NUM_PACOTES_ACUMULAR_TEMP_R = 3;
                }
                if (Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa == null)
                {
                    Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa = listTemp;
                }
                else
                {
                    // Companies that are in memory but no longer come back from the database keep
                    // their old entry, because nothing is removed here.
                    for (int i = 0; i < Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.Count; i++)
                    {
                        ConfiguracoesPadroesEmpresa existe = listTemp.Where(x => x.CODIGO == Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa[i].CODIGO).FirstOrDefault();
                        if (existe != null)
                        {
                            // Mapper.Map(source, destination) writes the fresh values into the
                            // existing instance instead of swapping the reference.
                            Mapper.Map(existe, Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa[i]);
                        }
                    }
                    //adciona novas empresas caso tenha criado
                    listTemp.RemoveAll(fcp => Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.Any(comp_cp => comp_cp.CODIGO == fcp.CODIGO));
                    // After the companies already in memory are removed from listTemp, anything
                    // left is new and gets appended.
                    if (listTemp.Count > 0)
                        Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.AddRange(listTemp);
                }
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Replaces the shared DispositivoComandoPleds with the configuration for this identifier.
        /// If the DAO throws, the earlier value stays.
        /// </summary>
        private void CarregarDispositivosComandosPleds(string Identificador)
        {
            LogCarregamento.Start(this, "CarregarDispositivosComandosPleds");
            try
            {
                Comp_DispositivosComandos.DispositivoComandoPleds = daoCarregamento.GetConfComandoPleds(Identificador);
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Reads the line's entity links from the database and resolves each entity through the
        /// entity cache. If the DAO throws, it returns null. If a cache lookup throws partway
        /// through, it returns the list with only some entities filled in.
        /// </summary>
        private List<LinhasEntidades> CarregarLinhasEntidades(int CodigoLinha, bool carregarFormas)
        {
            LogCarregamento.Start(this, "CarregarLinhasEntidades");
            List<LinhasEntidades> listReturn = null;
            try
            {
                listReturn = daoCarregamento.GetLinhasEntidades(CodigoLinha);
                foreach (LinhasEntidades item in listReturn)
                {
                    item.Entidade = CarregarEntidade_Cache(item.CODIGOGRUPOENTIDADE, carregarFormas);
                }
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
            return listReturn;
        }

        /// <summary>
        /// Serves TIPO 1 entity links for a line from the thread cache, and goes to the database
        /// only when the cache has none for that line.
        /// </summary>
        private List<LinhasEntidades> CarregarLinhasEntidades_Cache(int CodigoLinha, bool carregarFormas)
        {
            LogCarregamento.Start(this, "CarregarLinhasEntidades_Cache - CodigoLinha = " + CodigoLinha);
            List<LinhasEntidades> listReturn = null;
            try
            {
                // When deleted entities are reprocessed, cached links whose entity was not found
                // are dropped, so the next miss fetches them again.
                if (Config.Cfg.ReprocessarEntidadesApagadas)
                    Cache_Thread_LinhasEntidades.RemoveAll(x => x.Entidade == null);

                List<LinhasEntidades> listTemp = Cache_Thread_LinhasEntidades.Where(le => le.CODIGOLINHA == CodigoLinha && le.TIPO == 1).ToList();
                // A line that has no TIPO 1 links never gets a cache hit, so it is queried again
                // on every call.
                if (listTemp.Count > 0)
                {
                    LogCarregamento.Log("Achou LinhaEntidade no Cache");
                    listReturn = listTemp;
                }
                else
                {
                    LogCarregamento.Log("Buscou LinhaEntidade no Banco");
                    // Only TIPO 1 links are returned and cached. If CarregarLinhasEntidades
                    // returns null, Where throws; the exception is logged and this method returns
                    // null.
                    listReturn = CarregarLinhasEntidades(CodigoLinha, carregarFormas).Where(le => le.TIPO == 1).ToList();
                    Cache_Thread_LinhasEntidades.AddRange(listReturn);
                }
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
            return listReturn;
        }

        /// <summary>
        /// Loads an active entity by group code with its values, and with its shapes when
        /// carregarFormas is set. If no active entity exists and ReprocessarEntidadesApagadas is
        /// on, it tries a deleted one. Unlike the other methods, it has no Start/End log pair.
        /// </summary>
        private Entidade CarregarEntidade(int CodigoGrupoEntidade, bool carregarFormas)
        {
            Entidade retorno = null;
            try
            {
                retorno = daoCarregamento.GetEntidade(CodigoGrupoEntidade);
                //Caso o valor retornado não for nulo
                if (retorno != null)
                {
                    if (carregarFormas)
                        retorno.EntidadesFormas = CarregarEntidadesFormas(retorno.CODIGO_GRUPO);

                    retorno.ValoresEntidades = carregarEntidadesValores(retorno.CODIGO_GRUPO);
                }

                // This runs only after the active lookup returned null, so an active entity always
                // takes priority over a deleted one with the same group code.
                if (retorno == null && Config.Cfg.ReprocessarEntidadesApagadas)
                {
                    retorno = daoCarregamento.GetEntidadeApagada(CodigoGrupoEntidade);
                    if (retorno != null)
                    {
                        if (carregarFormas)
                            retorno.EntidadesFormas = CarregarEntidadesFormas(retorno.CODIGO_GRUPO);

                        retorno.ValoresEntidades = carregarEntidadesValores(retorno.CODIGO_GRUPO);
                    }
                }
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }

            return retorno;
        }

        /// <summary>
        /// Returns the cached entity for a group code, or loads it from the database and adds it to
        /// the cache.
        /// </summary>
        private Entidade CarregarEntidade_Cache(int CodigoGrupoEntidade, bool carregarFormas)
        {
            LogCarregamento.Start(this, "CarregarEntidade_Cache - CodigoGrupoEntidade = " + CodigoGrupoEntidade);
            Entidade retorno = null;
            try
            {
                // Null entries are skipped here. A group code that was not found is cached as null
                // and still misses, so it is queried again every time.
                Entidade e = Cache_Thread_Entidade.Where(Ent => Ent != null && Ent.CODIGO_GRUPO == CodigoGrupoEntidade).FirstOrDefault();
                if (e != null)
                {
                    LogCarregamento.Log("Achou Entidade no Cache");
                    retorno = e;
                }
                else
                {
                    LogCarregamento.Log("Buscou Entidade no Banco");
                    retorno = CarregarEntidade(CodigoGrupoEntidade, carregarFormas);
                    // Entities are cached with whatever carregarFormas the first caller passed. A
                    // later call that asks for shapes can get an entity loaded without them.
                    Cache_Thread_Entidade.Add(retorno);
                }
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
            return retorno;
        }

        /// <summary>
        /// Rebuilds the full graph of entities, entity-shapes, shapes and coordinates in memory,
        /// and replaces the shared lists under the line-table lock.
        /// </summary>
        private void CarregarEntidadesFormasCoordenadasTodos()
        {
            LogCarregamento.Start(this, "CarregarEntidadesFormasCoordenadasTodos");
            try
            {
                DateTime inicio = System.DateTime.Now;

                // All database reads finish before the lock is taken, so other threads are blocked
                // only while the lists are swapped and linked.
                List<Entidade> EntidadesTemp = new List<Entidade>();
                EntidadesTemp.AddRange(daoCarregamento.GetAllEntidade());

                List<Entidade> EntidadesTodosValoresTemp = new List<Entidade>();
                EntidadesTodosValoresTemp.AddRange(EntidadesTemp);

                List<EntidadeForma> EntidadesFormasTemp = new List<EntidadeForma>();
                EntidadesFormasTemp.AddRange(daoCarregamento.GetAllEntidadeForma());

                List<Forma> FormasTemp = new List<Forma>();
                FormasTemp.AddRange(daoCarregamento.GetAllForma());

                List<FormaCoordenadas> FormasCoordenadasTemp = new List<FormaCoordenadas>();
                FormasCoordenadasTemp.AddRange(daoCarregamento.GetAllFormaCoordenadas());
                // Readers that use the same lock never see the shared lists half rebuilt.
                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {
                    Comp_ConfiguracoesPadroes.ListaEntidades = new List<Entidade>();
                    Comp_ConfiguracoesPadroes.ListaEntidadesFormas = new List<EntidadeForma>();
                    Comp_ConfiguracoesPadroes.ListaFormas = new List<Forma>();
                    Comp_ConfiguracoesPadroes.ListaFormasCoordenadas = new List<FormaCoordenadas>();

                    Comp_ConfiguracoesPadroes.ListaEntidadesTodosValores = new List<Entidade>();

                    Comp_ConfiguracoesPadroes.ListaEntidades.AddRange(EntidadesTodosValoresTemp);
                    // If ListaTabelasVerticais is null, FirstOrDefault throws and the rest of the
                    // rebuild is skipped, so CarregarTabelasVerticaisTodas must run first.
                    // Entities with no matching table get null.
                    Comp_ConfiguracoesPadroes.ListaEntidades.ForEach(x => x.TABELAS_VERTICAIS = Comp_ConfiguracoesPadroes.ListaTabelasVerticais.FirstOrDefault(l => l.CODIGO == x.CODIGO_TABELA));
                    Comp_ConfiguracoesPadroes.ListaEntidadesFormas.AddRange(EntidadesFormasTemp);
                    Comp_ConfiguracoesPadroes.ListaFormas.AddRange(FormasTemp);
                    Comp_ConfiguracoesPadroes.ListaFormasCoordenadas.AddRange(FormasCoordenadasTemp);

                    LogCarregamento.Log("Comp_ConfiguracoesPadroes.ListaEntidades.Count = " + Comp_ConfiguracoesPadroes.ListaEntidades.Count);
                    LogCarregamento.Log("Comp_ConfiguracoesPadroes.ListaEntidadesFormas.Count = " + Comp_ConfiguracoesPadroes.ListaEntidadesFormas.Count);
                    LogCarregamento.Log("Comp_ConfiguracoesPadroes.ListaFormas.Count = " + Comp_ConfiguracoesPadroes.ListaFormas.Count);
                    LogCarregamento.Log("Comp_ConfiguracoesPadroes.ListaFormasCoordenadas.Count = " + Comp_ConfiguracoesPadroes.ListaFormasCoordenadas.Count);

                    foreach (var itemForma in Comp_ConfiguracoesPadroes.ListaFormas)
                    {
                        // Gives each shape every coordinate row whose CODIGOFORMA equals its
                        // CODIGO.
                        itemForma.FormasCoordenadas = Comp_ConfiguracoesPadroes.ListaFormasCoordenadas.Where(l => (l.CODIGOFORMA == itemForma.CODIGO)).ToList();
                    }

                    foreach (var itemEntidadesFormas in Comp_ConfiguracoesPadroes.ListaEntidadesFormas)
                    {
                        Forma ftemp = Comp_ConfiguracoesPadroes.ListaFormas.Where(l => l.CODIGO == itemEntidadesFormas.CODIGO_FORMA).FirstOrDefault();
                        if (ftemp != null)
                        {
                            Boolean verifica = true;
                            // Types 1 and 2 need at least one coordinate. Type 3 needs both a
                            // center latitude and a center longitude. Any other type is accepted
                            // as it is. For example, a type 3 shape with no center longitude
                            // leaves Forma unset for that entity-shape.
                            if ((ftemp.TIPO == 1) || (ftemp.TIPO == 2))
                            {
                                if ((ftemp.FormasCoordenadas == null) || (ftemp.FormasCoordenadas.Count <= 0))
                                    verifica = false;
                            }
                            else if (ftemp.TIPO == 3)
                            {
                                if ((ftemp.CENTRO_LATITUDE == null) || (ftemp.CENTRO_LONGITUDE == null))
                                    verifica = false;
                            }
                            if (verifica)
                            {
                                itemEntidadesFormas.Forma = ftemp;
                                // CriarGForma is called only once Forma has been assigned and
                                // passed the check above.
                                itemEntidadesFormas.CriarGForma();
                            }
                        }
                    }

                    // Removes entity-shapes whose shape was missing or failed the check, so every
                    // entity gets only shapes that can be used.
                    Comp_ConfiguracoesPadroes.ListaEntidadesFormas.RemoveAll(x => x.Forma == null);

                    foreach (Entidade itemEntidade in Comp_ConfiguracoesPadroes.ListaEntidades)
                    {
                        // Links shapes by CODIGO_GRUPO, the same key that entity lookups use
                        // elsewhere in this class.
                        itemEntidade.EntidadesFormas = Comp_ConfiguracoesPadroes.ListaEntidadesFormas.Where(l => (itemEntidade.CODIGO_GRUPO == l.CODIGO_GRUPO)).ToList();
                    }

                    // ListaEntidadesTodosValores holds the same entity objects as ListaEntidades,
                    // not copies.
                    Comp_ConfiguracoesPadroes.ListaEntidadesTodosValores.AddRange(Comp_ConfiguracoesPadroes.ListaEntidades);

                    TimeSpan restante = inicio.Subtract(System.DateTime.Now);
                }
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Replaces the vertical-table list with every row from the database.
        /// </summary>
        private void CarregarTabelasVerticaisTodas()
        {
            LogCarregamento.Start(this, "CarregarTabelasVerticaisTodas");
            // The list is reset before the read, so if the DAO throws it is left empty instead of
            // stale.
            Comp_ConfiguracoesPadroes.ListaTabelasVerticais = new List<TabelasVerticais>();
            try
            {
                Comp_ConfiguracoesPadroes.ListaTabelasVerticais = daoCarregamento.GetAllTabelasVerticais();
            }
            catch (Exception e)
            {
                LogCarregamento.Error(e);
            }
            finally
            {
                LogCarregamento.End();
            }
        }
        #endregion
    }
}
