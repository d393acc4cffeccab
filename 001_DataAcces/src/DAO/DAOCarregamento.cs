/*
 * Reads rows from many tables through Entity Framework and returns them for loading: LinhaTabela
 * rows with their vehicles, lines, terminals, itinerary links and their coordinates, vehicles and
 * devices, alarms, tracking history and several configuration tables. The class holds no fields.
 * Each method that touches the database opens its own EntityContext in a using block, materializes
 * the results with ToList or FirstOrDefault, and returns them after the context is disposed.
 * Callers therefore get detached objects, and their edits are not saved here. Some methods
 * post-process in memory: they fill missing GMT times, copy company defaults into unset settings,
 * sort child lists or prune flagged children. InserirAlarmes is the only method that writes.
 */
using AutoMapper;
using DataAcces.Entidades;
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Comando;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using DataAcces.Entidades.RegraNegocio.Vinculacoes;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;

namespace DataAcces.DAO
{
    /// <summary>
    /// Stateless data-access class: with no fields, instances can be created freely and every call
    /// is independent of earlier ones.
    /// </summary>
    public class DAOCarregamento
    {
        /// <summary>
        /// Returns LinhaTabela rows with their LINHAS_TABELAS_VEICULOS loaded. A row qualifies when
        /// STATUS_REMOCAO is not "2", both DATA_HORA_INICIO and DATA_HORA_FIM_PREVISTO are set, and
        /// it either has no DATA_HORA_FIM_REALIZADO or has ATUALIZADO "T". The rows are ordered by
        /// IDENTIFICADOR_LINHA. They are then narrowed in memory to those with at least one vehicle
        /// and, when the FcvsCarregar setting is present, to the codes it lists.
        /// </summary>
        public List<LinhaTabela> LinhasDoDia(DateTime Dia)
        {
            List<LinhaTabela> Retorno = null;
            using (EntityContext controle = new EntityContext())
            {
                // AsNoTracking means the GMT fallback below changes only the in-memory objects and
                // nothing is written back. Include loads the vehicle list in this same query, so
                // the vehicle-count filter can run after the context is disposed.
                Retorno = controle.dbsLinhasTabelas.AsNoTracking().Include("LINHAS_TABELAS_VEICULOS")
                         .Where(lt => lt.STATUS_REMOCAO != "2" && lt.DATA_HORA_FIM_PREVISTO != null && lt.DATA_HORA_INICIO != null && (lt.DATA_HORA_FIM_REALIZADO == null || lt.ATUALIZADO == "T"))
                         .OrderBy(lt => lt.IDENTIFICADOR_LINHA).ToList();

                // Fills missing GMT times from the local times, so later code can read the GMT
                // fields. Example: DATA_HORA_INICIO_GMT null or DateTime.MinValue with
                // DATA_HORA_INICIO at 08:00 gives DATA_HORA_INICIO_GMT 08:00 and FcvGmt false.
                // FcvGmt is only ever cleared here, never set, so otherwise it keeps the value the
                // loaded object had.
                Retorno.ForEach(x =>
                {
                    if (!x.DATA_HORA_INICIO_GMT.HasValue || x.DATA_HORA_INICIO_GMT == DateTime.MinValue)
                    {
                        x.DATA_HORA_INICIO_GMT = x.DATA_HORA_INICIO;
                        x.FcvGmt = false;
                    }

                    // Same fallback for the planned end time; either fallback on its own is enough
                    // to clear FcvGmt.
                    if (!x.DATA_HORA_FIM_PREVISTO_GMT.HasValue || x.DATA_HORA_FIM_PREVISTO_GMT == DateTime.MinValue)
                    {
                        x.DATA_HORA_FIM_PREVISTO_GMT = x.DATA_HORA_FIM_PREVISTO;
                        x.FcvGmt = false;
                    }
                });
            }

            // This runs in memory on the included collection, so rows without vehicles are still
            // read from the database before being dropped here.
            Retorno = Retorno.Where(l => l.LINHAS_TABELAS_VEICULOS.Count > 0).ToList();//Desconsidera aqui se nao houver veículo na fcv.

            string fcvsString = string.Empty;
            // A missing or empty FcvsCarregar leaves fcvs equal to string.Empty, and the code
            // filter below is skipped entirely.
            string fcvsCarregar = ConfigurationManager.AppSettings["FcvsCarregar"];
            string fcvs = string.IsNullOrEmpty(fcvsCarregar) ? fcvsString : fcvsCarregar;

            if (fcvs != String.Empty)
            {
                // Every semicolon-separated piece goes through Convert.ToInt32, which throws
                // FormatException on an empty piece such as one left by a trailing or doubled
                // separator. Example: "15;27" keeps only rows whose CODIGO is 15 or 27.
                List<string> listaFcvs = fcvs.Split(';').ToList();
                List<int> fcvVal = new List<int>();
                listaFcvs.ForEach(p => fcvVal.Add(Convert.ToInt32(p)));
                // The code filter runs after the vehicle filter, so a configured code whose row
                // has no vehicle still yields nothing.
                Retorno = Retorno.Where(l => fcvVal.Contains(l.CODIGO)).ToList();
            }


            return Retorno;
        }

        /// <summary>
        /// Returns LinhaTabela rows of the given companies that have perc_precisao_calculado = 0.
        /// It also adds unfinished rows from execution dates before the earliest of them. The
        /// result is de-duplicated on line, table and journey identifiers, and each kept row gets
        /// its vehicle list. Todas true uses a 60-day window and no key filter; Todas false drops
        /// the window and restricts to the keys in ListaFCVs.
        /// </summary>
        public List<LinhaTabela> LinhasTabelasPerPrecisao(List<int> ListaEmpresas, List<String> ListaFCVs, bool Todas = false)
        {
            List<LinhaTabela> ListaLinhasTabelas = new List<LinhaTabela>();
            List<LinhaTabela> LinhaPerPrecisao = new List<LinhaTabela>();
            List<object> parametrosFCVs = new List<object>();

            // Company codes are joined into a literal IN list, so [3, 7] becomes "3,7".
            // ListaEmpresas must hold at least one code for the IN clause to have content.
            String Empresas = String.Join(",", ListaEmpresas);

            // Default query used when Todas is true: up to 20 rows whose data_execucao falls
            // within the last 60 days of current_date, with an actual end time set and
            // perc_precisao_calculado = 0. The inner join on linhas_tabelas_veiculos excludes rows
            // with no vehicle and can return one row per vehicle; the de-duplication loop below
            // absorbs those repeats.
            string sql = @"
                select first 20 lt.*
                  from linhas_tabelas lt
                 inner join linhas_tabelas_veiculos ltv on lt.codigo = ltv.codigo_linha_tabela
                 where lt.data_execucao > current_date - 60 and lt.data_hora_fim_realizado is not null
                   and lt.perc_precisao_calculado = 0
                   and lt.codigo_empresa in (" + Empresas + ")" + @"
                 order by lt.data_execucao, lt.data_hora_inicio";

            // With Todas false the whole query is replaced: the 60-day window goes away and rows
            // must match one of the requested keys.
            if (!Todas)
            {
                string listaFCVs = String.Empty;
                // Builds positional placeholders that Entity Framework's SqlQuery turns into
                // command parameters. Example: ["10:2:1", "10:3:1"] gives " {0} , {1} " and a
                // two-element parameter array. Each key must match identificador_linha || ':' ||
                // identificador_tabela || ':' || identificador_jornada as built in SQL. The list
                // must not be empty, or the IN clause has no values.
                for (int x = 0; x < ListaFCVs.Count; x++)
                {
                    listaFCVs += " {" + x + "} ";
                    parametrosFCVs.Add(ListaFCVs[x]);
                    if (x < ListaFCVs.Count - 1)
                        listaFCVs += ",";
                }

                sql = @"
                select first 20 lt.*
                  from linhas_tabelas lt
                 inner join linhas_tabelas_veiculos ltv on lt.codigo = ltv.codigo_linha_tabela
                 where lt.data_hora_fim_realizado is not null
                   and lt.perc_precisao_calculado = 0
                   and lt.codigo_empresa in (" + Empresas + ")" + @"
                   and ((lt.identificador_linha || ':' || lt.identificador_tabela || ':' || lt.identificador_jornada) in (" + listaFCVs + @"))
                 order by lt.data_execucao, lt.data_hora_inicio
                ";
            }


            // SqlQuery maps the raw lt.* columns straight onto LinhaTabela, so the selected
            // columns must match the entity's mapped columns.
            using (EntityContext controle = new EntityContext())
            {
                // The keys travel as parameters; with Todas true the array is empty, matching the
                // default query, which has no placeholders.
                LinhaPerPrecisao = controle.dbsLinhasTabelas.SqlQuery(sql, parametrosFCVs.ToArray()).ToList();
            }

            // The earliest-starting row of the first batch sets the cut-off date for the second
            // query; an empty first batch means no second query runs.
            LinhaTabela linhaExecutar = LinhaPerPrecisao.OrderBy(x => x.DATA_HORA_INICIO).FirstOrDefault();

            // A null DATA_EXECUCAO makes this comparison false and skips the second query, so the
            // cast below only ever runs on a set value.
            if (linhaExecutar != null && linhaExecutar.DATA_EXECUCAO > DateTime.MinValue)
            {
                DateTime dataAnterior = (DateTime)linhaExecutar.DATA_EXECUCAO;
                // The date becomes a literal in day.month.year form with two-digit day and month
                // and a four-digit year, inserted into the SQL text.
                string dataParaConversao = dataAnterior.ToString("dd.MM.yyyy");


                using (EntityContext controle = new EntityContext())
                {
                    // Second query: up to 20 more rows for the same companies with data_execucao
                    // strictly before that date, perc_precisao_calculado = 0 and no actual end
                    // time. They are appended after the first batch, so up to 40 entries reach the
                    // de-duplication.
                    string sqlLinhasAnteriores = @"
                    select first 20 lt.*
                      from linhas_tabelas lt
                     inner join linhas_tabelas_veiculos ltv on lt.codigo = ltv.codigo_linha_tabela
                     where lt.data_execucao < '" + dataParaConversao + @"'
                       and lt.perc_precisao_calculado = 0
                       and lt.data_hora_fim_realizado is null
                       and lt.codigo_empresa in (" + Empresas + ")" + @"
                     order by lt.data_execucao, lt.data_hora_inicio
                    ";

                    List<LinhaTabela> linhasAnteriores = controle.dbsLinhasTabelas.SqlQuery(sqlLinhasAnteriores).ToList();
                    if (linhasAnteriores != null && linhasAnteriores.Count > 0)
                    {
                        LinhaPerPrecisao.AddRange(linhasAnteriores);
                    }
                }

            }

            // Keeps the first row seen for each IDENTIFICADOR_LINHA, IDENTIFICADOR_TABELA and
            // IDENTIFICADOR_JORNADA combination. First-batch rows come first in LinhaPerPrecisao,
            // so they win over earlier-date rows with the same identifiers. Repeats caused by the
            // vehicle join collapse to one row. The lookup is a linear scan over the kept rows,
            // bounded here by the 40 input entries.
            foreach (LinhaTabela item in LinhaPerPrecisao)
            {
                if (ListaLinhasTabelas.FirstOrDefault(x => x.IDENTIFICADOR_LINHA == item.IDENTIFICADOR_LINHA && x.IDENTIFICADOR_TABELA == item.IDENTIFICADOR_TABELA && x.IDENTIFICADOR_JORNADA == item.IDENTIFICADOR_JORNADA) == null)
                {
                    ListaLinhasTabelas.Add(item);
                }
            }

            // Attaches vehicles with one GetVeiculoLinhaTabela call per kept row, each in its own
            // context. That method returns ToList output, so the list may be empty but the
            // assignment normally happens.
            foreach (LinhaTabela linhaTabela in ListaLinhasTabelas)
            {
                List<LinhaTabelaVeiculo> LinhaTabelaVeiculo = this.GetVeiculoLinhaTabela(linhaTabela.CODIGO);
                if (LinhaTabelaVeiculo != null)
                    linhaTabela.LINHAS_TABELAS_VEICULOS = LinhaTabelaVeiculo;
            }

            return ListaLinhasTabelas;
        }
        /// <summary>
        /// Returns CODIGOOPERACOES from the first VeiculoRegra row of the vehicle, or 0 when the
        /// vehicle has none. No ordering is applied, so with several rules the database decides
        /// which one comes back.
        /// </summary>
        public int GetCodigoOperacaoVeiculo(int CodigoVeiculo)
        {
            int codigoOperacao = 0;

            using (EntityContext controle = new EntityContext())
            {
                codigoOperacao = controle.dbsVeiculoRegra.Where(lt => lt.CODIGO_VEICULO == CodigoVeiculo).Select(lt => lt.CODIGOOPERACOES).FirstOrDefault();
            }
            return codigoOperacao;
        }

