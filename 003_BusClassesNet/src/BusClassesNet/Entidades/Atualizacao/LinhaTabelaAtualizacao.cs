/*
 * Describes an update to one line-table entry: the vehicle and line it links, the table and
 * journey identifiers, execution, activation, start and end times, trip counts, panel state and a
 * list of per-terminal update records.
 */
using System;
using System.Collections.Generic;

namespace BusClassesNet.Entidades.Atualizacao
{
    public class LinhaTabelaAtualizacao
    {
        public Int32 Codigo { get; set; }
        public Int32 CodigoVeiculo { get; set; }
        public String IdentificadorVeiculo { get; set; }
        public Int32 CodigoLinha { get; set; }
        public String IdentificadorLinha { get; set; }
        public String IdentificadorTabela { get; set; }
        public String IdentificadorJornada { get; set; }
        public String DescricaoLinha { get; set; }
        public DateTime DataExecucao { get; set; }
        /// <summary>
        /// Activation and actual end are plain DateTime here, unlike the nullable ones in
        /// LinhaTabelaCarga, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataHoraAtivacao { get; set; }
        public Int32 CodigoTerminalVigente { get; set; }
        public DateTime DataHoraInicio { get; set; }
        public DateTime DataHoraFimRealizado { get; set; }
        public Guid LinhaTabelaGuid { get; set; }
        public double ViagensPrevistaReal { get; set; }
        public Double ViagensRealizada { get; set; }
        public Boolean PainelInfoDentroTerminal { get; set; }
        public Int32 PainelInfoDentroTerminalCodigo { get; set; }
        public DateTime DataHoraInsercao { get; set; }
        public Double Viagens { get; set; }

        /// <summary>
        /// No constructor creates this list, so it is null until assigned.
        /// </summary>
        public List<LinhasTerminaisAtualizacao> LinhasTerminaisAtualizacao { get; set; }
        public Boolean LinhaAtivaQuadroSinotico { get; set; }
        public Boolean DentroTerminal { get; set; }
        public int CodigoProximoTerminal { get; set; }
        /// <summary>
        /// The operation code and integration status are nullable and stay null unless set.
        /// </summary>
        public Int32? CodigoOperacao { get; set; }
        public Int32? StatusIntegracao { get; set; }
    }
}
