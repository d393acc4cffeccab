/*
 * Holds state with no behaviour of its own: ControladorLinha is a mutable set of flags, indexes,
 * codes, timestamps, history points and lists, and every method it has is a constructor that fixes
 * the starting values. The remaining types are holders for accumulated alarms, a stored
 * door-opening point, field and table metadata, arrival values, tolerances, counter groups, entity
 * values and a company's default settings. The internal types can be used only inside this
 * assembly. LinhasTabelasAberturaPorta and ConfiguracoesPadroesEmpresa use column-style property
 * names, and some properties of the former are excluded from the database mapping.
 */
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using DataAcces.Entidades.Auxiliares.ENum;
using DataAcces.Entidades.Historico;


namespace DataAcces.Entidades.Auxiliares
{
    public class ControladorLinha
    {
        /// <summary>
        /// These three are public fields, not properties, and the constructor does not touch them,
        /// so each starts null until assigned.
        /// </summary>
        public GLatLng ParadaUltimoPonto;
        public GLatLng AberturaPortaUltimoPonto;
        public GLatLng FechamentoPortaUltimoPonto;

        /// <summary>
        /// Puts a new controller into its starting state: counters and indexes zero, flags false,
        /// identifiers empty, history points and counter objects null, lists new and empty.
        /// </summary>
        public ControladorLinha()
        {
            this.DentroItinerario = false;
            this.IndiceTerminalProximo = 0;
            this.IndiceTerminalVigente = 0;
            this.CodigoSentidoEntidadeProximo = 0;
            this.CodigoGrupoEntidadeProximo = 0;
            this.CodigoGrupoEntidadeVigente = 0;
            this.CodigoTerminalProximo = 0;
            this.CodigoTerminalVigente = 0;
            this.DentroTerminal = false;
            this.FinalizadoLiberadoMemoria = false;
            // Several assignments repeat the language default, yet together they list what a fresh
            // controller starts with; a property missing from this list gets only its default.
            this.UltimoPeriodico = null;
            this.ItinerarioVigente = 0;
            this.RegistroTerminal_ApagarComboioQIti = 0;
            this.AlarmeRestricaoHorarioCodigoRotograma = 0;
            this.UltimoTerminal = false;
            this.AcumularPacotesNumeroPontoFora = 0;
            this.AcumularPacotesCodigoTerminal = 0;
            this.NumeroPacotesAcumulados = 0;
            this.AcumulandoPacotesEntrada = false;
            this.AcumularPacotesEntrada = false;
            // The with-rain and without-rain speed groups are reset the same way: route and point
            // counts to zero, the maximum point and its first point to null.
            this.VelocidadeComChuvaRotogramaAnalisado = 0;
            this.VelocidadeComChuvaQtdPonto = 0;
            this.VelocidadeComChuvaMaxima = null;
            this.VelocidadeComChuvaMaximaPrimeiroPonto = null;
            this.VelocidadeSemChuvaRotogramaAnalisado = 0;
            this.VelocidadeSemChuvaQtdPonto = 0;
            this.VelocidadeSemChuvaMaxima = null;
            this.VelocidadeSemChuvaMaximaPrimeiroPonto = null;
            // Reprocessing starts off, with all three reprocessing indexes at zero.
            this.ReprocessoIndiceRegistroTerminalFim = 0;
            this.ReprocessoIndiceRegistroTerminalInicio = 0;
            this.ReprocessoIndiceTabela = 0;
            this.Reprocesso = false;
            this.IndiceRegistroTerminal = 0;
            this.PrimeiroPonto = false;
            this.FCVAlterada = false;
            // The four first-point-after references start null, so a reader must check them before
            // use.
            this.PrimeiroPontoDepoisParada = null;
            this.PrimeiroPontoDepoisAberturaPorta = null;
            this.PrimeiroPontoDepoisFechamentoPorta = null;
            this.PrimeiroPontoFora = null;
            // Every LinhaTabelaAtu flag starts false, as does the stop-point flag with its index
            // at zero.
            this.LinhaTabelaAtualizada = false;
            this.LinhaTabelaAtuTrocouTerminal = false;
            this.LinhaTabelaAtuPisouForaTerm = false;
            this.LinhaTabelaAtuPisouDentroTerm = false;
            this.LinhaTabelaAtuSaiuTerm = false;
            this.EncontrouPontoParada = false;
            this.IndicePontoParada = 0;
            this.IndiceEntrada = 0;
            this.ConsolidouSaidaItinerario = false;
            this.ConsolidandoEntrada = false;
            this.CodigoRegTerminalItinerario = 0;
            // Identifiers start as empty strings, not null, so they can be compared or
            // concatenated without a null check.
            this.IdentificadorItinerario = string.Empty;
            this.IdentificadorTerminalProximo = string.Empty;
            this.IdentificadorTerminal = string.Empty;
            this.CodigoRegTerminalCompressao = 0;
            // The three counter objects start null, so any reader must assign or check them before
            // dereferencing.
            this.ContadorItinerario = null;
            this.ContadorCompressao = null;
            this.ContadorTerminal = null;
            // Every list is created here, so callers can add to them straight away without a null
            // check.
            this.AlarmesAcumulados = new List<LinhaAlarmesAcumulados>();
            this.LinhasHistoricosComboio = new List<LinhasHistorico>();
            this.ListaPontosCalculoPrevisaoChegada = new List<TPontosCalculoPrevisaoChegada>();
            this.ListaVeiculosOperacaoRealizada = new List<VeiculosOperacaoRealizada>();
            this.LinhasHistoricosPontoOnibus = new List<LinhasHistorico>();
            this.ListaEntidadesPontoDentro = new List<int>();
            // RFID waiting and plan reload start false; the time the RFID wait began is not set
            // here.
            this.AguardandoPontoRFID = false;
            this.RecarregarPlanejamento = false;
            this.ListaVeiculoBusNet = new List<VeiculoBusNet>();
        }

