/*
 * Holds one alarm configuration entry as a flat set of properties, built by
 * AlarmeOperacao.CarregarConfigAlarmes from each loaded configuration row. The constructor copies
 * every argument into the property of the same name, then derives two summary flags from the
 * eighteen bus rule flags. Those summaries reflect only the values passed at construction: every
 * property has a public setter, and nothing recomputes them if a rule flag is changed later.
 */
using System;
namespace ServidorBusNet.Threads.Alarmes
{
    public class AlarmeConfigAlarme
    {

        public int Codigo { get; set; }


        public int CodigoAlarme { get; set; }


        public string IdEvento { get; set; }


        public string Evento { get; set; }


        public string Descricao { get; set; }


        public string PadraoAlarme { get; set; }

        public string IdDispositivo { get; set; }


        public string Dispositivo { get; set; }


        public string InstanciaExecucao { get; set; }


        public string OrigemEvento { get; set; }


        public string TextoAoValidar { get; set; }


        public string TextoAoNaoValidar { get; set; }


        /// <summary>
        /// AlarmeOperacao sets this to true only when the loaded priority is greater than zero, so
        /// a priority of 0 or a negative one gives false.
        /// </summary>
        public bool EnviarOperador { get; set; }


        /// <summary>
        /// AlarmeOperacao sets this to true only when the loaded report field equals exactly "H",
        /// using a case-sensitive comparison; any other value, including null or lowercase, gives
        /// false.
        /// </summary>
        public bool SalvarRelatorio { get; set; }

        public bool AlterarStatus { get; set; }

        public bool Persistente { get; set; }

        public bool ValidaTodas { get; set; }


        public bool NotificarAoValidar { get; set; }


        public bool NotificarAoNaoValidar { get; set; }


        public int NivelUsuario { get; set; }


        /// <summary>
        /// Nullable, so a configuration with no status code keeps null here rather than 0, and
        /// readers must check HasValue before using Value.
        /// </summary>
        public Nullable<int> CodigoStatus { get; set; }


        public bool QuebraItinerario { get; set; }


        public bool QuebraSequencia { get; set; }


        public bool ChegadaAdiantada { get; set; }


        public bool ChegadaAtrasada { get; set; }


        public bool SaidaAdiantada { get; set; }


        public bool SaidaAtrasada { get; set; }


        public bool PermanenciaMenor { get; set; }


        public bool PermanenciaMaior { get; set; }


        public bool Comboio { get; set; }


        public bool PrevisaoChegadaAtrasada { get; set; }

        public bool SupressaoViagem { get; set; }

        public bool RotoExcessoVelocidadeComChuva { get; set; }

        public bool RotoExcessoVelocidadeSemChuva { get; set; }

        public bool RotoParadaIndevida { get; set; }

        public bool RotoRestricaoHorario { get; set; }

        public bool QuebraPlanejamento { get; set; }

        public bool AtrasoOperacao { get; set; }

        public bool SaidaNaoRealizada { get; set; }

        /// <summary>
        /// Not a constructor argument. The constructor sets it to true when at least one of the
        /// eighteen rule flags from QuebraItinerario through SaidaNaoRealizada is true;
        /// TratamentoAutomatico and the notification, status and report flags do not count.
        /// </summary>
        public bool PossuiRegrasBus { get; set;  }

        /// <summary>
        /// Set as the negation of PossuiRegrasBus at construction, but both have public setters, so
        /// assigning one later does not update the other.
        /// </summary>
        public bool NaoPossuiRegras { get; set; }

        public bool TratamentoAutomatico { get; set; }