        public List<object> GetEnlace(string identificador)
        {
            List<object> Retorno = null;
            using (EntityContext controle = new EntityContext())
            {
            }
            return Retorno;
        }

        /// <summary>
        /// All ConfiguracoesPadroesEmpresa rows with APAGADO "F", ordered by CODIGO; Entity
        /// Framework translates string.Equals in the lambda into an SQL equality.
        /// </summary>
        public List<ConfiguracoesPadroesEmpresa> ConfiguracoesGetAll()
        {
            List<ConfiguracoesPadroesEmpresa> dbsConfiguracoes = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsConfiguracoes = controle.dbsConfiguracoesPadroes.Where(dbscp => dbscp.APAGADO.Equals("F")).OrderBy(x => x.CODIGO).ToList();
            }
            return dbsConfiguracoes;
        }

        /// <summary>
        /// One company configuration by CODIGO, restricted to APAGADO "F"; null when the code is
        /// absent or the row has any other flag value.
        /// </summary>
        public ConfiguracoesPadroesEmpresa GetConfigEmpresa(int codigo)
        {
            ConfiguracoesPadroesEmpresa dbsConfigEmpresas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsConfigEmpresas = controle.dbsConfiguracoesPadroes.Where(dbscp => dbscp.APAGADO.Equals("F") && dbscp.CODIGO == codigo).FirstOrDefault();
            }
            return dbsConfigEmpresas;
        }

        /// <summary>
        /// Vehicle assignments for one LinhaTabela code, an empty list when there are none;
        /// LinhasTabelasPerPrecisao calls it once per kept row.
        /// </summary>
        public List<LinhaTabelaVeiculo> GetVeiculoLinhaTabela(int codigo)
        {
            List<LinhaTabelaVeiculo> dbsLinhaTabelaVeiculo = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhaTabelaVeiculo = controle.dbsLinhaTabelaVeiculo.Where(lt => lt.CODIGO_LINHA_TABELA == codigo).ToList();
            }
            return dbsLinhaTabelaVeiculo;
        }

        /// <summary>
        /// Vehicle by CODIGO with no APAGADO filter, unlike GetAllVeiculo; null when the code does
        /// not exist.
        /// </summary>
        public Veiculo GetVeiculo(int codigoVeiculo)
        {
            Veiculo dbsVeiculos = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsVeiculos = controle.dbsVeiculo.Where(lt => lt.CODIGO == codigoVeiculo).FirstOrDefault();
            }
            return dbsVeiculos;
        }

        /// <summary>
        /// Vehicles with APAGADO "F" in CODIGO order.
        /// </summary>
        public List<Veiculo> GetAllVeiculo()
        {
            List<Veiculo> dbsVeiculos = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsVeiculos = controle.dbsVeiculo.Where(lt => lt.APAGADO == "F").OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsVeiculos;
        }

        /// <summary>
        /// First device link of the vehicle with REMOVIDO "F" and CODIGOAVLS 0. There is no
        /// ordering, so if several links match, the database decides which one is returned.
        /// </summary>
        public VeiculoDispositivo GetVeiculoDispositivo(int codigoVeiculo)
        {
            VeiculoDispositivo dbsVeiculoDispositivo = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsVeiculoDispositivo = controle.dbsVeiculoDispositivo.Where(lt => lt.CODIGOVEICULO == codigoVeiculo && lt.REMOVIDO == "F" && lt.CODIGOAVLS == 0).FirstOrDefault();
            }
            return dbsVeiculoDispositivo;
        }

        /// <summary>
        /// Same REMOVIDO and CODIGOAVLS filter as GetVeiculoDispositivo, applied to every vehicle
        /// and ordered by CODIGO.
        /// </summary>
        public List<VeiculoDispositivo> GetAllVeiculoDispositivo()
        {
            List<VeiculoDispositivo> dbsVeiculoDispositivo = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsVeiculoDispositivo = controle.dbsVeiculoDispositivo.Where(lt => lt.REMOVIDO == "F" && lt.CODIGOAVLS == 0).OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsVeiculoDispositivo;
        }

        /// <summary>
        /// Device by CODIGO regardless of APAGADO; GetAllDispositivo is the variant that filters on
        /// it.
        /// </summary>
        public Dispositivo GetDispositivo(int codigoDispositivo)
        {
            Dispositivo dbsDispositivos = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsDispositivos = controle.dbsDispositivo.Where(lt => lt.CODIGO == codigoDispositivo).FirstOrDefault();
            }
            return dbsDispositivos;
        }

        public List<Dispositivo> GetAllDispositivo()
        {
            List<Dispositivo> dbsDispositivos = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsDispositivos = controle.dbsDispositivo.Where(lt => lt.APAGADO == "F").OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsDispositivos;
        }

        /// <summary>
        /// Full Linha row by CODIGO with no APAGADO filter; GetLinhaPtoBus reads just two of its
        /// columns instead.
        /// </summary>
        public Linha GetLinha(int CodigoLinha)
        {
            Linha dbsLinhas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhas = controle.dbsLinha.Where(lt => lt.CODIGO == CodigoLinha).FirstOrDefault();
            }
            return dbsLinhas;
        }

        /// <summary>
        /// LinhasEntidades rows of one line with APAGADO "F", unordered.
        /// </summary>
        public List<LinhasEntidades> GetLinhasEntidades(int codigoLinha)
        {
            List<LinhasEntidades> dbsLinhasEntidades = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEntidades = controle.dbsLinhasEntidades.Where(lt => lt.CODIGOLINHA == codigoLinha && lt.APAGADO == "F").ToList();
            }
            return dbsLinhasEntidades;
        }

        /// <summary>
        /// Every LinhasEntidades row with APAGADO "F", ordered by CODIGO.
        /// </summary>
        public List<LinhasEntidades> GetAllLinhasEntidades()
        {
            List<LinhasEntidades> dbsLinhasEntidades = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEntidades = controle.dbsLinhasEntidades.Where(lt => lt.APAGADO == "F").OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsLinhasEntidades;
        }

        /// <summary>
        /// Rows for one link code, unordered and with no APAGADO filter.
        /// </summary>
        public List<LinhasEnlacesPontosOnibus> GetLinhasEnlacesPontosOnibus(int codigoEnlace)
        {
            List<LinhasEnlacesPontosOnibus> dbsLinhasEnlacesPontosOnibus = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlacesPontosOnibus = controle.dbsLinhasEnlacesPontosOnibus.Where(lt => lt.CODIGOENLACE == codigoEnlace).ToList();
            }
            return dbsLinhasEnlacesPontosOnibus;
        }

        /// <summary>
        /// Maps the first TabVertRepositorio row of the group with APAGADO "F" onto a new Entidade
        /// through the static AutoMapper Mapper. A map from TabVertRepositorio to Entidade must be
        /// configured before this runs. The mapping runs inside the using block, before the context
        /// is disposed.
        /// </summary>
        public Entidade GetEntidade(int CodigoGrupoControle)
        {
            Entidade entidade = new Entidade();
            TabVertRepositorio dbsEntidades = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsEntidades = controle.dbsTabVertRepositorio.Where(lt => lt.CODIGO_GRUPO == CodigoGrupoControle && lt.APAGADO == "F").FirstOrDefault();
                Mapper.Map(dbsEntidades, entidade);
            }
            return entidade;
        }

        /// <summary>
        /// Same as GetEntidade but without the APAGADO filter, so a row with any flag value can be
        /// mapped.
        /// </summary>
        public Entidade GetEntidadeApagada(int CodigoGrupoControle)
        {
            Entidade entidade = new Entidade();
            TabVertRepositorio dbsEntidades = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsEntidades = controle.dbsTabVertRepositorio.Where(lt => lt.CODIGO_GRUPO == CodigoGrupoControle).FirstOrDefault();
                Mapper.Map(dbsEntidades, entidade);
            }
            return entidade;
        }

        /// <summary>
        /// Maps every TabVertRepositorio row of a table code with APAGADO "F" to a new Entidade,
        /// one per row in query order. The rows are materialized first and mapped after the context
        /// is closed.
        /// </summary>
        public List<Entidade> GetEntidade_Tabela(int CodigoTabela)
        {
            List<Entidade> entidades = new List<Entidade>();
            List<TabVertRepositorio> dbsEntidades = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsEntidades = controle.dbsTabVertRepositorio.Where(lt => lt.CODIGO_TABELA == CodigoTabela && lt.APAGADO == "F").ToList();
            }
            foreach (TabVertRepositorio dbsVertRepositorio in dbsEntidades)
            {
                Entidade entidade = new Entidade();
                Mapper.Map(dbsVertRepositorio, entidade);
                entidades.Add(entidade);
            }
            return entidades;
        }

        /// <summary>
        /// Same mapping as GetEntidade_Tabela over all tables, limited to rows with no
        /// CODIGO_CONTROLE and ordered by CODIGO.
        /// </summary>
        public List<Entidade> GetAllEntidade()
        {
            List<Entidade> entidades = new List<Entidade>();
            List<TabVertRepositorio> dbsEntidades = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsEntidades = controle.dbsTabVertRepositorio.Where(lt => lt.APAGADO == "F" && lt.CODIGO_CONTROLE == null).OrderBy(lt => lt.CODIGO).ToList();
            }
            foreach (TabVertRepositorio dbsVertRepositorio in dbsEntidades)
            {
                Entidade entidade = new Entidade();
                Mapper.Map(dbsVertRepositorio, entidade);
                entidades.Add(entidade);
            }
            return entidades;
        }

        /// <summary>
        /// EntidadeForma rows with APAGADO "F" in CODIGO order.
        /// </summary>
        public List<EntidadeForma> GetAllEntidadeForma()
        {
            List<EntidadeForma> dbsEntidadesFormas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsEntidadesFormas = controle.dbsEntidadeForma.Where(lt => lt.APAGADO == "F").OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsEntidadesFormas;
        }

        /// <summary>
        /// EntidadeForma rows of one group with APAGADO "F", unordered.
        /// </summary>
        public List<EntidadeForma> GetEntidadeForma(int CodigoGrupo)
        {
            List<EntidadeForma> dbsEntidadesFormas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsEntidadesFormas = controle.dbsEntidadeForma.Where(lt => lt.CODIGO_GRUPO == CodigoGrupo && lt.APAGADO == "F").ToList();
            }
            return dbsEntidadesFormas;
        }

        /// <summary>
        /// Forms of the group including rows with any APAGADO value, highest CODIGO first, so index
        /// 0 holds the highest code.
        /// </summary>
        public List<EntidadeForma> GetEntidadeFormaApagada(int CodigoGrupo)
        {
            List<EntidadeForma> dbsEntidadesFormas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsEntidadesFormas = controle.dbsEntidadeForma.Where(lt => lt.CODIGO_GRUPO == CodigoGrupo).OrderByDescending(lt => lt.CODIGO).ToList();
            }
            return dbsEntidadesFormas;
        }

        /// <summary>
        /// TabelasVerticais rows with PONTO_ONIBUS "T" and APAGADO "F"; the empty list created
        /// first is simply replaced by the query result.
        /// </summary>
        public List<TabelasVerticais> GetTabelasVerticaisPontoOnibus()
        {
            List<TabelasVerticais> dbsTabelasVerticais = new List<TabelasVerticais>();
            using (EntityContext controle = new EntityContext())
            {
                dbsTabelasVerticais = controle.dbsTabelasVerticais.Where(lt => lt.PONTO_ONIBUS == "T" && lt.APAGADO == "F").ToList();
            }
            return dbsTabelasVerticais;
        }

        /// <summary>
        /// All TabelasVerticais rows with APAGADO "F", ordered by CODIGO.
        /// </summary>
        public List<TabelasVerticais> GetAllTabelasVerticais()
        {
            List<TabelasVerticais> dbsTabelasVerticais = new List<TabelasVerticais>();
            using (EntityContext controle = new EntityContext())
            {
                dbsTabelasVerticais = controle.dbsTabelasVerticais.Where(lt => lt.APAGADO == "F" ).OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsTabelasVerticais;
        }

        /// <summary>
        /// Loads projects with three levels eagerly: their lines, the lines' links and the links'
        /// exclusions, so the whole tree is usable after the context closes. Only the top-level
        /// Projetos rows are filtered by APAGADO; child rows come back with whatever flag they
        /// carry.
        /// </summary>
        public List<Projetos> GetAllProjetos()
        {
            List<Projetos> dbsProjetos = new List<Projetos>();
            using (EntityContext controle = new EntityContext())
            {
                dbsProjetos = controle.dbsProjetos.Include("ListaProjetos_Linhas").Include("ListaProjetos_Linhas.ListaProjetosEnlaces").Include("ListaProjetos_Linhas.ListaProjetosEnlaces.ListaProjetosEnlacesExclusao")
                                                  .Where(lt => lt.APAGADO == "F").ToList();
            }
            return dbsProjetos;
        }

        /// <summary>
        /// Every LinhasFcvsPercentualPrevisao row with APAGADO "F", each with its
        /// ListaFcvsPercPrevIti children, across all lines, weekdays and links.
        /// </summary>
        public List<LinhasFcvsPercentualPrevisao> GetLinhasFcvsPercentualPrevisao()
        {
            List<LinhasFcvsPercentualPrevisao> dbsLinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasFcvsPercentualPrevisao = controle.dbsLinhasFcvsPercentualPrevisao.Include("ListaFcvsPercPrevIti")
                                                  .Where(lt => lt.APAGADO == "F").ToList();
            }
            return dbsLinhasFcvsPercentualPrevisao;
        }

        /// <summary>
        /// Narrows to one line, table and journey key, one weekday and one link, keeping only rows
        /// with no VALIDO_ATE. Several rows can still match, so a list is returned.
        /// </summary>
        public List<LinhasFcvsPercentualPrevisao> GetLinhasFcvsPercentualPrevisao(string idLinha, string idTabela, string idJornada, int diaSemana, int codigoEnlace)
        {
            List<LinhasFcvsPercentualPrevisao> dbsLinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasFcvsPercentualPrevisao = controle.dbsLinhasFcvsPercentualPrevisao.Include("ListaFcvsPercPrevIti")
                                                  .Where( lt => lt.APAGADO == "F" && lt.VALIDO_ATE == null &&
                                                         lt.ID_LINHA == idLinha && lt.ID_TABELA == idTabela && lt.ID_JORNADA == idJornada &&
                                                         lt.DIA_SEMANA == diaSemana && lt.CODIGO_ENLACE == codigoEnlace).ToList();
            }
            return dbsLinhasFcvsPercentualPrevisao;
        }


        /// <summary>
        /// Same filter as the keyed overload but across every line, table and journey for the
        /// weekday and link.
        /// </summary>
        public List<LinhasFcvsPercentualPrevisao> GetLinhasFcvsPercentualPrevisaoEnlace(int diaSemana, int codigoEnlace)
        {
            List<LinhasFcvsPercentualPrevisao> dbsLinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasFcvsPercentualPrevisao = controle.dbsLinhasFcvsPercentualPrevisao.Include("ListaFcvsPercPrevIti")
                                                  .Where(lt => lt.APAGADO == "F" && lt.VALIDO_ATE == null &&
                                                         lt.DIA_SEMANA == diaSemana && lt.CODIGO_ENLACE == codigoEnlace).ToList();
            }

            // Include cannot order children, so each child list is re-sorted in memory by
            // DISTANCIA_PERCENTUAL, highest first. Example: children at 30, 80 and 55 come back as
            // 80, 55, 30.
            dbsLinhasFcvsPercentualPrevisao.ForEach(x => x.ListaFcvsPercPrevIti = x.ListaFcvsPercPrevIti.OrderByDescending(y=> y.DISTANCIA_PERCENTUAL).ToList());

            return dbsLinhasFcvsPercentualPrevisao;
        }

        /// <summary>
        /// IdentificadorEnlace "0" acts as a wildcard, so only the project line and the start and
        /// end groups are matched. Any other value also requires IDENTIFICADOR_ENLACE to equal it.
        /// </summary>
        public List<ProjetosEnlaces> GetProjetosEnlaces(int CodigoProjetoLinha, int CodigoGrupoInicial, int CodigoGrupoFinal, string IdentificadorEnlace)
        {
            List<ProjetosEnlaces> dbsProjetosEnlaces = new List<ProjetosEnlaces>();
            using (EntityContext controle = new EntityContext())
            {
                if (IdentificadorEnlace == "0")
                {
                    dbsProjetosEnlaces = controle.dbsProjetosEnlaces.Where(lt => lt.APAGADO == "F" && lt.CODIGO_PROJETO_LINHA == CodigoProjetoLinha && lt.CODIGO_GRUPO_INICIAL == CodigoGrupoInicial && lt.CODIGO_GRUPO_FINAL == CodigoGrupoFinal).ToList();
                }
                else
                {
                    dbsProjetosEnlaces = controle.dbsProjetosEnlaces.Where(lt => lt.APAGADO == "F" && lt.CODIGO_PROJETO_LINHA == CodigoProjetoLinha && lt.CODIGO_GRUPO_INICIAL == CodigoGrupoInicial && lt.CODIGO_GRUPO_FINAL == CodigoGrupoFinal && lt.IDENTIFICADOR_ENLACE == IdentificadorEnlace).ToList();
                }
            }
            return dbsProjetosEnlaces;
        }

        /// <summary>
        /// Exclusions of one project link with APAGADO "F", unordered.
        /// </summary>
        public List<ProjetosEnlacesExclusao> GetProjetosEnlacesExclusao(int CodigoProjetoEnlace)
        {
            List<ProjetosEnlacesExclusao> dbsProjetosEnlacesExclusao = new List<ProjetosEnlacesExclusao>();
            using (EntityContext controle = new EntityContext())
            {
                dbsProjetosEnlacesExclusao = controle.dbsProjetosEnlacesExclusao.Where(lt => lt.APAGADO == "F" && lt.CODIGO_PROJETO_ENLACE == CodigoProjetoEnlace).ToList();
            }
            return dbsProjetosEnlacesExclusao;
        }

        /// <summary>
        /// Project lines with APAGADO "F" for one project and line identifier.
        /// </summary>
        public List<ProjetosLinhas> GetProjetosLinhas(int CodigoProjeto, string IdentificadorLinha)
        {
            List<ProjetosLinhas> dbsProjetosLinhas = new List<ProjetosLinhas>();
            using (EntityContext controle = new EntityContext())
            {
                dbsProjetosLinhas = controle.dbsProjetosLinhas.Where(lt => lt.APAGADO == "F" && lt.CODIGO_PROJETO == CodigoProjeto && lt.IDENTIFICADOR == IdentificadorLinha).ToList();
            }
            return dbsProjetosLinhas;
        }

        /// <summary>
        /// Rows with PROCESSADO "F", lowest CODIGO first.
        /// </summary>
        public List<EnlaceItinerarioPendente> GetEnlaceItinerarioPendente()
        {
            List<EnlaceItinerarioPendente> dbsEnlaceItinerarioPendente = new List<EnlaceItinerarioPendente>();
            using (EntityContext controle = new EntityContext())
            {
                dbsEnlaceItinerarioPendente = controle.dbsEnlaceItinerarioPendente.Where(lt => lt.PROCESSADO == "F").OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsEnlaceItinerarioPendente;
        }

        /// <summary>
        /// Rows with PROCESSADO "F" from the LinhasTabelasPtoPendentes_old set, unordered.
        /// </summary>
        public List<LinhasTabelasPtoPendentes_old> GetPtoOnibusPendente()
        {
            List<LinhasTabelasPtoPendentes_old> dbsLinhasTabelasPtoPendentes = new List<LinhasTabelasPtoPendentes_old>();
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasTabelasPtoPendentes = controle.dbsLinhasTabelasPtoPendentes.Where(lt => lt.PROCESSADO == "F").ToList();
            }
            return dbsLinhasTabelasPtoPendentes;
        }

        /// <summary>
        /// Maps each TabVertRepositorio row of the group with APAGADO "F" onto a new
        /// EntidadeValores and then calls calcularValor on it. The object is added to the list
        /// before calcularValor runs, but the list holds the same reference, so the caller sees the
        /// computed state.
        /// </summary>
        public List<EntidadeValores> GetEntidadeValores(int CodigoGrupo)
        {
            List<EntidadeValores> entidadesValores = new List<EntidadeValores>();
            List<TabVertRepositorio> dbsVertRepositorios = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsVertRepositorios = controle.dbsTabVertRepositorio.Where(lt => lt.CODIGO_GRUPO == CodigoGrupo && lt.APAGADO == "F").ToList();
                foreach (TabVertRepositorio dbsVertRepositorio in dbsVertRepositorios)
                {
                    EntidadeValores entidadeValor = new EntidadeValores();
                    Mapper.Map(dbsVertRepositorio, entidadeValor);
                    entidadesValores.Add(entidadeValor);
                    entidadeValor.calcularValor();
                }
            }
            return entidadesValores;
        }

        /// <summary>
        /// Forms with APAGADO "F" in CODIGO order.
        /// </summary>
        public List<Forma> GetAllForma()
        {
            List<Forma> dbsForma = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsForma = controle.dbsForma.Where(lt => lt.APAGADO == "F").OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsForma;
        }

        /// <summary>
        /// Form by code only when APAGADO is "F"; null otherwise.
        /// </summary>
        public Forma GetForma(int CodigoForma)
        {
            Forma dbsForma = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsForma = controle.dbsForma.Where(lt => lt.CODIGO == CodigoForma && lt.APAGADO == "F").FirstOrDefault();
            }
            return dbsForma;
        }

        /// <summary>
        /// Form by code without the APAGADO filter that GetForma applies.
        /// </summary>
        public Forma GetFormaApagada(int CodigoForma)
        {
            Forma dbsForma = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsForma = controle.dbsForma.Where(lt => lt.CODIGO == CodigoForma).FirstOrDefault();
            }
            return dbsForma;
        }

        /// <summary>
        /// Every coordinate row of every form, ordered by CODIGO, with no filter.
        /// </summary>
        public List<FormaCoordenadas> GetAllFormaCoordenadas()
        {
            List<FormaCoordenadas> dbsFormasCoordenadas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsFormasCoordenadas = controle.dbsFormaCoordenadas.OrderBy(lt => lt.CODIGO).ToList();
            }
            return dbsFormasCoordenadas;
        }

        /// <summary>
        /// Coordinates of one form in database order, since no OrderBy is applied.
        /// </summary>
        public List<FormaCoordenadas> GetFormaCoordenadas(int CodigoForma)
        {
            List<FormaCoordenadas> dbsFormasCoordenadas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsFormasCoordenadas = controle.dbsFormaCoordenadas.Where(lt => lt.CODIGOFORMA == CodigoForma).ToList();
            }
            return dbsFormasCoordenadas;
        }

        /// <summary>
        /// Terminal rows of one LinhaTabela code with their ListaLinhasTerminaisPontoOnibus stops,
        /// not tracked by the context. Missing GMT arrival or departure times (null or
        /// DateTime.MinValue) are filled from the local times. The list is then sorted in memory by
        /// GMT arrival.
        /// </summary>
        public List<LinhaTerminal> GetLinhaTerminal(int codigoTabela)
        {
            List<LinhaTerminal> dbsLinhaTerminal = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhaTerminal = controle.dbsLinhaTerminal.AsNoTracking().Include("ListaLinhasTerminaisPontoOnibus").Where(lt => lt.CODIGO_LINHAS_TABELAS == codigoTabela).ToList();
                // The fallback is applied per field. Example: HORA_PREVISTA_SAIDA_GMT equal to
                // MinValue with HORA_PREVISTA_SAIDA at 07:10 becomes 07:10, while an arrival GMT
                // that is already set is kept.
                dbsLinhaTerminal.ForEach(x =>
                {
                    if (!x.HORA_PREVISTA_CHEGADA_GMT.HasValue || x.HORA_PREVISTA_CHEGADA_GMT == DateTime.MinValue)
                    {
                        x.HORA_PREVISTA_CHEGADA_GMT = x.HORA_PREVISTA_CHEGADA;
                    }
                    if (!x.HORA_PREVISTA_SAIDA_GMT.HasValue || x.HORA_PREVISTA_SAIDA_GMT == DateTime.MinValue)
                    {
                        x.HORA_PREVISTA_SAIDA_GMT = x.HORA_PREVISTA_SAIDA;
                    }
                });
            }
            // Sorting comes after the fallback so that filled values take part in it. A row with
            // neither a GMT nor a local arrival time keeps a null key, which LINQ to Objects
            // orders before any set value.
            dbsLinhaTerminal = dbsLinhaTerminal.OrderBy(dcp => dcp.HORA_PREVISTA_CHEGADA_GMT).ToList();
            return dbsLinhaTerminal;
        }
        /// <summary>
        /// Terminal row by its own CODIGO, without the stop list or the GMT fallback that
        /// GetLinhaTerminal applies; null when absent.
        /// </summary>
        public LinhaTerminal GetLinhaTerminalCodigo(int CodigoLinhaTerminal)
        {
            LinhaTerminal dbsLinhaTerminal = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhaTerminal = controle.dbsLinhaTerminal.Where(lt => lt.CODIGO == CodigoLinhaTerminal).FirstOrDefault();
            }
            return dbsLinhaTerminal;
        }

        /// <summary>
        /// Itinerary coordinates of one link ordered by SEQUENCIA, with LINHAS_ROTOGRAMAS loaded
        /// eagerly.
        /// </summary>
        public List<LinhasEnlaceItinerariosCoordenadas> GetLinhasEnlaceItinerariosCoordenadasRot(int CodigoEnlace)
        {
            List<LinhasEnlaceItinerariosCoordenadas> dbsLinhasEnlaceItinerariosCoordenadas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlaceItinerariosCoordenadas = controle.dbsLinhasEnlaceItinerariosCoordenadas.Include("LINHAS_ROTOGRAMAS")
                    .Where(lt => lt.CODIGOENLACE == CodigoEnlace).OrderBy(lt => lt.SEQUENCIA).ToList();
            }
            return dbsLinhasEnlaceItinerariosCoordenadas;
        }

        /// <summary>
        /// Same SEQUENCIA ordering without any include.
        /// </summary>
        public List<LinhasEnlaceItinerariosCoordenadas> GetLinhasEnlaceItinerariosCoordenadas(int CodigoEnlace)
        {
            List<LinhasEnlaceItinerariosCoordenadas> dbsLinhasEnlaceItinerariosCoordenadas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlaceItinerariosCoordenadas = controle.dbsLinhasEnlaceItinerariosCoordenadas
                                                        .Where(lt => lt.CODIGOENLACE == CodigoEnlace).OrderBy(lt => lt.SEQUENCIA).ToList();
            }
            return dbsLinhasEnlaceItinerariosCoordenadas;
        }

        /// <summary>
        /// Same SEQUENCIA ordering with ListaPercPrevisaoIti loaded.
        /// </summary>
        public List<LinhasEnlaceItinerariosCoordenadas> GetLinhasEnlaceItinerariosCoordPercPrev(int CodigoEnlace)
        {
            List<LinhasEnlaceItinerariosCoordenadas> dbsLinhasEnlaceItinerariosCoordenadas = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlaceItinerariosCoordenadas = controle.dbsLinhasEnlaceItinerariosCoordenadas
                                                        .Include("ListaPercPrevisaoIti")
                                                        .Where(lt => lt.CODIGOENLACE == CodigoEnlace).OrderBy(lt => lt.SEQUENCIA).ToList();
            }
            return dbsLinhasEnlaceItinerariosCoordenadas;
        }

        /// <summary>
        /// Finds rows with APAGADO "F" and no VALIDO_ATE that match PercPrev on line, table,
        /// journey, origin and destination groups, link identifier and weekday. From these it takes
        /// the first whose planned departure and arrival equal PercPrev's by time of day only.
        /// Example: a stored departure at 07:30 matches a PercPrev departure at 07:30 on any other
        /// day. Both time fields must be set on PercPrev and on each candidate, since .Value is
        /// read. Null is returned when nothing matches.
        /// </summary>
        public LinhasFcvsPercentualPrevisao GetLinhasFcvsPercPrevisao(LinhasFcvsPercentualPrevisao PercPrev)
        {
            LinhasFcvsPercentualPrevisao dbsLinhasFcvsPercentualPrevisaoRetorno = null;
            List<LinhasFcvsPercentualPrevisao> lst = null;
            using (EntityContext controle = new EntityContext())
            {
                lst = controle.dbsLinhasFcvsPercentualPrevisao.Where(lt => lt.ID_LINHA == PercPrev.ID_LINHA && lt.ID_TABELA == PercPrev.ID_TABELA && lt.ID_JORNADA == PercPrev.ID_JORNADA &&
                                                                     lt.ENLACE_ORIGEM_GRUPO == PercPrev.ENLACE_ORIGEM_GRUPO && lt.ENLACE_DESTINO_GRUPO == PercPrev.ENLACE_DESTINO_GRUPO &&
                                                                     lt.ENLACE_IDENTIFICADOR == PercPrev.ENLACE_IDENTIFICADOR && lt.DIA_SEMANA == PercPrev.DIA_SEMANA &&
                                                                      lt.APAGADO == "F" && lt.VALIDO_ATE == null).ToList();

                // The time-of-day comparison runs in memory on the materialized list, not in the
                // database query.
                dbsLinhasFcvsPercentualPrevisaoRetorno = lst.FirstOrDefault( x => x.TERM_ORIGEM_HORA_SAIDA_PREV.Value.TimeOfDay == PercPrev.TERM_ORIGEM_HORA_SAIDA_PREV.Value.TimeOfDay &&
                                                                                 x.TERM_DESTINO_HORA_CHEGADA_PREV.Value.TimeOfDay == PercPrev.TERM_DESTINO_HORA_CHEGADA_PREV.Value.TimeOfDay);
            }
            return dbsLinhasFcvsPercentualPrevisaoRetorno;
        }

        /// <summary>
        /// Exclusions of one link with APAGADO "F", unordered.
        /// </summary>
        public List<LinhasEnlacesExclusao> GetLinhasEnlacesExclusao(int CodigoEnlace)
        {
            List<LinhasEnlacesExclusao> dbsLinhasEnlacesExclusao = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlacesExclusao = controle.dbsLinhasEnlacesExclusao.Where(lt => lt.CODIGO_ENLACE == CodigoEnlace && lt.APAGADO == "F").ToList();
            }
            return dbsLinhasEnlacesExclusao;
        }

        /// <summary>
        /// Deviations of one link with APAGADO "F", unordered.
        /// </summary>
        public List<LinhasEnlacesDesvios> GetLinhasEnlacesDesvios(int CodigoEnlace)
        {
            List<LinhasEnlacesDesvios> dbsLinhasEnlacesDesvios = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlacesDesvios = controle.dbsLinhasEnlacesDesvios.Where(lt => lt.CODIGO_ENLACE == CodigoEnlace && lt.APAGADO == "F").ToList();
            }
            return dbsLinhasEnlacesDesvios;
        }

        /// <summary>
        /// Every LinhaCobrador row of the LinhaTabela code, with no APAGADO filter.
        /// </summary>
        public List<LinhaCobrador> GetLinhaCobrador(int CodigoLinhaTabela)
        {
            List<LinhaCobrador> dbsLinhaCobrador = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhaCobrador = controle.dbsLinhaCobrador.Where(lt => lt.CODIGO_LINHAS_TABELAS == CodigoLinhaTabela).ToList();
            }
            return dbsLinhaCobrador;
        }

        /// <summary>
        /// Operacao by CODIGO without an APAGADO filter; GetAlarmeOperacoesTodas is the variant
        /// that filters on APAGADO "F".
        /// </summary>
        public Operacao GetAlarmeOperacao(int CodigoOperacao)
        {
            Operacao dbsOperacoes = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsOperacoes = controle.dbsOperacao.Where(lt => lt.CODIGO == CodigoOperacao).FirstOrDefault();
            }
            return dbsOperacoes;
        }

        /// <summary>
        /// Every LinhaMotorista row of the LinhaTabela code, with no APAGADO filter.
        /// </summary>
        public List<LinhaMotorista> GetLinhaMotorista(int CodigoLinhaTabela)
        {
            List<LinhaMotorista> dbsLinhaMotorista = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhaMotorista = controle.dbsLinhaMotorista.Where(lt => lt.CODIGO_LINHAS_TABELAS == CodigoLinhaTabela).ToList();
            }
            return dbsLinhaMotorista;
        }

        /// <summary>
        /// Deviation points ordered by SEQUENCIA, with ties broken by higher DISTANCIA_PERCENTUAL
        /// first, and with LINHAS_ROTOGRAMAS loaded. Example: two points at sequence 4 with 20 and
        /// 60 come out as 60, then 20.
        /// </summary>
        public List<LinhasEnlacesDesviosPontos> GetLinhasEnlacesDesviosPontos(int CodigoDesvio)
        {
            List<LinhasEnlacesDesviosPontos> dbsLinhasEnlacesDesviosPontos = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlacesDesviosPontos = controle.dbsLinhasEnlacesDesviosPontos.Include("LINHAS_ROTOGRAMAS")
                    .Where(lt => lt.CODIGO_DESVIO == CodigoDesvio).OrderBy(lt => lt.SEQUENCIA).ThenByDescending(lt => lt.DISTANCIA_PERCENTUAL).ToList();
            }
            return dbsLinhasEnlacesDesviosPontos;
        }

        /// <summary>
        /// Same points ordered only by SEQUENCIA and without the include; points that share a
        /// sequence keep database order.
        /// </summary>
        public List<LinhasEnlacesDesviosPontos> GetLinhasEnlacesDesviosPontosPercPrev(int CodigoDesvio)
        {
            List<LinhasEnlacesDesviosPontos> dbsLinhasEnlacesDesviosPontos = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlacesDesviosPontos = controle.dbsLinhasEnlacesDesviosPontos
                                                        .Where(lt => lt.CODIGO_DESVIO == CodigoDesvio).OrderBy(lt => lt.SEQUENCIA).ToList();
            }
            return dbsLinhasEnlacesDesviosPontos;
        }

        /// <summary>
        /// Gets links from GetLinhaTerminalEnlaces and fills each unset tolerance, distance,
        /// compression, terminal and packet-count setting from ConfigPadrao. Values already set on
        /// a link are kept, so a link-level value overrides the default. The objects come from a
        /// disposed context, so the filled values live only in the returned list. ConfigPadrao must
        /// be non-null whenever at least one link is returned.
        /// </summary>
        public List<LinhasEnlaceItinerarios> GetLinhaTerminalEnlacesConfigEmpresa(int codigoLinha, int CodigoGrupoEntidadeIni, int CodigoGrupoEntidadeFim, ConfiguracoesPadroesEmpresa ConfigPadrao)
        {
            List<LinhasEnlaceItinerarios> listaDeEnlaces = GetLinhaTerminalEnlaces(codigoLinha, CodigoGrupoEntidadeIni, CodigoGrupoEntidadeFim);

            // Verifica se as configurações dos enlaces é nula e atribui os valores padrões das configurações recebida do banco de dados.
            if (listaDeEnlaces != null)
            {
                foreach (LinhasEnlaceItinerarios enlace in listaDeEnlaces)
                {
                    if (!enlace.TOLERANCIA_CHEG_ADIANTADA.HasValue)
                        enlace.TOLERANCIA_CHEG_ADIANTADA = ConfigPadrao.BUS_TOLERANCIA_CHEG_ADIANTADA;

                    if (!enlace.TOLERANCIA_CHEG_ATRASADA.HasValue)
                        enlace.TOLERANCIA_CHEG_ATRASADA = ConfigPadrao.BUS_TOLERANCIA_CHEG_ATRASADA;

                    if (!enlace.TOLERANCIA_SAIDA_ADIANTADA.HasValue)
                        enlace.TOLERANCIA_SAIDA_ADIANTADA = ConfigPadrao.BUS_TOLERANCIA_SAIDA_ADIANTADA;

                    if (!enlace.TOLERANCIA_SAIDA_ATRASADA.HasValue)
                        enlace.TOLERANCIA_SAIDA_ATRASADA = ConfigPadrao.BUS_TOLERANCIA_SAIDA_ATRASADA;

                    if (!enlace.DISTANCIA_AFASTAMENTO.HasValue)
                        enlace.DISTANCIA_AFASTAMENTO = ConfigPadrao.BUS_DISTANCIA_AFASTAMENTO;

                    // The two entry-compression settings take BUS_COMPRESSAO_ENTLINHA_ATIVA and
                    // BUS_COMPRESSAO_ENTLINHA_INATIVA, whose names differ from the link fields
                    // they fill.
                    if (!enlace.COMPRESSAO_ENTRADA_ATIVA.HasValue)
                        enlace.COMPRESSAO_ENTRADA_ATIVA = ConfigPadrao.BUS_COMPRESSAO_ENTLINHA_ATIVA;

                    if (!enlace.COMPRESSAO_ENTRADA_INATIVA.HasValue)
                        enlace.COMPRESSAO_ENTRADA_INATIVA = ConfigPadrao.BUS_COMPRESSAO_ENTLINHA_INATIVA;

                    if (!enlace.COMPRESSAO_SAIDA.HasValue)
                        enlace.COMPRESSAO_SAIDA = ConfigPadrao.BUS_COMPRESSAO_SAIDA;

                    if (!enlace.TERMINAL_SAIDA.HasValue)
                        enlace.TERMINAL_SAIDA = ConfigPadrao.BUS_TERMINAL_SAIDA;

                    // The packet count takes BUS_NUM_PACOTES_ACUMULAR_TEMP_R into
                    // NUM_PACOTES_ACUMULAR_TEMPO_R.
                    if (!enlace.NUM_PACOTES_ACUMULAR_TEMPO_R.HasValue)
                        enlace.NUM_PACOTES_ACUMULAR_TEMPO_R = ConfigPadrao.BUS_NUM_PACOTES_ACUMULAR_TEMP_R;
                }
            }

            return listaDeEnlaces;
        }

        public List<LinhasEnlaceItinerarios> GetLinhaTerminalEnlaces(int codigoLinha, int CodigoGrupoEntidadeIni, int CodigoGrupoEntidadeFim)
        {
            List<LinhasEnlaceItinerarios> dbsLinhaTerminalEnlaces = null;
            using (EntityContext controle = new EntityContext())
            {
                if (CodigoGrupoEntidadeFim == 0)
                {
                    dbsLinhaTerminalEnlaces = controle.dbsLinhasEnlaceItinerarios.Where(lt => lt.CODIGOLINHA == codigoLinha && lt.APAGADO == "F" && lt.CodigoTerminalInicio == CodigoGrupoEntidadeIni && lt.ATIVO == "T").ToList();
                }
                else
                {
                    dbsLinhaTerminalEnlaces = controle.dbsLinhasEnlaceItinerarios.Where(lt => lt.CODIGOLINHA == codigoLinha && lt.APAGADO == "F" && lt.CodigoTerminalInicio == CodigoGrupoEntidadeIni && lt.CodigoTerminalFim == CodigoGrupoEntidadeFim && lt.ATIVO == "T").ToList();
                }
            }
            return dbsLinhaTerminalEnlaces;
        }

        /// <summary>
        /// Runs the same two queries as GetLinhaTerminalEnlaces, with the same rule that 0 for
        /// CodigoGrupoEntidadeFim matches any end terminal.
        /// </summary>
        public List<LinhasEnlaceItinerarios> GetLinhaTerminalEnlacesPercentualPrecisao(int codigoLinha, int CodigoGrupoEntidadeIni, int CodigoGrupoEntidadeFim)
        {
            List<LinhasEnlaceItinerarios> dbsLinhaTerminalEnlaces = null;
            using (EntityContext controle = new EntityContext())
            {
                if (CodigoGrupoEntidadeFim == 0)
                {
                    dbsLinhaTerminalEnlaces = controle.dbsLinhasEnlaceItinerarios.Where(lt => lt.CODIGOLINHA == codigoLinha && lt.APAGADO == "F" && lt.CodigoTerminalInicio == CodigoGrupoEntidadeIni && lt.ATIVO == "T").ToList();
                }
                else
                {
                    dbsLinhaTerminalEnlaces = controle.dbsLinhasEnlaceItinerarios.Where(lt => lt.CODIGOLINHA == codigoLinha && lt.APAGADO == "F" && lt.CodigoTerminalInicio == CodigoGrupoEntidadeIni && lt.CodigoTerminalFim == CodigoGrupoEntidadeFim && lt.ATIVO == "T").ToList();
                }
            }
            return dbsLinhaTerminalEnlaces;
        }

        /// <summary>
        /// Link by CODIGO with no APAGADO or ATIVO filter; null when absent.
        /// </summary>
        public LinhasEnlaceItinerarios GetLinhaTerminalEnlace(int CodigoEnlace)
        {
            LinhasEnlaceItinerarios dbsLinhaTerminalEnlace = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhaTerminalEnlace = controle.dbsLinhasEnlaceItinerarios.Where(lt => lt.CODIGO == CodigoEnlace).FirstOrDefault();
            }
            return dbsLinhaTerminalEnlace;
        }
        /// <summary>
        /// Every Operacao with APAGADO "F", unordered.
        /// </summary>
        public List<Operacao> GetAlarmeOperacoesTodas()
        {
            List<Operacao> dbsOperacoes = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsOperacoes = controle.dbsOperacao.Where(lt => lt.APAGADO == "F").ToList();
            }
            return dbsOperacoes;
        }

        /// <summary>
        /// VeiculoRegra rows pointing at one operation code; GetCodigoOperacaoVeiculo goes the
        /// other way, from vehicle to operation.
        /// </summary>
        public List<VeiculoRegra> GetAlarmeVeiculoRegra(int CodigoOperacoes)
        {
            List<VeiculoRegra> dbsVeiculoRegra = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsVeiculoRegra = controle.dbsVeiculoRegra.Where(lt => lt.CODIGOOPERACOES == CodigoOperacoes).ToList();
            }
            return dbsVeiculoRegra;
        }

        /// <summary>
        /// Alarm configuration rows of one operation code, unordered and with no APAGADO filter.
        /// </summary>
        public List<ConfigAlarme> GetAlarmeConfig(int CodigoOperacao)
        {
            List<ConfigAlarme> dbsConfigAlarme = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsConfigAlarme = controle.dbsConfigAlarme.Where(lt => lt.CODIGOOPERACAO == CodigoOperacao).ToList();
            }
            return dbsConfigAlarme;
        }

        /// <summary>
        /// Adds one VeiculoAlarme and saves it in its own context, so each alarm gets a separate
        /// SaveChanges. On validation failure it writes one header line per invalid entity and one
        /// line per property error to the console. It then rethrows with a bare throw, so the
        /// caller still receives the original DbEntityValidationException with its stack trace.
        /// Other exceptions pass through without any logging.
        /// </summary>
        public void InserirAlarmes(VeiculoAlarme Insere)
        {
            try
            {
                using (EntityContext controle = new EntityContext())
                {
                    controle.dbsVeiculoAlarme.Add(Insere);
                    controle.SaveChanges();
                }
            }
            catch (DbEntityValidationException ex)
            {
                foreach (DbEntityValidationResult error in ex.EntityValidationErrors)
                {
                    // get the name of the entity
                    Console.WriteLine("Entidade do tipo \"{0}\" no estado \"{1}\" tem os seguintes erros de validação:",
                                      error.Entry.Entity.GetType().Name, error.Entry.State);

                    // get the validation errors of the property
                    foreach (DbValidationError ve in error.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Erro: \"{1}\"",
                                          ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Alarms of one line row and terminal record whose REGRA_ORIGEM is Comboio or
        /// QuebraItinerario, excluding STATUS "D". The ERegraOrigem values are cast to int because
        /// REGRA_ORIGEM is compared as a number.
        /// </summary>
        public List<VeiculoAlarme> GetAlarmes_Comb_QIti(int CodigoLinhaTabela, int CodigoRegistroTerminal)
        {
            List<VeiculoAlarme> alarmesCombinados = null;
            using (EntityContext controle = new EntityContext())
            {
                alarmesCombinados = controle.dbsVeiculoAlarme.Where(lt => lt.CODIGOLINHA == CodigoLinhaTabela && lt.CODIGOREGISTROTERMINAL == CodigoRegistroTerminal && (lt.REGRA_ORIGEM == (int)ERegraOrigem.Comboio || lt.REGRA_ORIGEM == (int)ERegraOrigem.QuebraItinerario) && lt.STATUS != "D").ToList();
            }
            return alarmesCombinados;
        }

        /// <summary>
        /// Alarms of a vehicle with DATAHORA_ALARME between the two times, both ends inclusive,
        /// excluding STATUS "D", unordered.
        /// </summary>
        public List<VeiculoAlarme> GetAlarmes_VeiculoDataHora(int pCodigoVeiculo, DateTime pDataHoraIni, DateTime pDataHoraFim)
        {
            List<VeiculoAlarme> alarmes = null;
            using (EntityContext controle = new EntityContext())
            {
                alarmes = controle.dbsVeiculoAlarme.Where(lt => lt.CODIGOVEICULO == pCodigoVeiculo && lt.DATAHORA_ALARME >= pDataHoraIni && lt.DATAHORA_ALARME <= pDataHoraFim && lt.STATUS != "D").ToList();
            }
            return alarmes;
        }
        /// <summary>
        /// Command configuration with APAGADO "F" for the identifier, with
        /// DISPOSITIVOS_COMANDOS_PARAM loaded. The parameters are then re-sorted by POSICAO in
        /// memory, since Include cannot order children. Example: positions 3, 1, 2 come back as 1,
        /// 2, 3. Null when no configuration matches.
        /// </summary>
        public DispositivosComandos GetConfComandoPleds(string Identificador)
        {
            DispositivosComandos configComandoPleds = null;
            using (EntityContext controle = new EntityContext())
            {
                configComandoPleds = controle.dbsDispositivosComandos.Include("DISPOSITIVOS_COMANDOS_PARAM").Where(lt => lt.APAGADO == "F" && lt.IDENTIFICADOR == Identificador).FirstOrDefault();
            }

            if (configComandoPleds != null)
            {
                if (configComandoPleds.DISPOSITIVOS_COMANDOS_PARAM.Count > 0)
                {
                    configComandoPleds.DISPOSITIVOS_COMANDOS_PARAM = configComandoPleds.DISPOSITIVOS_COMANDOS_PARAM.OrderBy(dcp => dcp.POSICAO).ToList();
                }
            }

            return configComandoPleds;
        }

        /// <summary>
        /// Returns the first row of the ComandosDispositivosPk set with no filter or ordering;
        /// Select(lt =&gt; lt) is an identity projection. The value comes entirely from the
        /// database, and an empty set gives null.
        /// </summary>
        public ComandosDispositivosPk GetProximoPkComandosDispositivos()
        {
            ComandosDispositivosPk valorpk = null;
            using (EntityContext controle = new EntityContext())
            {
                valorpk = controle.dbsComandosDispositivosPk.Select(lt => lt).FirstOrDefault();
            }
            return valorpk;
        }

        /// <summary>
        /// Same single-row read against the ViewTabVertRepositorioPk set.
        /// </summary>
        public ViewTabVertRepositorioPk GetProximoPkTabVertRepositorio()
        {
            ViewTabVertRepositorioPk valorpk = null;
            using (EntityContext controle = new EntityContext())
            {
                valorpk = controle.dbsViewTabVertRepositorioPk.Select(lt => lt).FirstOrDefault();
            }
            return valorpk;
        }

        /// <summary>
        /// Same single-row read against the ViewGenIdentificadorPtoBus set.
        /// </summary>
        public ViewGenIdentificadorPtoBus GetProximoIdentificadorPtoBus()
        {
            ViewGenIdentificadorPtoBus valorpk = null;
            using (EntityContext controle = new EntityContext())
            {
                valorpk = controle.dbsViewGenIdentificadorPtoBus.Select(lt => lt).FirstOrDefault();
            }
            return valorpk;
        }
        
        /// <summary>
        /// Rows with no DATA_HORA_FIM and APAGADO "F" for one vehicle on one LinhaTabela.
        /// </summary>
        public List<VeiculosOperacaoRealizada> GetVeiculosOperacaoRealizada(int pCodigoVeiculo, int pCodigoLinhaTabela)
        {
            List<VeiculosOperacaoRealizada> veiculosOperacaoRealizada = null;
            using (EntityContext controle = new EntityContext())
            {
                veiculosOperacaoRealizada = controle.dbsVeiculosOperacaoRealizada.Where(lt => lt.CODIGO_VEICULO == pCodigoVeiculo &&
                                                                                               lt.CODIGO_LINHA_TABELA == pCodigoLinhaTabela &&
                                                                                               lt.DATA_HORA_FIM == null && lt.APAGADO == "F").ToList();

            }
            return veiculosOperacaoRealizada;
        }

        /// <summary>
        /// All rows with APAGADO "F" for the LinhaTabela, including those with DATA_HORA_FIM set,
        /// for any vehicle.
        /// </summary>
        public List<VeiculosOperacaoRealizada> GetVeiculosOperacaoRealizadaPorLinhaTabela( int pCodigoLinhaTabela)
        {
            List<VeiculosOperacaoRealizada> veiculosOperacaoRealizada = null;
            using (EntityContext controle = new EntityContext())
            {
                veiculosOperacaoRealizada = controle.dbsVeiculosOperacaoRealizada.Where(lt => lt.CODIGO_LINHA_TABELA == pCodigoLinhaTabela && lt.APAGADO == "F").ToList();

            }
            return veiculosOperacaoRealizada;
        }

        /// <summary>
        /// The vehicle's rows with no DATA_HORA_FIM that have a LinhaTabela code;
        /// GetVeiOpRealizadaDeslocamentoPorVeiculo returns the rows with none.
        /// </summary>
        public List<VeiculosOperacaoRealizada> GetVeiculosOperacaoRealizadaPorVeiculo(int pCodigoVeiculo)
        {
            List<VeiculosOperacaoRealizada> veiculosOperacaoRealizada = null;
            using (EntityContext controle = new EntityContext())
            {
                veiculosOperacaoRealizada = controle.dbsVeiculosOperacaoRealizada.Where(lt => lt.CODIGO_VEICULO == pCodigoVeiculo &&
                                                                                               lt.DATA_HORA_FIM == null &&
                                                                                               lt.CODIGO_LINHA_TABELA != null && lt.APAGADO == "F").ToList();
            }
            return veiculosOperacaoRealizada;
        }

        /// <summary>
        /// The vehicle's rows with no DATA_HORA_FIM and no LinhaTabela code, APAGADO "F".
        /// </summary>
        public List<VeiculosOperacaoRealizada> GetVeiOpRealizadaDeslocamentoPorVeiculo(int pCodigoVeiculo)
        {
            List<VeiculosOperacaoRealizada> veiculosOperacaoRealizada = null;
            using (EntityContext controle = new EntityContext())
            {
                veiculosOperacaoRealizada = controle.dbsVeiculosOperacaoRealizada.Where(lt => lt.CODIGO_VEICULO == pCodigoVeiculo &&
                                                                                               lt.DATA_HORA_FIM == null &&
                                                                                               lt.CODIGO_LINHA_TABELA == null && lt.APAGADO == "F").ToList();

            }
            return veiculosOperacaoRealizada;
        }

        /// <summary>
        /// Rows of every vehicle with no DATA_HORA_FIM and no LinhaTabela code, APAGADO "F".
        /// </summary>
        public List<VeiculosOperacaoRealizada> GetVeiculosOperacaoRealizadaDeslocamento()
        {
            List<VeiculosOperacaoRealizada> veiculosOperacaoRealizada = null;
            using (EntityContext controle = new EntityContext())
            {
                veiculosOperacaoRealizada = controle.dbsVeiculosOperacaoRealizada.Where(lt => lt.DATA_HORA_FIM == null && lt.CODIGO_LINHA_TABELA == null && lt.APAGADO == "F").ToList();
            }
            return veiculosOperacaoRealizada;
        }

        /// <summary>
        /// First LinhasTabelasAberturaPorta row for the LinhaTabela code, with no ordering; null
        /// when absent.
        /// </summary>
        public LinhasTabelasAberturaPorta GetLinhasTabelasAberturaPorta(int pCodigoLinhaTabela)
        {
            LinhasTabelasAberturaPorta retorno = null;
            using (EntityContext controle = new EntityContext())
            {
                retorno = controle.dbsLinhasTabelasAberturaPorta.Where(lt => lt.CODIGO_LINHAS_TABELAS == pCodigoLinhaTabela).FirstOrDefault();
            }
            return retorno;
        }

        /// <summary>
        /// Stop rows of one terminal row, queried directly and unordered.
        /// </summary>
        public List<LinhaTerminalPontoOnibus> GetLinhaTerminalPontoOnibus(int pCodigoLinhaTerminal)
        {
            List<LinhaTerminalPontoOnibus> retorno = null;
            using (EntityContext controle = new EntityContext())
            {
                retorno = controle.dbsLinhasTerminaisPontoOnibus.Where(lt => lt.CODIGO_LINHA_TERMINAL == pCodigoLinhaTerminal).ToList();
            }
            return retorno;
        }

        /// <summary>
        /// Alarms of one line row and terminal record for a single REGRA_ORIGEM value, excluding
        /// STATUS "D"; GetAlarmes_Comb_QIti covers two origins at once.
        /// </summary>
        public List<VeiculoAlarme> GetAlarmes( int CodigoLinhaTabela, int CodigoRegistroTerminal, int Origem)
        {
            List<VeiculoAlarme> alarmesCombinados = null;
            using (EntityContext controle = new EntityContext())
            {
                alarmesCombinados = controle.dbsVeiculoAlarme.Where(lt => lt.CODIGOLINHA == CodigoLinhaTabela && lt.CODIGOREGISTROTERMINAL == CodigoRegistroTerminal && lt.STATUS != "D" && lt.REGRA_ORIGEM == Origem).ToList();
            }
            return alarmesCombinados;
        }
        /// <summary>
        /// Every alarm of the line row regardless of terminal record or origin, excluding STATUS
        /// "D".
        /// </summary>
        public List<VeiculoAlarme> GetAlarmes(int CodigoLinhaTabela)
        {
            List<VeiculoAlarme> alarmesCombinados = null;
            using (EntityContext controle = new EntityContext())
            {               
                alarmesCombinados = controle.dbsVeiculoAlarme.Where(lt => lt.CODIGOLINHA == CodigoLinhaTabela && lt.STATUS != "D").ToList();
            }
            return alarmesCombinados;
        }

        /// <summary>
        /// True when the vehicle has any operation row starting strictly after pDataHoraIni,
        /// counting rows of any APAGADO value. Example: an operation starting at 10:00 makes a
        /// 09:59 query true and a 10:00 query false. The matching rows are loaded in full and only
        /// their count is used.
        /// </summary>
        public bool GetOperacaoRealizada_MaiorDataHoraIni(int pCodigoVeiculo, DateTime pDataHoraIni)
        {
            List<VeiculosOperacaoRealizada> operacaoRealizada = null;
            using (EntityContext controle = new EntityContext())
            {
                operacaoRealizada = controle.dbsVeiculosOperacaoRealizada.Where(lt => lt.CODIGO_VEICULO == pCodigoVeiculo &&
                                                                                      (lt.DATA_HORA_INI > pDataHoraIni)).ToList();
            }
            return operacaoRealizada.Count > 0;
        }

        /// <summary>
        /// Tracking history of one vehicle strictly between the two local times in DATAHORA, with
        /// the RFID child rows loaded.
        /// </summary>
        public List<RastreamentoHistorico> CarregarHistoricoReprocessamentosLocal(int CodigoVeiculo, DateTime DataHoraIni, DateTime DataHoraFim)
        {
            List<RastreamentoHistorico> historicos = null;
            using (EntityContext controle = new EntityContext())
            {
                historicos = controle.dbsRastreamentoHistorico.Include("RASTREAMENTO_HISTORICO_RFID_FIELD")
                                     .Where(lt => lt.DATAHORA > DataHoraIni && lt.DATAHORA < DataHoraFim && lt.CODIGOVEICULO == CodigoVeiculo).ToList();
            }
            // The database query has no ORDER BY, so the rows are sorted by DATAHORA here, after
            // the context is closed.
            List<RastreamentoHistorico> Retorno = historicos.OrderBy(x => x.DATAHORA).ToList();
            return Retorno;
        }

        /// <summary>
        /// Same as the local variant but filtered and sorted on DATAHORA_GMT, so both bounds must
        /// be GMT values.
        /// </summary>
        public List<RastreamentoHistorico> CarregarHistoricoReprocessamentosGmt(int CodigoVeiculo, DateTime DataHoraIni, DateTime DataHoraFim)
        {
            List<RastreamentoHistorico> historicos = null;
            using (EntityContext controle = new EntityContext())
            {
                historicos = controle.dbsRastreamentoHistorico.Include("RASTREAMENTO_HISTORICO_RFID_FIELD")
                                     .Where(lt => lt.DATAHORA_GMT > DataHoraIni && lt.DATAHORA_GMT < DataHoraFim && lt.CODIGOVEICULO == CodigoVeiculo).ToList();
            }
            List<RastreamentoHistorico> Retorno = historicos.OrderBy(x => x.DATAHORA_GMT).ToList();
            return Retorno;
        }

        /// <summary>
        /// Same local-time window as CarregarHistoricoReprocessamentosLocal, without the RFID
        /// include.
        /// </summary>
        public List<RastreamentoHistorico> GetHistorico(int CodigoVeiculo, DateTime DataHoraIni, DateTime DataHoraFim)
        {
            List<RastreamentoHistorico> historicos = null;
            using (EntityContext controle = new EntityContext())
            {
                historicos = controle.dbsRastreamentoHistorico.Where(lt => lt.DATAHORA > DataHoraIni && lt.DATAHORA < DataHoraFim && lt.CODIGOVEICULO == CodigoVeiculo).ToList(); 
            }
            List<RastreamentoHistorico> Retorno = historicos.OrderBy(x => x.DATAHORA).ToList();
            return Retorno;
        }
        /// <summary>
        /// The Quantidade latest rows strictly before DataHora, newest first; the list is not
        /// re-sorted ascending. Quantidade 0 gives an empty list, and fewer rows come back when the
        /// vehicle has fewer.
        /// </summary>
        public List<RastreamentoHistorico> GetHistoricoLast(int CodigoVeiculo, DateTime DataHora, int Quantidade)
        {
            List<RastreamentoHistorico> historicos = null;
            using (EntityContext controle = new EntityContext())
            {
                historicos = controle.dbsRastreamentoHistorico.Where(lt => lt.DATAHORA < DataHora && lt.CODIGOVEICULO == CodigoVeiculo).OrderByDescending(lt => lt.DATAHORA).Take(Quantidade).ToList();
            }
            return historicos;
        }

        /// <summary>
        /// At most one row: the highest CODIGO among the vehicle's rows before DataHora. The choice
        /// is by CODIGO, not by latest DATAHORA, so the two can differ.
        /// </summary>
        public List<RastreamentoHistorico> GetHistoricoBrabeLix(int CodigoVeiculo, DateTime DataHora)
        {
            List<RastreamentoHistorico> historicos = null;
            using (EntityContext controle = new EntityContext())
            {
                historicos = controle.dbsRastreamentoHistorico.Where(lt => lt.DATAHORA < DataHora && lt.CODIGOVEICULO == CodigoVeiculo).OrderByDescending(lt => lt.CODIGO).Take(1).ToList();
            }
            return historicos;
        }
        /// <summary>
        /// Loads rows with CONVERTIDO and PROCESSADO "F" whose CODIGO_LINHA is in codigosLinhas,
        /// with their ListaLinhasEnlacesPontosOnibusCriadosQtd children and those children's
        /// Posicao lists. Contains becomes an SQL IN, so an empty codigosLinhas matches nothing.
        /// Each item then gets its line's two PTOBUS values.
        /// </summary>
        public List<LinhasEnlacesPontosOnibusCriados> GetLinhasEnlacesPontosOnibusCriados(List<int> codigosLinhas)
        {
            List<LinhasEnlacesPontosOnibusCriados> dbsLinhasEnlacesPontosOnibusCriador = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlacesPontosOnibusCriador = controle.dbsLinhasEnlacesPontosOnibusCriados.Include("ListaLinhasEnlacesPontosOnibusCriadosQtd")
                                                                                                   .Include("ListaLinhasEnlacesPontosOnibusCriadosQtd.ListaLinhasEnlacesPontosOnibusCriadosPosicao")
                                .Where(lt => lt.CONVERTIDO == "F" && lt.PROCESSADO == "F" && codigosLinhas.Contains(lt.CODIGO_LINHA)).ToList();
            }
            foreach(LinhasEnlacesPontosOnibusCriados item in dbsLinhasEnlacesPontosOnibusCriador)
            {
                // One GetLinhaPtoBus query per item, even when items share a line. Example:
                // PTOBUS_N_DIAS_ACUMULA_ABERTURA null and PTOBUS_QTDE_ABERTURA_PORTA 4 set the
                // item's fields to 0 and 4.
                Linha linha = GetLinhaPtoBus(item.CODIGO_LINHA);
                item.NUMERO_DIAS_ACUMULA_ABERTURA = linha.PTOBUS_N_DIAS_ACUMULA_ABERTURA ?? 0;
                item.QUANTIDADE_ABERTURA_PORTA = linha.PTOBUS_QTDE_ABERTURA_PORTA ?? 0;
            }
            return dbsLinhasEnlacesPontosOnibusCriador;
        }
        /// <summary>
        /// Builds a new Linha holding only PTOBUS_N_DIAS_ACUMULA_ABERTURA and
        /// PTOBUS_QTDE_ABERTURA_PORTA. The projection selects just those two columns, and every
        /// other property keeps its default. A Linha row with CodigoLinha must exist, since the
        /// projected result is read without a null check.
        /// </summary>
        public Linha GetLinhaPtoBus(int CodigoLinha)
        {
            Linha dbsLinhas = new Linha();
            using (EntityContext controle = new EntityContext())
            {
                var retGetLinhasPtoBus = controle.dbsLinha.Where(l => l.CODIGO == CodigoLinha).Select(l => new { numAcumulaAberturaPorta = l.PTOBUS_N_DIAS_ACUMULA_ABERTURA, qtdAberturaPorta = l.PTOBUS_QTDE_ABERTURA_PORTA }).FirstOrDefault();
                // Both values may be null here; GetLinhasEnlacesPontosOnibusCriados turns null
                // into 0 when copying them.
                dbsLinhas.PTOBUS_N_DIAS_ACUMULA_ABERTURA = retGetLinhasPtoBus.numAcumulaAberturaPorta;
                dbsLinhas.PTOBUS_QTDE_ABERTURA_PORTA = retGetLinhasPtoBus.qtdAberturaPorta;
            }
            return dbsLinhas;
        }
        /// <summary>
        /// Rows with LIBERADO_CONVERSAO "T" and CONVERTIDO and PROCESSADO "F" for every line, with
        /// the same two child levels. Unlike GetLinhasEnlacesPontosOnibusCriados, the line's PTOBUS
        /// values are not copied onto the items.
        /// </summary>
        public List<LinhasEnlacesPontosOnibusCriados> GetPontosOnibusCriadosLiberados()
        {
            List<LinhasEnlacesPontosOnibusCriados> dbsLinhasEnlacesPontosOnibusCriador = null;
            using (EntityContext controle = new EntityContext())
            {
                dbsLinhasEnlacesPontosOnibusCriador = controle.dbsLinhasEnlacesPontosOnibusCriados.Include("ListaLinhasEnlacesPontosOnibusCriadosQtd")
                                                                                                   .Include("ListaLinhasEnlacesPontosOnibusCriadosQtd.ListaLinhasEnlacesPontosOnibusCriadosPosicao")
                                .Where(lt => lt.LIBERADO_CONVERSAO == "T" && lt.CONVERTIDO == "F" && lt.PROCESSADO == "F").ToList();
            }
            return dbsLinhasEnlacesPontosOnibusCriador;
        }

        /// <summary>
        /// Loads VinculacoesTabelas with APAGADO "F" for the code, with their groups and each
        /// group's records, then prunes in memory. Records with APAGADO "T" or a DATA_DESVINCULACAO
        /// are removed from every group, then groups with APAGADO "T" are removed. A group left
        /// with no records stays in the list. Only the returned objects change; the context is
        /// already disposed.
        /// </summary>
        public List<VinculacoesTabelas> GetListaVinculacoesRegistros(int CodigoVinculacoesTabelas)
        {
            List<VinculacoesTabelas> listaVinculacoesTabelas = null;
            using (EntityContext controle = new EntityContext())
            {
                listaVinculacoesTabelas = controle.dbsVinculacoesTabelas.Include("ListaVinculacoesAgrupamentos")
                                                                        .Include("ListaVinculacoesAgrupamentos.ListaVinculacoesRegistros")
                                                                        .Where(vt => vt.APAGADO == "F" && vt.CODIGO == CodigoVinculacoesTabelas).ToList();
            }
            // Example: a group holding A (APAGADO "F"), B (APAGADO "T") and C (DATA_DESVINCULACAO
            // set) keeps only A. RemoveAll needs both navigation collections to be List instances.
            listaVinculacoesTabelas.ForEach(x => x.ListaVinculacoesAgrupamentos.ForEach(a => a.ListaVinculacoesRegistros.RemoveAll(b => b.APAGADO == "T" || b.DATA_DESVINCULACAO.HasValue)));
            listaVinculacoesTabelas.ForEach(x => x.ListaVinculacoesAgrupamentos.RemoveAll(a => a.APAGADO == "T"));
            return listaVinculacoesTabelas;
        }
    }
}
