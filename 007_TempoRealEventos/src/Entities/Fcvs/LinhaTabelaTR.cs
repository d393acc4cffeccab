/*
 * Central record that joins a vehicle to a line, tabela and jornada. It holds execution,
 * activation, start and end times, the current and next terminal, trip counters, and panel and
 * in-terminal flags. It also links to related objects: an update record, forecast percentages,
 * terminals, lines, enlaces, drivers, collectors and vehicle assignments. Every one of these links
 * is marked JsonIgnore, so Newtonsoft.Json writes and reads only the scalar part.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TempoRealEventos.Entities.Cadastro;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhaTabelaTR
    {
        #region Public Properties

        public int Codigo { get; set; }
        public int CodigoVeiculo { get; set; }
        public string IdentificadorVeiculo { get; set; }
        public int CodigoLinha { get; set; }
        public string IdentificadorLinha { get; set; }
        public string IdentificadorTabela { get; set; }
        public string IdentificadorJornada { get; set; }
        public string DescricaoLinha { get; set; }
        public DateTime DataExecucao { get; set; }
        /// <summary>
        /// This is nullable, unlike DataHoraInicio and DataHoraFimPrevisto. Null here means no
        /// activation time is set, whereas an unset non-nullable DateTime reads as
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<DateTime> DataHoraAtivacao { get; set; }
        public int CodigoTerminalVigente { get; set; }
        public DateTime DataHoraInicio { get; set; }
        public Nullable<DateTime> DataHoraFimRealizado { get; set; }
        /// <summary>
        /// Defaults to Guid.Empty when never assigned.
        /// </summary>
        public Guid LinhaTabelaGuid { get; set; }
        public double ViagensPrevistaReal { get; set; }
        public double ViagensRealizada { get; set; }
        public bool PainelInfoDentroTerminal { get; set; }
        public int PainelInfoDentroTerminalCodigo { get; set; }
        public DateTime DataHoraInsercao { get; set; }
        public double Viagens { get; set; }
        public bool LinhaAtivaQuadroSinotico { get; set; }
        public bool DentroTerminal { get; set; }
        public int CodigoProximoTerminal { get; set; }
        public Nullable<Int32> CodigoOperacao { get; set; }
        public Nullable<Int32> StatusIntegracao { get; set; }
        public DateTime DataHoraFimPrevisto { get; set; }
        public string TipoVeiculo { get; set; }

        #endregion Public Properties

        #region Objetos Relacionados

        /// <summary>
        /// Newtonsoft.Json skips this and the other related objects in both directions. After a
        /// round trip through JSON they come back null and must be reattached.
        /// </summary>
        [JsonIgnore]
        public LinhaTabelaAtualizacaoTR FcvAtualizacao { get; set; }

        [JsonIgnore]
        public List<PercentualPrevisaoFcvTR> PercentualPrevisao { get; set; }

        [JsonIgnore]
        public List<LinhasTerminaisTR> Terminais { get; set; }

        [JsonIgnore]
        public List<LinhaTR> Linhas { get; set; }

        [JsonIgnore]
        public List<LinhaEnlaceTR> Enlaces { get; set; }

        [JsonIgnore]
        public List<LinhasMotoristaTR> LinhaMotorista { get; set; }

        [JsonIgnore]
        public List<LinhasCobradoresTR> LinhaCobrador { get; set; }

        [JsonIgnore]
        public List<VeiculosLinhasTabelasTR> LinhaVeiculo { get; set; }

        #endregion Objetos Relacionados
    }
}
