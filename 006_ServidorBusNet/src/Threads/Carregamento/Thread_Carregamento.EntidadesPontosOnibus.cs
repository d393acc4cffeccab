/*
 * Loading routines that fill the shared lists in Comp_ConfiguracoesPadroes and the thread caches.
 * They work from data already loaded (ListaEntidades, ListaTabelasVerticais, ListaLinhasEntidades,
 * company settings), from the DAOs and from Cfg.CriaPO settings. Most routines wrap their work in
 * a LogCarregamento.Start/End pair, log any exception and never rethrow it, so a failed load
 * leaves its target empty, partly filled or unchanged, depending on when the target was reset.
 * AssociarLinhasEntidades_Entidade and AssociaCache_LinhasEntidades read ListaLinhasEntidades,
 * which CarregarLinhasEntidadesTodos replaces, so they see whatever that routine last stored. The
 * small Carregar* helpers near the end return null when their DAO call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;
using System.Data;
using ServidorBusNet.Config;
using LogBusNet.log;
using DataAcces.Entidades;
using DataAcces.Entidades.Auxiliares;
using DataAcces.DAO;
using DataAcces.Entidades.RegraNegocio;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Threads.Carregamento;
using global::Dalnolia.Core.Utils.Extensions;
using DataAcces.Entidades.RegraNegocio.Vinculacoes;
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;

namespace ServidorBusNet.Threads.Carregamento
{
    public partial class Thread_Carregamento
    {
        /// <summary>
        /// Collects the entities that belong to the vertical tables whose CODIGO equals the
        /// configured import table code. Every table that matches adds its own entities, and this
        /// routine does no deduplication by entity code.
        /// </summary>
        private void CarregarEntidadesPontosOnibusImportados()
        {
            LogCarregamento.Start(this, "CarregarEntidadesPontosOnibusImportados");

            // The shared list is reset before the try, so if anything below throws, readers see an
            // empty list instead of the previous load.
            Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados = new List<DataAcces.Entidades.RegraNegocio.Entidade>();

            try
            {
                DateTime h1 = DateTime.Now;
                // Only tables whose code equals CriaPontoOnibus_ImportacaoCodigoTabela are kept.
                // If none match, the loop does nothing and the shared list stays empty.
                var lTabelas = Comp_ConfiguracoesPadroes.ListaTabelasVerticais.Where(x => x.CODIGO == Cfg.CriaPO.CriaPontoOnibus_ImportacaoCodigoTabela).ToList();
                if (lTabelas == null) return;
                List<Entidade> lListaEntidades = new List<Entidade>();
                foreach (var item in lTabelas)
                {
                    // Entities are linked to a table through CODIGO_TABELA.
                    var lEntidadeBuscar = Comp_ConfiguracoesPadroes.ListaEntidades.Where(l => l.CODIGO_TABELA == item.CODIGO).ToList();
                    if (lEntidadeBuscar != null && lEntidadeBuscar.Count > 0)
                        lListaEntidades.AddRange(lEntidadeBuscar);
                }
                TimeSpan h1_h2 = h1.Subtract(DateTime.Now);

                // The results are built in a local list and published in one AddRange, so a
                // failure inside the loop leaves the shared list empty rather than half filled.
                Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados.AddRange(lListaEntidades);
                LogCarregamento.Log("ListaEntidadesPontoOnibusImportados.Count = " + Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados.Count);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// For each company whose BUS_TABELA_CRIA_PONTO_ONIBUS is positive, adds the entities of
        /// that table. Null and zero settings are skipped by GetValueOrDefault() &gt; 0. Example:
        /// two companies both set to table 7, which holds entities 10 and 11; the list ends as [10,
        /// 11], not four entries.
        /// </summary>
        private void CarregarEntidadesPontosOnibusCriados()
        {
            LogCarregamento.Start(this, "CarregarEntidadesPontosOnibusCriados");

            // Entries are added straight to this shared list, so an exception partway through
            // leaves the entities added up to that point.
            Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusCriados = new List<DataAcces.Entidades.RegraNegocio.Entidade>();

            try
            {
                foreach (var empresa in Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa)
                {
                    if (empresa.BUS_TABELA_CRIA_PONTO_ONIBUS.GetValueOrDefault() > 0)
                    {
                        List<Entidade> lListaEntidades = Comp_ConfiguracoesPadroes.ListaEntidades.Where(x => x.CODIGO_TABELA == empresa.BUS_TABELA_CRIA_PONTO_ONIBUS.GetValueOrDefault()).ToList();
                        if (lListaEntidades.Count > 0)
                        {
                            foreach (var entidade in lListaEntidades)
                            {
                                // Removes duplicates by CODIGO with a linear Count over the list
                                // so far. The first occurrence wins and the order in which
                                // companies are met is kept.
                                if (Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusCriados.Count(x => x.CODIGO == entidade.CODIGO) == 0)
                                    Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusCriados.Add(entidade);
                            }
                        }
                    }
                }
                LogCarregamento.Log("ListaEntidadesPontoOnibusCriados = " + Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusCriados.Count);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Links each LinhasEntidades record to the first entity whose CODIGO_GRUPO equals its
        /// CODIGOGRUPOENTIDADE. If nothing matches, FirstOrDefault stores null, which overwrites
        /// any earlier link.
        /// </summary>
        private void AssociarLinhasEntidades_Entidade()
        {
            LogCarregamento.Start(this, "AssociarLinhasEntidades_Entidade");
            try
            {
                DateTime fInicio = DateTime.Now;
                foreach (LinhasEntidades linhaEntidade in Comp_ConfiguracoesPadroes.ListaLinhasEntidades)
                {
                    linhaEntidade.Entidade = Comp_ConfiguracoesPadroes.ListaEntidades.Where(l => l.CODIGO_GRUPO == linhaEntidade.CODIGOGRUPOENTIDADE).FirstOrDefault();
                }
                TimeSpan diferenca = fInicio.Subtract(DateTime.Now);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Appends the current ListaLinhasEntidades to the thread cache. This method only adds and
        /// does not clear the cache first.
        /// </summary>
        private void AssociaCache_LinhasEntidades()
        {
            LogCarregamento.Start(this, "AssociaCache_LinhasEntidades");
            try
            {
                DateTime fInicio = DateTime.Now;
                Cache_Thread_LinhasEntidades.AddRange(Comp_ConfiguracoesPadroes.ListaLinhasEntidades);

                TimeSpan diferenca = fInicio.Subtract(DateTime.Now);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        private void CarregarLinhasEntidadesTodos()
        {
            LogCarregamento.Start(this, "CarregarLinhasEntidadesTodos");

            // The list is replaced before the DAO call, so if GetAllLinhasEntidades throws, the
            // list stays empty for the routines that read it next.
            Comp_ConfiguracoesPadroes.ListaLinhasEntidades = new List<LinhasEntidades>();

            try
            {
                DateTime fInicio = DateTime.Now;
                List<LinhasEntidades> lListaLinhasEntidades = daoCarregamento.GetAllLinhasEntidades();
                TimeSpan diferenca = fInicio.Subtract(DateTime.Now);

                Comp_ConfiguracoesPadroes.ListaLinhasEntidades.AddRange(lListaLinhasEntidades);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Loads the learned bus stop links for lines flagged for bus stop creation. Before
        /// publishing it fills in default thresholds, turns off learning for lines whose earliest
        /// day has passed, drops records with no daily counts and builds their shapes.
        /// </summary>
        private void CarregarPontosOnibusCriados(List<DataAcces.Entidades.RegraNegocio.Linha> linhas)
        {
            LogCarregamento.Start(this, "CarregarPontosOnibusCriados");

            Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados = new List<LinhasEnlacesPontosOnibusCriados>();

            try
            {
                // Distinct uses whatever equality Linha defines. Only lines with both
                // BUS_CRIAR_PONTO_ONIBUS and PTOBUS_CRIAR_APRENDIZADO equal to "T" go on.
                var lListaBusDistinct = linhas.Distinct().ToList();
                lListaBusDistinct = lListaBusDistinct.Where(x => x.BUS_CRIAR_PONTO_ONIBUS == "T" && x.PTOBUS_CRIAR_APRENDIZADO == "T").ToList();
                if (lListaBusDistinct.Count > 0)
                {
                    // Only the distinct line codes are sent to the DAO, one query for all lines.
                    var lLinhas = lListaBusDistinct.Select(x => x.CODIGO).Distinct().ToList();
                    Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados.AddRange(daoCarregamento.GetLinhasEnlacesPontosOnibusCriados(lLinhas));
                    // SetarDefaultsConfigLinhasEnlacesPontosOnibusCriados
                    Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados.ForEach(r =>
                    {
                        // A value of zero or below falls back to the configured default. Example:
                        // a stored 0 with a configured 5 becomes 5, while a stored 3 stays 3. The
                        // same rule applies to QUANTIDADE_ABERTURA_PORTA.
                        r.NUMERO_DIAS_ACUMULA_ABERTURA = r.NUMERO_DIAS_ACUMULA_ABERTURA > 0 ? r.NUMERO_DIAS_ACUMULA_ABERTURA : Cfg.CriaPO.CriaPontoOnibus_NumeroDiasAcumulaAberturaPorta;
                        r.QUANTIDADE_ABERTURA_PORTA = r.QUANTIDADE_ABERTURA_PORTA > 0 ? r.QUANTIDADE_ABERTURA_PORTA : Cfg.CriaPO.CriaPontoOnibus_QantidadeAberturaPorta;

                        // Looks at the earliest DIA among the record's daily counts. If it is
                        // before today, e.g. yesterday's date, the line's PTOBUS_CRIAR_APRENDIZADO
                        // is written as "F" in the database through DAOProcessamento, keyed by
                        // CODIGO_LINHA. The record itself stays in memory for this load.
                        if (r.ListaLinhasEnlacesPontosOnibusCriadosQtd != null && r.ListaLinhasEnlacesPontosOnibusCriadosQtd.OrderBy(x => x.DIA).FirstOrDefault() != null)
                        {
                            var linhaEnlace = r.ListaLinhasEnlacesPontosOnibusCriadosQtd.OrderBy(x => x.DIA).FirstOrDefault();
                            if (linhaEnlace.DIA < DateTime.Now.Date)
                            {
                                LogCarregamento.Log("ListaLinhasEnlacesPontosOnibusCriados = " + r.CODIGO + " - ja deu o dia = " + linhaEnlace.DIA);
                                DAOProcessamento.AtualizaLinha(new { CODIGO = r.CODIGO_LINHA, PTOBUS_CRIAR_APRENDIZADO = "F" }, true);
                            }
                        }
                    });

                    // Records with no daily count rows are removed before shapes are built, so
                    // only records with counts reach CriarGForma and the log dump below.
                    Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados.RemoveAll(x => x.ListaLinhasEnlacesPontosOnibusCriadosQtd.Count == 0);
                    // Criar as formas
                    Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados.ForEach(x => x.CriarGForma());
                    // Writes each remaining record and each of its daily rows (code, day,
                    // quantity) to the load log.
                    foreach (var item in Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados)
                    {
                        LogCarregamento.Log("CODIGO = " + item.CODIGO);
                        foreach (var child in item.ListaLinhasEnlacesPontosOnibusCriadosQtd)
                        {
                            LogCarregamento.Log("CODIGO = " + child.CODIGO);
                            LogCarregamento.Log("DIA = " + child.DIA);
                            LogCarregamento.Log("QUANTIDADE = " + child.QUANTIDADE);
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
        }

        /// <summary>
        /// Builds the entities in which bus stops must not be created, from the linkage codes in
        /// CriaPontoOnibus_VinculacaoListaExclusao.
        /// </summary>
        private void CarregarListaExclusaoCriarPontosOnibus()
        {
            LogCarregamento.Start(this, "CarregarListaExclusaoCriarPontosOnibus");

            // The holder is replaced before the try. Its list is filled only at the end, so a
            // failure leaves it empty.
            Comp_ConfiguracoesPadroes.ExclusaoCriarPontoBus = new VinculacaoListaExclusaoCriarPontoBus();
            try
            {
                var lLIstaVinculacoesTabelas = new List<VinculacoesTabelas>();

                var lVinculacaoListaExclusao = Cfg.CriaPO.CriaPontoOnibus_VinculacaoListaExclusao;
                // The setting is split on ';' and each part must parse as an int. Parts that don't
                // parse are skipped. Example: "12;abc;30" loads linkages 12 and 30, and an empty
                // setting loads nothing.
                var lVinculacaoListaExclusaoSplitted = lVinculacaoListaExclusao.Split(';').ToList();
                foreach (var vinculacao in lVinculacaoListaExclusaoSplitted)
                {
                    var lVinculo = -1;
                    if (int.TryParse(vinculacao, out lVinculo))
                    {
                        lLIstaVinculacoesTabelas.AddRange(daoCarregamento.GetListaVinculacoesRegistros(lVinculo));
                    }
                }


                // Flattens tables, then groupings, then records into one list of linkage records.
                List<VinculacoesRegistros> lListaVinculacoesRegistros = (from a in lLIstaVinculacoesTabelas
                                                                         from b in a.ListaVinculacoesAgrupamentos
                                                                         from c in b.ListaVinculacoesRegistros
                                                                         select c).ToList();

                List<Entidade> lListaExclusaoCriarPontosOnibus = new List<Entidade>();
                foreach (var vinculacaoRegistros in lListaVinculacoesRegistros)
                {
                    // Each record's CODIGO_GRUPO_FILHO (0 when null) is loaded as an entity.
                    // Duplicate child groups produce duplicate entities.
                    lListaExclusaoCriarPontosOnibus.Add(daoCarregamento.GetEntidade(vinculacaoRegistros.CODIGO_GRUPO_FILHO.GetValueOrDefault()));
                }

                foreach (var child in lListaExclusaoCriarPontosOnibus)
                {
                    // For each entity, loads its shape links, then each shape and its coordinates.
                    // CriarGForma runs for every link, including those whose Forma came back null.
                    child.EntidadesFormas.AddRange(daoCarregamento.GetEntidadeForma(child.CODIGO_GRUPO));
                    foreach (var forma in child.EntidadesFormas)
                    {
                        forma.Forma = daoCarregamento.GetForma(forma.CODIGO_FORMA);
                        if (forma.Forma != null)
                            forma.Forma.FormasCoordenadas = daoCarregamento.GetFormaCoordenadas(forma.Forma.CODIGO);
                        forma.CriarGForma();
                    }
                }

                Comp_ConfiguracoesPadroes.ExclusaoCriarPontoBus.ListaExclusaoCriarPontosOnibus.AddRange(lListaExclusaoCriarPontosOnibus);
                LogCarregamento.Log("ListaExclusaoCriarPontosOnibus.Count = " + Comp_ConfiguracoesPadroes.ExclusaoCriarPontoBus.ListaExclusaoCriarPontosOnibus.Count);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Marks in memory every FCV whose line, table and journey identifiers match a project with
        /// ATUALIZADO = "T". The project is written back as "F" inside the loop, so if an exception
        /// stops the loop, the projects already handled are reset while the later ones stay "T" for
        /// the next load.
        /// </summary>
        private void SetarFCVAtualizadaProjetos(List<Projetos> ListaProjetos, List<LinhaTabela> ListaFCV)
        {
            LogCarregamento.Start(this, "SetarFCVAtualizadaProjetos");
            try
            {
                // Atualizar as FCV na memória com base na informação da tabela Projetos de que o projeto foi concluído
                // e atualizar o PROJETOS.ATUALIZADO = 'F' para evitar recarregamento no próximo reset ON
                foreach (Projetos proj in ListaProjetos)
                {
                    if (proj.ATUALIZADO == "T")
                    {
                        foreach (LinhaTabela fcv in ListaFCV)
                        {
                            if (fcv.IDENTIFICADOR_LINHA == proj.IDENTIFICADOR_LINHA &&
                                fcv.IDENTIFICADOR_TABELA == proj.IDENTIFICADOR_TABELA &&
                                fcv.IDENTIFICADOR_JORNADA == proj.IDENTIFICADOR_JORNADA)
                            {
                                fcv.ATUALIZADO = "T";
                            }
                        }
                        DAOProcessamento.AtualizarPrjetos(new { CODIGO = proj.CODIGO, ATUALIZADO = "F" }, true);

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
        }

        private void CarregarProjetos()
        {
            LogCarregamento.Start(this, "CarregarProjetos");
            try
            {
                // The cache is assigned only when the DAO call succeeds. On an exception it keeps
                // its previous contents.
                Cache_Thread_Projetos = daoCarregamento.GetAllProjetos();
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        private void CarregarLinhasFcvsPercentualPrevisao()
        {
            LogCarregamento.Start(this, "CarregarLinhasFcvsPercentualPrevisao");
            try
            {
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        private void CarregarEnlaceItinerarioPendente()
        {
            LogCarregamento.Start(this, "CarregarEnlaceItinerarioPendente");
            try
            {
                // Unlike the routines that reset their list first, a failed query here leaves the
                // previous list in place.
                Comp_ConfiguracoesPadroes.ListaEnlaceItinerarioPendente = daoCarregamento.GetEnlaceItinerarioPendente();
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Returns the shape links of a group, each with its Forma loaded through CarregarForma,
        /// where Forma may be null. It returns null if GetEntidadeForma throws. If a later step
        /// throws, it returns the list as far as it was filled. No Start/End log section is opened
        /// here.
        /// </summary>
        private List<EntidadeForma> CarregarEntidadesFormas(int CodigoGrupo)
        {
            List<EntidadeForma> lListaEntidadeFormas = null;
            try
            {
                lListaEntidadeFormas = daoCarregamento.GetEntidadeForma(CodigoGrupo);
                foreach (var child in lListaEntidadeFormas)
                {
                    child.Forma = CarregarForma(child.CODIGO_FORMA);
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            return lListaEntidadeFormas;

        }

        /// <summary>
        /// Returns null when the DAO call throws. Otherwise it returns whatever GetEntidadeValores
        /// produced.
        /// </summary>
        private List<EntidadeValores> carregarEntidadesValores(int CodigoGrupo)
        {
            List<EntidadeValores> lListaEntidadeValores = null;
            try
            {
                lListaEntidadeValores = daoCarregamento.GetEntidadeValores(CodigoGrupo);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            return lListaEntidadeValores;
        }

        /// <summary>
        /// Looks up the live shape first. Only when none is found and
        /// Cfg.ReprocessarEntidadesApagadas is set does it fall back to the deleted shape with the
        /// same code. Either way, a found shape gets its coordinates loaded. It returns null when
        /// neither exists or on an exception.
        /// </summary>
        private Forma CarregarForma(int CodigoForma)
        {
            Forma lForma = null;
            try
            {
                lForma = daoCarregamento.GetForma(CodigoForma);
                if (lForma != null)
                {
                    lForma.FormasCoordenadas = CarregarFormasCoordenadas(lForma.CODIGO);
                }
                if (lForma == null && Cfg.ReprocessarEntidadesApagadas)
                {
                    lForma = daoCarregamento.GetFormaApagada(CodigoForma);
                    if (lForma != null)
                    {
                        lForma.FormasCoordenadas = CarregarFormasCoordenadas(lForma.CODIGO);
                    }
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            return lForma;
        }

        /// <summary>
        /// Loads the completed operations of one vehicle on one line table. It returns null on
        /// failure, and both codes are written in the log section title.
        /// </summary>
        private List<VeiculosOperacaoRealizada> CarregarVeiculosOperacaoRealizada(int pCodigoVeiculo, int pCodigoLinhaTabela)
        {
            LogCarregamento.Start(this, "CarregarVeiculosOperacaoRealizada - CodigoVeiculo = " + pCodigoVeiculo + " CodigoLinha tabela = " + pCodigoLinhaTabela);
            List<VeiculosOperacaoRealizada> ListaVeiculosOperacaoRealizada = null;
            try
            {
                ListaVeiculosOperacaoRealizada = daoCarregamento.GetVeiculosOperacaoRealizada(pCodigoVeiculo, pCodigoLinhaTabela);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
            return ListaVeiculosOperacaoRealizada;
        }

        /// <summary>
        /// Returns null when the query throws. Callers must handle a null result as well as a
        /// missing record.
        /// </summary>
        private LinhasTabelasAberturaPorta CarregarLinhasTabelasAberturaPorta(int pCodigoLinhaTabela)
        {
            LogCarregamento.Start(this, "CarregarLinhasTabelasAberturaPorta -  CodigoLinha tabela = " + pCodigoLinhaTabela);
            LinhasTabelasAberturaPorta LinhasTabelasAberturaPorta = null;
            try
            {
                LinhasTabelasAberturaPorta = daoCarregamento.GetLinhasTabelasAberturaPorta(pCodigoLinhaTabela);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
            return LinhasTabelasAberturaPorta;
        }

        /// <summary>
        /// Copies the table's CODIGO_LINHA onto each terminal whose TERMINAL_AVULSO converts to
        /// false through ToSBool. Those terminals keep their own code. A CODIGO_LINHA of zero or
        /// less leaves every terminal unchanged.
        /// </summary>
        private void SetaCodigoLinhaTodosTerminais(LinhaTabela fLinhaTabela)
        {
            try
            {
                if (fLinhaTabela.CODIGO_LINHA > 0)
                {
                    for (int i = 0, il = fLinhaTabela.LinhasTerminais.Count; i < il; i++)
                    {
                        if (!fLinhaTabela.LinhasTerminais[i].TERMINAL_AVULSO.ToSBool())
                        {
                            fLinhaTabela.LinhasTerminais[i].CODIGO_LINHA = fLinhaTabela.CODIGO_LINHA;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
        }

        /// <summary>
        /// Calls MontarLinhaTerminal for every terminal except the first one. Example: with three
        /// terminals, indices 1 and 2 are built against ListaLinhas. An exception stops the loop at
        /// the failing terminal and is only logged.
        /// </summary>
        private void MontarLinhasTerminais(LinhaTabela fLinhaTabela)
        {
            try
            {
                for (int i = 0, il = fLinhaTabela.LinhasTerminais.Count; i < il; i++)
                {
                    if (i > 0)
                        MontarLinhaTerminal(fLinhaTabela.LinhasTerminais[i], fLinhaTabela.ListaLinhas);
                }
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
        }
    }
}