        #region Propriedades

        public List<VeiculosOperacaoRealizada> ListaVeiculosOperacaoRealizada { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts false.
        /// </summary>
        public bool EnviaHistoricoComLinhaTabela { get; set; }

        public Contadores ContadorTerminal { get; set; }
        public Contadores ContadorCompressao { get; set; }
        public Contadores ContadorItinerario { get; set; }
        public int CodigoRegTerminalCompressao { get; set; }
        public string IdentificadorTerminal { get; set; }
        public string IdentificadorTerminalProximo { get; set; }
        public string IdentificadorItinerario { get; set; }
        public int CodigoRegTerminalItinerario { get; set; }
        /// <summary>
        /// Not set by the constructor, so it starts at zero, unlike its neighbours which are reset
        /// explicitly.
        /// </summary>
        public int IndiceRegTerminalItinerario { get; set; }
        public bool ConsolidandoEntrada { get; set; }
        public bool ConsolidouSaidaItinerario { get; set; }
        public int IndiceEntrada { get; set; }
        public int IndicePontoParada { get; set; }
        public bool EncontrouPontoParada { get; set; }
        public bool LinhaTabelaAtualizada { get; set; }
        public bool LinhaTabelaAtuTrocouTerminal { get; set; }
        public bool LinhaTabelaAtuPisouForaTerm { get; set; }
        public bool LinhaTabelaAtuPisouDentroTerm { get; set; }
        public bool LinhaTabelaAtuSaiuTerm { get; set; }
        public HistoricoBusNet PrimeiroPontoFora { get; set; }
        public List<int> ListaEntidadesPontoDentro { get; set; }
        public HistoricoBusNet PrimeiroPontoDepoisParada { get; set; }
        public HistoricoBusNet PrimeiroPontoDepoisAberturaPorta { get; set; }
        public HistoricoBusNet PrimeiroPontoDepoisFechamentoPorta { get; set; }
        public bool FCVAlterada { get; set; }
        public bool PrimeiroPonto { get; set; }
        public int IndiceRegistroTerminal { get; set; }
        /// <summary>
        /// These three nullable timestamps are left out of the constructor and start null, which
        /// keeps an unset time apart from any real one.
        /// </summary>
        public DateTime? UltimaDataHora { get; set; }
        public DateTime? UltimaDataHora_Gmt { get; set; }
        public DateTime? UltimaDataHoraEnvio { get; set; }
        public bool Reprocesso { get; set; }
        public int ReprocessoIndiceTabela { get; set; }
        public int ReprocessoIndiceRegistroTerminalInicio { get; set; }
        public int ReprocessoIndiceRegistroTerminalFim { get; set; }
        public int VelocidadeSemChuvaRotogramaAnalisado { get; set; }
        public int VelocidadeSemChuvaQtdPonto { get; set; }
        public HistoricoBusNet VelocidadeSemChuvaMaxima { get; set; }
        public HistoricoBusNet VelocidadeSemChuvaMaximaPrimeiroPonto { get; set; }
        public int VelocidadeComChuvaRotogramaAnalisado { get; set; }
        public int VelocidadeComChuvaQtdPonto { get; set; }
        public HistoricoBusNet VelocidadeComChuvaMaxima { get; set; }
        public HistoricoBusNet VelocidadeComChuvaMaximaPrimeiroPonto { get; set; }
        /// <summary>
        /// Also left out of the constructor, so it starts null.
        /// </summary>
        public DateTime? DataHoraPisoProcTempoReal { get; set; }
        public bool AcumularPacotesEntrada { get; set; }
        public bool AcumulandoPacotesEntrada { get; set; }
        public int NumeroPacotesAcumulados { get; set; }
        public int AcumularPacotesCodigoTerminal { get; set; }
        public int AcumularPacotesNumeroPontoFora { get; set; }
        public bool UltimoTerminal { get; set; }
        public int AlarmeRestricaoHorarioCodigoRotograma { get; set; }
        public HistoricoBusNet UltimoPeriodico { get; set; }
        public bool FinalizadoLiberadoMemoria { get; set; }
        /// <summary>
        /// These four DateTime properties are not set by the constructor and start at
        /// DateTime.MinValue; subtracting that from any current time gives an interval of many
        /// centuries, far beyond any short tolerance.
        /// </summary>
        public DateTime DataHoraEnviouComandoPrevisaoChegadaAdiantada { get; set; }
        public DateTime DataHoraEnviouComandoPrevisaoChegadaAtrasada { get; set; }
        public DateTime DataHoraEnviouComandoComboio { get; set; }
        public DateTime DataHoraAcumuloPrimeiroPacote { get; set; }
        public bool DentroTerminal { get; set; }
        public int CodigoTerminalVigente { get; set; }
        /// <summary>
        /// The previous terminal code, like the previous terminal index below, is not reset by the
        /// constructor and starts at zero, the same value the constructor gives the current and
        /// next fields.
        /// </summary>
        public int CodigoTerminalVigenteAnterior { get; set; }
        public int CodigoTerminalProximo { get; set; }
        public int CodigoGrupoEntidadeVigente { get; set; }
        public int CodigoGrupoEntidadeProximo { get; set; }
        public int CodigoSentidoEntidadeProximo { get; set; }
        public int IndiceTerminalVigente { get; set; }
        public int IndiceTerminalProximo { get; set; }
        public int IndiceTerminalVigenteAnterior { get; set; }
        public int ItinerarioVigente { get; set; }
        public int RegistroTerminal_ApagarComboioQIti { get; set; }
        public List<LinhaAlarmesAcumulados> AlarmesAcumulados { get; set; }
        public List<TPontosCalculoPrevisaoChegada> ListaPontosCalculoPrevisaoChegada { get; set; }
        public bool DentroItinerario { get; set; }
        /// <summary>
        /// Not set by the constructor, so it holds the enum value zero, whether or not
        /// ELinhaAtivacao names a member for it.
        /// </summary>
        public ELinhaAtivacao LinhaAtivacao { get; set; }
        public List<LinhasHistorico> LinhasHistoricosComboio { get; set; }
        public List<LinhasHistorico> LinhasHistoricosPontoOnibus { get; set; }
        /// <summary>
        /// These two, SaiuTerminal, RFIDHoraComecouAguardarPonto, RFIDPontoHistoricoAberturaPorta
        /// and FinalizouFcv keep language defaults: DateTime.MinValue, false or null.
        /// </summary>
        public DateTime HistAtualizacaoDataHoraPrevisaoChegada { get; set; }
        public bool HistAtualizacaoInconformidadePrevisaoChegada { get; set; }
        public bool SaiuTerminal { get; set; }
        public bool AguardandoPontoRFID { get; set; }
        public DateTime RFIDHoraComecouAguardarPonto { get; set; }
        public bool RecarregarPlanejamento { get; set; }
        public LinhasTabelasAberturaPorta RFIDPontoHistoricoAberturaPorta { get; set; }
        public bool FinalizouFcv { get; set; }
        public List<VeiculoBusNet> ListaVeiculoBusNet { get; set; }
        #endregion
    }

