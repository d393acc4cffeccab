/*
 * Holds one line-table entry as loaded, with its vehicle, line, table and journey identifiers,
 * times and trip counts, and the related history point, terminal stops, motorista, cobrador and
 * vehicle lists. The constructor creates only the terminal list; the other three lists and the
 * history record start as null.
 */
using System;
using System.Collections.Generic;

namespace BusClassesNet.Entidades.Carga
{
    public class LinhaTabelaCarga
    {
        public LinhaTabelaCarga()
        {
            LinhasTerminais = new List<LinhasTerminais>();
        }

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
        /// Activation and actual end are nullable, so an entry with no activation or end yet holds
        /// null; the planned end is non-nullable and always has a value.
        /// </summary>
        public DateTime? DataHoraAtivacao { get; set; }
        public Int32 CodigoTerminalVigente { get; set; }
        public DateTime DataHoraInicio { get; set; }
        public DateTime? DataHoraFimRealizado { get; set; }
		public DateTime DataHoraFimPrevisto { get; set; }
        public DateTime DataHoraInsercao { get; set; }
        public Guid LinhaTabelaGuid { get; set; }
        public double ViagensPrevistaReal { get; set; }
        public Double ViagensRealizada { get; set; }
        public Double Viagens { get; set; }
        public Boolean PainelInfoDentroTerminal { get; set; }
        public Int32 PainelInfoDentroTerminalCodigo { get; set; }

        /// <summary>
        /// A single record of the same type that the update batch gathers in ListaHistorico.
        /// </summary>
        public LinhasHistoricoAtualizacao LinhasHistorico { get; set; }
        public List<LinhasTerminais> LinhasTerminais { get; set; }
        /// <summary>
        /// These three lists are not created in the constructor, so code reading them must handle
        /// null.
        /// </summary>
        public List<LinhasMotorista> ListaMotoristas { get; set; }
        public List<LinhasCobradores> ListaCobradores { get; set; }
        public List<VeiculosLinhasTabelas> ListaVeiculos { get; set; }
        public Boolean LinhaAtivaQuadroSinotico { get; set; }
        public Boolean DentroTerminal { get; set; }
        public Int32 CodigoProximoTerminal { get; set; }
        public Int32? CodigoOperacao { get; set; }
        public Int32? StatusIntegracao { get; set; }
    }
}
