/*
 * Sets up an Entity Framework 6 database context for the vehicle, route, alarm, command and
 * business-rule entities, with one DbSet property per entity type. The constructor runs on every
 * instance. It turns off schema initialization, lazy loading and proxies, switches on database
 * null semantics and sends all generated SQL to a log sink. OnModelCreating runs only when EF
 * first builds the model for this context type, and EF then reuses that model. It sets the default
 * schema and then registers a mapping configuration class for each entity type. The DbSets below
 * and the registrations in OnModelCreating line up one for one.
 */
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Comando;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.Vinculacoes;
using System.Data.Entity;
using DataAcces.Mapping.Alarme;
using DataAcces.Mapping.Auxiliares;
using DataAcces.Mapping.Comando;
using DataAcces.Mapping.RegraNegocio;
using DataAcces.Mapping.RegraNegocio.PercentualPrevisao;
using DataAcces.Mapping.RegraNegocio.ProjetosExclusao;
using DataAcces.Mapping.RegraNegocio.Vinculacoes;

namespace DataAcces
{

    /// <summary>
    /// Inherits DbContext's parameterless construction, so EF finds the connection by its own
    /// naming convention for this context type rather than from an explicit connection string.
    /// </summary>
    public class EntityContext: DbContext
    {
        /// <summary>
        /// DbContext fills in these DbSet properties when it is constructed, because each has a
        /// public setter. Callers query and add through them. The column and key layout of each
        /// entity comes from the matching Map class in OnModelCreating, not from these
        /// declarations.
        /// </summary>
        public DbSet<ConfiguracoesPadroesEmpresa> dbsConfiguracoesPadroes { get; set; }
        public DbSet<LinhaTabela> dbsLinhasTabelas { get; set; }
        public DbSet<LinhaTabelaVeiculo> dbsLinhaTabelaVeiculo { get; set; }
        public DbSet<Linha> dbsLinha { get; set; }
        public DbSet<Veiculo> dbsVeiculo { get; set; }
        public DbSet<Dispositivo> dbsDispositivo { get; set; }
        public DbSet<VeiculoDispositivo> dbsVeiculoDispositivo { get; set; }
        public DbSet<LinhasEntidades> dbsLinhasEntidades { get; set; }
        public DbSet<EntidadeForma> dbsEntidadeForma { get; set; }
        public DbSet<Forma> dbsForma { get; set; }
        public DbSet<FormaCoordenadas> dbsFormaCoordenadas { get; set; }
        public DbSet<TabVertRepositorio> dbsTabVertRepositorio { get; set; }
        public DbSet<LinhaTerminal> dbsLinhaTerminal { get; set; }
        public DbSet<LinhasEnlaceItinerarios> dbsLinhasEnlaceItinerarios { get; set; }
        public DbSet<LinhasEnlacesPontosOnibus> dbsLinhasEnlacesPontosOnibus { get; set; }
        public DbSet<LinhasEnlaceItinerariosCoordenadas> dbsLinhasEnlaceItinerariosCoordenadas { get; set; }
        public DbSet<LinhaRotograma> dbsLinhaRotograma { get; set; }
        public DbSet<LinhasEnlacesExclusao> dbsLinhasEnlacesExclusao { get; set; }
        public DbSet<LinhasEnlacesDesvios> dbsLinhasEnlacesDesvios { get; set; }
        public DbSet<LinhasEnlacesDesviosPontos> dbsLinhasEnlacesDesviosPontos { get; set; }
        public DbSet<RastreamentoHistorico> dbsRastreamentoHistorico { get; set; }
        public DbSet<RastreamentoHistoricoRfid> dbsRastreamentoHistoricoRfid { get; set; }
        public DbSet<LinhaMotorista> dbsLinhaMotorista { get; set; }
        public DbSet<LinhaCobrador> dbsLinhaCobrador { get; set; }
        public DbSet<VeiculosOperacaoRealizada> dbsVeiculosOperacaoRealizada { get; set; }
        public DbSet<AlarmesTempoRealProcessados> dbsAlarmesTempoRealProcessados { get; set; }
        public DbSet<AlarmesTempoRealProcessadosInfDin> dbsAlarmesTempoRealProcessadosInfDin { get; set; }
        public DbSet<AlarmesTempoReal> dbsAlarmesTempoReal { get; set; }
        public DbSet<AlarmesTempoRealInfDin> dbsAlarmesTempoRealInfDin { get; set; }
        public DbSet<Operacao> dbsOperacao { get; set; }
        public DbSet<VeiculoRegra> dbsVeiculoRegra { get; set; }
        public DbSet<ConfigAlarme> dbsConfigAlarme { get; set; }
        public DbSet<VeiculoAlarme> dbsVeiculoAlarme { get; set; }
        public DbSet<VeiculoAlarmeInfDin> dbsVeiculoAlarmeInfDin { get; set; }
        public DbSet<DispositivosComandos> dbsDispositivosComandos { get; set; }
        public DbSet<DispositivosComandosParam> dbsDispositivosComandosParam { get; set; }
        public DbSet<ComandosDispositivosPk> dbsComandosDispositivosPk { get; set; }
        /// <summary>
        /// Left as is, like its neighbours. Its key and table setup come entirely from
        /// ViewTabVertRepositorioPkMap.
        /// </summary>
        public DbSet<ViewTabVertRepositorioPk> dbsViewTabVertRepositorioPk { get; set; }
        public DbSet<LinhasTabelasAberturaPorta> dbsLinhasTabelasAberturaPorta { get; set; }
        public DbSet<LinhaTerminalPontoOnibus> dbsLinhasTerminaisPontoOnibus { get; set; }
        public DbSet<LinhaTerminalPontoOnibusRFID> dbsLinhaTerminalPontoOnibusRFID { get; set; }
        public DbSet<TabelasVerticais> dbsTabelasVerticais { get; set; }
        public DbSet<EnlaceItinerarioPendente> dbsEnlaceItinerarioPendente { get; set; }
        public DbSet<VeiculosOpRealReproc> dbsVeiculosOpRealReproc { get; set; }
        public DbSet<Projetos> dbsProjetos { get; set; }
        public DbSet<ProjetosLinhas> dbsProjetosLinhas { get; set; }
        public DbSet<ProjetosEnlaces> dbsProjetosEnlaces { get; set; }
        public DbSet<ProjetosEnlacesExclusao> dbsProjetosEnlacesExclusao { get; set; }
        public DbSet<LinhasFcvsPercentualPrevisao> dbsLinhasFcvsPercentualPrevisao { get; set; }
        public DbSet<LinhasFcvsPercentualPrevisaoIti> dbsLinhasFcvsPercentualPrevisaoIti { get; set; }
        public DbSet<LinhasFcvsPercPrevLog> dbsLinhasFcvsPercPrevLog { get; set; }
        public DbSet<LinhasFcvsPrevLogTerminal> dbsLinhasFcvsPrevLogTerminal { get; set; }
        public DbSet<LinhasEnlacesPontosOnibusCriados> dbsLinhasEnlacesPontosOnibusCriados { get; set; }
        public DbSet<LinhasEnlacesPontosOnibusCriadosQtd> dbsLinhasEnlacesPontosOnibusCriadosQtd { get; set; }
        public DbSet<LinhasEnlacesPontosOnibusCriadosPosicao> dbsLinhasEnlacesPontosOnibusCriadosPosicao { get; set; }
        public DbSet<VinculacoesTabelas> dbsVinculacoesTabelas { get; set; }
        public DbSet<VinculacoesAgrupamentos> dbsVinculacoesAgrupamentos { get; set; }
        public DbSet<VinculacoesRegistros> dbsVinculacoesRegistros { get; set; }
        public DbSet<ViewGenIdentificadorPtoBus> dbsViewGenIdentificadorPtoBus { get; set; }
        /// <summary>
        /// The property name has no "_old" suffix but the entity type does. Code that uses this set
        /// goes through dbsLinhasTabelasPtoPendentes, and LinhasTabelasPtoPendentesMap_old maps it.
        /// </summary>
        public DbSet<LinhasTabelasPtoPendentes_old> dbsLinhasTabelasPtoPendentes { get; set; }