    /// <summary>
    /// Pairs one alarm origin code with a vehicle code, the current terminal code and index, a
    /// history point and extra strings; the backing fields start at zero or null.
    /// </summary>
    public class LinhaAlarmesAcumulados
    {
        private Int32 fCodigoOrigemAlarme = 0;
        private Int32 fCodigoVeiculo = 0;
        private Int32 fCodigoTerminalVigente = 0;
        private Int32 fIndiceTerminalVigente = 0;
        private HistoricoBusNet fHistorico = null;
        private List<string> fAdicionais = null;

        /// <summary>
        /// Replaces the null field initializer with an empty list, so Adicionais accepts Add on
        /// each new instance; Historico still starts null.
        /// </summary>
        public LinhaAlarmesAcumulados()
        {
            this.Adicionais = new List<string>();
        }

        public Int32 CodigoOrigemAlarme
        {
            get { return fCodigoOrigemAlarme; }
            set { fCodigoOrigemAlarme = value; }
        }

        public Int32 CodigoVeiculo
        {
            get { return fCodigoVeiculo; }
            set { fCodigoVeiculo = value; }
        }

        public Int32 CodigoTerminalVigente
        {
            get { return fCodigoTerminalVigente; }
            set { fCodigoTerminalVigente = value; }
        }

