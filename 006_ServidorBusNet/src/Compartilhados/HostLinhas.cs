/*
 * Answers the WCF host's queries over in-memory FCV state. Each method takes
 * SecaoCriticaLinhaTabela, runs the caller's transform on every item and materializes the result
 * before releasing the lock, so the service gets a snapshot. A slow transform holds the lock and
 * stalls every thread that updates FCVs.
 */
using System.Linq;
using ServicoLinhasTempoReal.Host;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Dados do servidor para o serviço WCF ServicoLinhasTempoReal: as FCVs em memória e as operações
    /// de veículos em aberto (de deslocamento e de cada FCV).
    /// </summary>
    public class HostLinhas : IHostLinhas
    {
        public object[] CarregarLinhas(TransformLinha transform)
        {
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                return Comp_LinhasTabelas.ListaLinhasTabelas.Select(x => transform(x)).ToArray();
        }

        public object CarregarLinha(int codigo, TransformLinha transform)
        {
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
            {
                var linhaTabela = Comp_LinhasTabelas.ListaLinhasTabelas.FirstOrDefault(x => x.CODIGO == codigo);
                // A code with no loaded FCV gives null. If two FCVs share a code, the first one
                // wins.
                return linhaTabela == null ? null : transform(linhaTabela);
            }
        }

        public object[] CarregarVeiOpRealizadasDesloc(TransformVeiOpeRealizada transform)
        {
            // The displacement operations live in Comp_ConfiguracoesPadroes, but this method still
            // takes the FCV lock.
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                return Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada.Select(x => transform(x)).ToArray();
        }

        public object[] CarregarVeiOpRealizadasLinha(TransformVeiOpeRealizada transform)
        {
            // Gathers the open operations of every FCV's controller into one flat array, ordered
            // by FCV.
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                return Comp_LinhasTabelas.ListaLinhasTabelas.SelectMany(x => x.ControladorLinha.ListaVeiculosOperacaoRealizada)
                    .Select(x => transform(x)).ToArray();
        }
    }
}