        /// <summary>
        /// Parameter names equal the property names, so each assignment needs this. to reach the
        /// property; without it the parameter would just be assigned to itself. Callers must keep
        /// the exact argument order, because many neighbouring parameters are bool and a swap would
        /// still compile.
        /// </summary>
        public AlarmeConfigAlarme(int Codigo, int CodigoAlarme, string IdEvento, string Evento, string Descricao, string PadraoAlarme, string IdDispositivo, string Dispositivo,
                                  string InstanciaExecucao, string OrigemEvento, string TextoAoValidar, string TextoAoNaoValidar, bool EnviarOperador, bool SalvarRelatorio, 
                                  bool AlterarStatus, bool Persistente, bool ValidaTodas, bool NotificarAoValidar, bool NotificarAoNaoValidar, int NivelUsuario, Nullable<int> CodigoStatus,
                                  bool QuebraItinerario, bool QuebraSequencia, bool ChegadaAdiantada, bool ChegadaAtrasada, bool SaidaAdiantada, bool SaidaAtrasada, bool PermanenciaMenor, bool PermanenciaMaior, bool Comboio,
                                  bool PrevisaoChegadaAtrasada, bool SupressaoViagem, bool RotoExcessoVelocidadeComChuva, bool RotoExcessoVelocidadeSemChuva,
                                  bool RotoParadaIndevida, bool RotoRestricaoHorario, bool QuebraPlanejamento, bool AtrasoOperacao, bool SaidaNaoRealizada, bool TratamentoAutomatico)
        {
            this.Codigo = Codigo;
            this.CodigoAlarme = CodigoAlarme;
            this.IdEvento = IdEvento;
            this.Evento = Evento;
            this.Descricao = Descricao;
            this.PadraoAlarme = PadraoAlarme;
            this.IdDispositivo = IdDispositivo;
            this.Dispositivo = Dispositivo;
            this.InstanciaExecucao = InstanciaExecucao;
            this.OrigemEvento = OrigemEvento;
            this.TextoAoValidar = TextoAoValidar;
            this.TextoAoNaoValidar = TextoAoNaoValidar;
            this.EnviarOperador = EnviarOperador;
            this.SalvarRelatorio = SalvarRelatorio;
            this.AlterarStatus = AlterarStatus;
            this.Persistente = Persistente;
            this.ValidaTodas = ValidaTodas;
            this.NotificarAoValidar = NotificarAoValidar;
            this.NotificarAoNaoValidar = NotificarAoNaoValidar;
            this.NivelUsuario = NivelUsuario;
            this.CodigoStatus = CodigoStatus;
            this.QuebraItinerario = QuebraItinerario;
            this.QuebraSequencia = QuebraSequencia;
            this.ChegadaAdiantada = ChegadaAdiantada;
            this.ChegadaAtrasada = ChegadaAtrasada;
            this.SaidaAdiantada = SaidaAdiantada;
            this.SaidaAtrasada = SaidaAtrasada;
            this.PermanenciaMenor = PermanenciaMenor;
            this.PermanenciaMaior = PermanenciaMaior;
            this.Comboio = Comboio;
            this.PrevisaoChegadaAtrasada = PrevisaoChegadaAtrasada;
            this.SupressaoViagem = SupressaoViagem;
            this.RotoExcessoVelocidadeComChuva = RotoExcessoVelocidadeComChuva;
            this.RotoExcessoVelocidadeSemChuva = RotoExcessoVelocidadeSemChuva;
            this.RotoParadaIndevida = RotoParadaIndevida;
            this.RotoRestricaoHorario = RotoRestricaoHorario;
            this.QuebraPlanejamento = QuebraPlanejamento;
            this.AtrasoOperacao = AtrasoOperacao;
            this.SaidaNaoRealizada = SaidaNaoRealizada;
            this.TratamentoAutomatico = TratamentoAutomatico;
            // The OR reads the parameters, which hold the same values just copied into the
            // properties, and stops at the first true flag. Example: only Comboio true gives true;
            // all eighteen false with TratamentoAutomatico true gives false.
            PossuiRegrasBus = (QuebraItinerario ||
                                        QuebraSequencia ||
                                        ChegadaAdiantada ||
                                        ChegadaAtrasada ||
                                        SaidaAdiantada ||
                                        SaidaAtrasada ||
                                        PermanenciaMenor ||
                                        PermanenciaMaior ||
                                        Comboio ||
                                        PrevisaoChegadaAtrasada ||
                                        SupressaoViagem ||
                                        RotoExcessoVelocidadeComChuva ||
                                        RotoExcessoVelocidadeSemChuva ||
                                        RotoParadaIndevida ||
                                        RotoRestricaoHorario ||
                                        QuebraPlanejamento ||
                                        AtrasoOperacao ||
                                        SaidaNaoRealizada);

            NaoPossuiRegras = !PossuiRegrasBus;
        }
    }
}