        /// <summary>
        /// Every query or unit of work that creates a context runs these settings. They therefore
        /// apply to each instance, not only to the first one.
        /// </summary>
        public EntityContext()
        {
            // A null initializer stops EF from creating, migrating or checking the database on
            // first use. The tables and views that the maps point to must already exist. This
            // setting is per context type, and it must be in place before EF first initializes the
            // database.
            Database.SetInitializer<EntityContext>(null);
            // With lazy loading off, reading a navigation property never queries the database.
            // Related data stays empty unless the query asks for it with Include or it is loaded
            // explicitly.
            Configuration.LazyLoadingEnabled = false;
            // Without proxies, entities come back as plain instances of the entity classes. Change
            // tracking then depends on EF comparing snapshots when DetectChanges or SaveChanges
            // runs, not on proxy notifications.
            Configuration.ProxyCreationEnabled = false;
            // Equality in LINQ is translated straight to SQL, without EF's extra IS NULL checks.
            // For example, a filter a.X == a.Y matches no row where both columns are NULL, because
            // in SQL NULL = NULL is not true. Filters on nullable columns must test for null
            // explicitly when null rows should match.
            Configuration.UseDatabaseNullSemantics = true;
            // EF passes each log string for this instance to WriteSql. That includes command text,
            // parameter values and execution timings. Every query therefore adds output to both
            // sinks.
            this.Database.Log += this.WriteSql;
        }
        /// <summary>
        /// Writes each log string unchanged to the Trace listeners and to standard output. It adds
        /// no line breaks of its own, so the output layout is whatever EF's log strings contain.
        /// </summary>
        private void WriteSql(string sql)
        {
            System.Diagnostics.Trace.Write(sql);
            System.Console.WriteLine(sql);
        }

