/*
 * Holds one batch of pending updates as five lists of update records and two flags, so history
 * points, line-table changes, bus alarms, stop updates and completed-operation vehicle records
 * travel together. The constructor gives every list an empty instance, so a fresh batch can be
 * added to without null checks.
 */
using System.Collections.Generic;
using BusClassesNet.Entidades;
using ServicoLinhasTempoReal.Entidade;
using ServicoLinhasTempoReal.Entidade.Atualizacao;

namespace BusClassesNet.Entidades.Atualizacao
{
    public class AcumulaAtualizacoes
    {
        public AcumulaAtualizacoes()
        {
            ListaHistorico = new List<LinhasHistoricoAtualizacao>();
            listaLinhasTabelas = new List<LinhaTabelaAtualizacao>();
            ListaAlarmesBus = new List<AvisoNovosAlarmesBus>();
            ListaLinhaTerminalPontoOnibusAtualizacao = new List<LinhaTerminalPontoOnibusAtualizacao>();
            ListaVeiculosOpRealizadasAtualizacao = new List<VeiculosOpRealizadasAtualizacao>();
        }

        /// <summary>
        /// The list setters are public, so a caller can still replace any list, including with
        /// null, after construction.
        /// </summary>
        public List<LinhasHistoricoAtualizacao> ListaHistorico { get; set; }
        public List<LinhaTabelaAtualizacao> listaLinhasTabelas { get; set; }
        public List<AvisoNovosAlarmesBus> ListaAlarmesBus { get; set; }
        public List<LinhaTerminalPontoOnibusAtualizacao> ListaLinhaTerminalPontoOnibusAtualizacao { get; set; }
        public List<VeiculosOpRealizadasAtualizacao> ListaVeiculosOpRealizadasAtualizacao { get; set; }

        /// <summary>
        /// Both flags start as false, and nothing in this class sets them.
        /// </summary>
        public bool linhasTabelas_Del_Add { get; set; }
        public bool VeiculosOpRealizadasRecaregar { get; set; }
    }
}