        public Int32 IndiceTerminalVigente
        {
            get { return fIndiceTerminalVigente; }
            set { fIndiceTerminalVigente = value; }
        }

        public HistoricoBusNet Historico
        {
            get { return fHistorico; }
            set { fHistorico = value; }
        }

        /// <summary>
        /// The setter accepts null, which undoes the empty list the constructor created.
        /// </summary>
        public List<string> Adicionais
        {
            get { return fAdicionais; }
            set { fAdicionais = value; }
        }
    }

    /// <summary>
    /// Holds one stored door-opening point with its code, parent code, time and integer
    /// coordinates, plus three values that are not persisted.
    /// </summary>
    public class LinhasTabelasAberturaPorta
    {
        /// <summary>
        /// Creates an empty GLatLng so PontoGLatLng is not null on a new instance; nothing here
        /// fills it from LATITUDE and LONGITUDE, so callers that need it must set it.
        /// </summary>
        public LinhasTabelasAberturaPorta()
        {
            this.PontoGLatLng = new GLatLng();
        }

        #region Propriedades

        public int CODIGO { get; set; }
        public int CODIGO_LINHAS_TABELAS { get; set; }
        public DateTime DATA_HORA { get; set; }
        public int LATITUDE { get; set; }
        public int LONGITUDE { get; set; }
        /// <summary>
        /// NotMapped keeps this and the two distance properties out of the database mapping, so
        /// their values are not kept when the row is saved and read back.
        /// </summary>
        [NotMapped]
        public GLatLng PontoGLatLng { get; set; }
        [NotMapped]
        public int DISTANCIA { get; set; }
        /// <summary>
        /// A double, so it can hold fractions, unlike the integer DISTANCIA above.
        /// </summary>
        [NotMapped]
        public double DISTANCIAPERCENTUAL { get; set; }
        #endregion
    }

    /// <summary>
    /// Describes one field's metadata; strings start as String.Empty and numbers at zero, so an
    /// unfilled instance returns null only if a caller assigns null.
    /// </summary>
    internal class MetadadosCampos
    {
        private Int32 fcodigo = 0;
        private String fdescricao = String.Empty;
        private Int32 fcodigoCampoTipo = 0;
        private String fdescricaoCampoTipo = String.Empty;
        private Int32 fcodigoTabela = 0;
        private String fnomeAmigavel = String.Empty;
        private Boolean flabelTipoDescricao = false;

        public Int32 codigo
        {
            get { return this.fcodigo; }
            set { this.fcodigo = value; }
        }

        public String descricao
        {
            get { return this.fdescricao; }
            set { this.fdescricao = value; }
        }

        public Int32 codigoCampoTipo
        {
            get { return this.fcodigoCampoTipo; }
            set { this.fcodigoCampoTipo = value; }
        }

        public String descricaoCampoTipo
        {
            get { return this.fdescricaoCampoTipo; }
            set { this.fdescricaoCampoTipo = value; }
        }