        /// <summary>
        /// EF calls this once per context type while it builds the model. Changes here take effect
        /// only in a new process. The constructor settings, by contrast, apply to every instance.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Any table or view that a map does not give a schema falls back to "public". This
            // call comes before the configurations so that it covers all of them.
            modelBuilder.HasDefaultSchema("public");
            base.OnModelCreating(modelBuilder);
            // Each Map class configures one entity type's table, keys, columns and relationships.
            // A new entity needs a Map added here, and normally a DbSet above as well. Without a
            // Map, EF falls back to its naming conventions, which are unlikely to match the
            // existing tables, and the null initializer means no table would be created for it.
            modelBuilder.Configurations.Add(new ConfiguracoesPadroesMap());
            modelBuilder.Configurations.Add(new LinhaTabelaMap());
            modelBuilder.Configurations.Add(new LinhaTabelaVeiculoMap());
            modelBuilder.Configurations.Add(new LinhaMap());
            modelBuilder.Configurations.Add(new VeiculoMap());
            modelBuilder.Configurations.Add(new DispositivoMap());
            modelBuilder.Configurations.Add(new VeiculoDispositivoMap());
            modelBuilder.Configurations.Add(new LinhasEntidadesMap());
            modelBuilder.Configurations.Add(new EntidadeFormaMap());
            modelBuilder.Configurations.Add(new FormaMap());
            modelBuilder.Configurations.Add(new FormaCoordenadasMap());
            modelBuilder.Configurations.Add(new TabVertRepositorioMap());
            modelBuilder.Configurations.Add(new LinhaTerminalMap());
            modelBuilder.Configurations.Add(new LinhasEnlaceItinerariosMap());
            modelBuilder.Configurations.Add(new LinhasEnlacesPontosOnibusMap());
            modelBuilder.Configurations.Add(new LinhasEnlaceItinerariosCoordenadasMap());
            modelBuilder.Configurations.Add(new LinhaRotogramaMap());
            modelBuilder.Configurations.Add(new LinhasEnlacesExclusaoMap());
            modelBuilder.Configurations.Add(new LinhasEnlacesDesviosMap());
            modelBuilder.Configurations.Add(new LinhasEnlacesDesviosPontosMap());
            modelBuilder.Configurations.Add(new RastreamentoHistoricoMap());
            modelBuilder.Configurations.Add(new RastreamentoHistoricoRfidMap());
            modelBuilder.Configurations.Add(new LinhaMotoristaMap());
            modelBuilder.Configurations.Add(new LinhaCobradorMap());
            modelBuilder.Configurations.Add(new VeiculosOperacaoRealizadaMap());
            modelBuilder.Configurations.Add(new AlarmesTempoRealProcessadosMap());
            modelBuilder.Configurations.Add(new AlarmesTempoRealProcessadosInfDinMap());
            modelBuilder.Configurations.Add(new AlarmesTempoRealMap());
            modelBuilder.Configurations.Add(new AlarmesTempoRealInfDinMap());
            modelBuilder.Configurations.Add(new OperacaoMap());
            modelBuilder.Configurations.Add(new VeiculoRegraMap());
            modelBuilder.Configurations.Add(new ConfigAlarmeMap());
            modelBuilder.Configurations.Add(new VeiculoAlarmeMap());
            modelBuilder.Configurations.Add(new VeiculoAlarmeInfDinMap());
            modelBuilder.Configurations.Add(new DispositivosComandosMap());
            modelBuilder.Configurations.Add(new DispositivosComandosParamMap());
            // This map pairs with the dbsComandosDispositivosPk set and sits with the other
            // command-device maps.
            modelBuilder.Configurations.Add(new ComandosDispositivosPkMap());
            modelBuilder.Configurations.Add(new ViewTabVertRepositorioPkMap());
            modelBuilder.Configurations.Add(new LinhasTabelasAberturaPortaMap());
            modelBuilder.Configurations.Add(new LinhaTerminalPontoOnibusMap());
            modelBuilder.Configurations.Add(new LinhaTerminalPontoOnibusRFIDMap());
            modelBuilder.Configurations.Add(new TabelasVerticaisMap());
            modelBuilder.Configurations.Add(new EnlaceItinerarioPendenteMap());
            modelBuilder.Configurations.Add(new VeiculosOpRealReprocMap());
            modelBuilder.Configurations.Add(new ProjetosMap());
            modelBuilder.Configurations.Add(new ProjetosLinhasMap());
            modelBuilder.Configurations.Add(new ProjetosEnlacesMap());
            modelBuilder.Configurations.Add(new ProjetosEnlacesExclusaoMap());
            modelBuilder.Configurations.Add(new LinhasFcvsPercentualPrevisaoMap());
            modelBuilder.Configurations.Add(new LinhasFcvsPercentualPrevisaoItiMap());
            modelBuilder.Configurations.Add(new LinhasFcvsPercPrevLogMap());
            modelBuilder.Configurations.Add(new LinhasFcvsPrevLogTerminalMap());
            modelBuilder.Configurations.Add(new LinhasEnlacesPontosOnibusCriadosMap());
            modelBuilder.Configurations.Add(new LinhasEnlacesPontosOnibusCriadosQtdMap());
            modelBuilder.Configurations.Add(new LinhasEnlacesPontosOnibusCriadosPosicaoMap());
            modelBuilder.Configurations.Add(new VinculacoesTabelasMap());
            modelBuilder.Configurations.Add(new VinculacoesAgrupamentosMap());
            modelBuilder.Configurations.Add(new VinculacoesRegistrosMap());
            modelBuilder.Configurations.Add(new ViewGenIdentificadorPtoBusMap());
            // Registers the mapping for the "_old" entity type that is exposed through the
            // dbsLinhasTabelasPtoPendentes set declared above.
            modelBuilder.Configurations.Add(new LinhasTabelasPtoPendentesMap_old());
        }
    }
}
