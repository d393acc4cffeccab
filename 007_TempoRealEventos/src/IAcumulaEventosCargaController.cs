/*
 * Declares operations that take entities from the DataAcces alarm, history and business-rule
 * namespaces, such as LinhaTabela, HistoricoBusNet, VeiculosOperacaoRealizada and
 * TAvisoNovosAlarmes, along with plain integer codes and lists. Every member returns void, so
 * whatever an implementation gathers lives only in its own state.
 */
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using System.Collections.Generic;

namespace TempoRealEventos
{
    public interface IAcumulaEventosCargaController
    {
        void AddFcvCarregamento(FcvsPksCarregamento fcv);
        void AddFcvTrocaEnlace(LinhaTabela lt);
        void AddLinhaTerminalPontoOnibus(LinhaTerminal linhaTerminal, LinhaTerminalPontoOnibus ltPontoOnibus);
        /// <summary>
        /// Takes the linha tabela code as a separate argument from the HistoricoBusNet entry.
        /// </summary>
        void AddFcvHistoricoAtualizacao(int codigoLT, HistoricoBusNet lt);
        void AddVeiculosOpRealizadasCarga(List<VeiculosOperacaoRealizada> vors);
        void AddVeiculosOpRealizadasAtu(VeiculosOperacaoRealizada vor);
        void AddFcvAtuPisouForaTerm(LinhaTabela lt);
        void AddFcvAtuPisouDentroTerm(LinhaTabela lt);
        void AddFcvAtuSaiuTerm(LinhaTabela lt);
        void AddInconformidades(TAvisoNovosAlarmes alarm);
        void AddItemFcvCarga(LinhaTabela lt);
        void AddFcvRecargaCarga(LinhaTabela lt);
        void CopyEstruturaExterna();
        void RemFcv(LinhaTabela fcv);
        void PrepararEnvioAtualizacoes();
        void ConferirFcvsMemoriaQtd(List<int> fcvs);
    }
}