        public Int32 codigoTabela
        {
            get { return this.fcodigoTabela; }
            set { this.fcodigoTabela = value; }
        }

        public String nomeAmigavel
        {
            get { return this.fnomeAmigavel; }
            set { this.fnomeAmigavel = value; }
        }

        public Boolean labelTipoDescricao
        {
            get { return this.flabelTipoDescricao; }
            set { this.flabelTipoDescricao = value; }
        }
    }

    /// <summary>
    /// Describes one table with its field metadata list, which starts null rather than empty, so
    /// readers must check it before enumerating.
    /// </summary>
    internal class MetadadosTabelas
    {
        private Int32 fcodigo = 0;
        private String fdescricao = String.Empty;
        private List<MetadadosCampos> flistaMetaDadosCampos = null;

        public Int32 codigo
        {
            get { return this.fcodigo; }
            set { this.fcodigo = value; }
        }

        public String descricao
        {
            get { return this.fdescricao; }
            set { this.fdescricao = value; }
        }

        public List<MetadadosCampos> listaMetaDadosCampos
        {
            get { return this.flistaMetaDadosCampos; }
            set { this.flistaMetaDadosCampos = value; }
        }
    }

    /// <summary>
    /// Holds early and late arrival values as ints and a percentage as a double, all starting at
    /// zero.
    /// </summary>
    internal class PrevisaoChegadaSaida
    {
        private Int32 fChegadaAdiantada = 0;
        private Int32 fChegadaAtrasada = 0;
        private Double fPercentual = 0;

        public Int32 ChegadaAdiantada
        {
            get { return fChegadaAdiantada; }
            set { fChegadaAdiantada = value; }
        }

        public Int32 ChegadaAtrasada
        {
            get { return fChegadaAtrasada; }
            set { fChegadaAtrasada = value; }
        }

        public Double Percentual
        {
            get { return fPercentual; }
            set { fPercentual = value; }
        }
    }

    /// <summary>
    /// Tempo is a DateTime, while the company setting BUS_COMBOIO_TOLER_TEMPO is a nullable
    /// TimeSpan, so moving a value between them needs an explicit conversion.
    /// </summary>
    internal class ToleranciaComboio
    {
        private DateTime fTempo;
        private Int32 fDistancia = 0;

        public DateTime Tempo
        {
            get { return fTempo; }
            set { fTempo = value; }
        }

        public Int32 Distancia
        {
            get { return fDistancia; }
            set { fDistancia = value; }
        }
    }

    /// <summary>
    /// Groups three counter objects, all null until set; Compressao has type ContadoresCompressao,
    /// whereas ControladorLinha.ContadorCompressao has type Contadores.
    /// </summary>
    internal class ToleranciaContador
    {
        private Contadores fTerminal = null;
        private ContadoresCompressao fCompressao = null;
        private Contadores fItinerario = null;

        public Contadores Terminal
        {
            get { return fTerminal; }
            set { fTerminal = value; }
        }


        public ContadoresCompressao Compressao
        {
            get { return fCompressao; }
            set { fCompressao = value; }
        }

        public Contadores Itinerario
        {
            get { return fItinerario; }
            set { fItinerario = value; }
        }
    }

    /// <summary>
    /// Holds one value string tied to a field, an entity group and a parent key; the value starts
    /// as String.Empty and every code at zero.
    /// </summary>
    internal class ValoresEntidades
    {
        private Int32 fcodigoEntidadeGrupo = 0;
        private String fvalor = String.Empty;
        private Int32 fcodigoCampo = 0;
        private Int32 fcodigo = 0;
        private Int32 fcodigoPkPai = 0;

        public Int32 codigoEntidadeGrupo
        {
            get { return fcodigoEntidadeGrupo; }
            set { fcodigoEntidadeGrupo = value; }
        }

        public String valor
        {
            get { return fvalor; }
            set { fvalor = value; }
        }

        public Int32 codigo
        {
            get { return fcodigo; }
            set { fcodigo = value; }
        }

        public Int32 codigoPkPai
        {
            get { return fcodigoPkPai; }
            set { fcodigoPkPai = value; }
        }

        public Int32 codigoCampo
        {
            get { return fcodigoCampo; }
            set { fcodigoCampo = value; }
        }
    }

    /// <summary>
    /// Maps one company's default settings row; apart from CODIGO every setting is nullable or a
    /// string, so an unset column reaches callers as null.
    /// </summary>
    public class ConfiguracoesPadroesEmpresa
    {
        public int CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public string APAGADO { get; set; }
        public Nullable<int> BUS_TERMINAL_SAIDA { get; set; }
        public Nullable<int> BUS_COMPRESSAO_ENTLINHA_ATIVA { get; set; }
        public Nullable<int> BUS_COMPRESSAO_ENTLINHA_INATIVA { get; set; }
        public Nullable<int> BUS_COMPRESSAO_SAIDA { get; set; }
        public Nullable<int> BUS_ITINERARIO_SAIDA { get; set; }
        public Nullable<int> BUS_ITINERARIO_DISTANCIA { get; set; }
        /// <summary>
        /// This duration and SINOTICO_DETALHES_TEMPO are TimeSpan values, while the tolerance and
        /// limit settings below are DateTime values, so the two kinds cannot be compared or added
        /// directly.
        /// </summary>
        public Nullable<System.TimeSpan> BUS_COMBOIO_TOLER_TEMPO { get; set; }
        public Nullable<int> BUS_COMBOIO_TOLER_DISTANCIA_MET { get; set; }
        public Nullable<System.TimeSpan> BUS_HORA_DEL_LINHAS_FINALIZADAS { get; set; }
        public Nullable<int> BUS_PERCENTUAL_CALC_PREVISAO { get; set; }
        public Nullable<int> BUS_ITINERARIO_ENTRADA { get; set; }
        public Nullable<System.DateTime> BUS_PREVISAO_DELTA_CHEGADA_AD { get; set; }
        public Nullable<System.DateTime> BUS_PREVISAO_DELTA_CHEGADA_AT { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_CHEG_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_SAIDA_ADIANTADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_SAIDA_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_CHEG_ADIANTADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_CHEG_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_SAIDA_ADIANTADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_SAIDA_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_CHEG_ADIANTADA { get; set; }
        public Nullable<System.TimeSpan> SINOTICO_DETALHES_TEMPO { get; set; }
        public Nullable<int> BUS_NUM_PACOTES_ACUMULAR_REPROC { get; set; }
        public Nullable<int> BUS_NUM_PACOTES_ACUMULAR_TEMP_R { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_INICIA_FCV_SEGUNDO_RT { get; set; }
        public Nullable<System.DateTime> BUS_MAXIMO_ATRASADO_ATIVA_FCV { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_LIMITE_AD { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_LIMITE_AT { get; set; }
        /// <summary>
        /// The BUS_COMANDO_PLEDS settings are free strings; this class does not check their
        /// content.
        /// </summary>
        public string BUS_COMANDO_PLEDS_COMBOIO { get; set; }
        public string BUS_COMANDO_PLEDS_CHG_AD { get; set; }
        public string BUS_COMANDO_PLEDS_CHG_AT { get; set; }
        public string BUS_COMANDO_PLEDS_SAIDA_AD { get; set; }
        public string BUS_COMANDO_PLEDS_SAIDA_AT { get; set; }
        public string BUS_COMANDO_PLEDS_PREVISAO_AD { get; set; }
        public string BUS_COMANDO_PLEDS_PREVISAO_AT { get; set; }
        public Nullable<int> BUS_DISTANCIA_AFASTAMENTO { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_SET_RG_SEGUINTE_HIST { get; set; }
        public Nullable<System.DateTime> BUS_MAXIMO_ADIANTADO_INICIA_FCV { get; set; }
        /// <summary>
        /// Stored as a string, like BUS_ATIVA_PERCENT_PRECISAO_ITI, unlike the nullable int and
        /// DateTime settings around it.
        /// </summary>
        public string BUS_ALARME_ADIANT_PRIMEIRO_RT { get; set; }
        public Nullable<int> BUS_TABELA_CRIA_PONTO_ONIBUS { get; set; }
        public Nullable<int> BUS_DESCRICAO_TAB_PONTO_ONIBUS { get; set; }
        public Nullable<int> BUS_IDENT_TAB_PONTO_ONIBUS { get; set; }
        public string BUS_ATIVA_PERCENT_PRECISAO_ITI { get; set; }
        public Nullable<int> CODIGO_OPERACAO_DESLOCAMENTO { get; set; }
    }
}
