/*
 * Takes a snapshot of one LinhaTabela (FCV) for the missed-departure check. The constructor copies
 * the identifiers, the finished and departed flags and, from the first terminal, its code,
 * operation, planned departure and the line's tolerance. Vencida decides from these copies alone,
 * so later changes to the FCV are not seen until a new snapshot is built. Only
 * AlarmeSaidaNaoRealizada can be set afterwards, so a caller can mark the alarm as raised.
 */
using System;
using System.Linq;
using DataAcces.Entidades.RegraNegocio;

namespace ServidorBusNet.Compartilhados.Metodos
{
    /// <summary>
    /// Retrato de uma FCV para a Thread_SaidaNaoRealizada: o primeiro terminal, sua saída prevista e a tolerância
    /// da linha para a saída não realizada.
    /// </summary>
    public class SaidaNaoRealizada
    {
        public SaidaNaoRealizada(LinhaTabela fcv)
        {
            CodigoLinhaTabela = fcv.CODIGO;
            CodigoVeiculo = fcv.CodigoVeiculo;
            CodigoDispositivo = fcv.CodigoDispositivo;
            CodigoEmpresa = fcv.CodigoEmpresa;
            AlarmeSaidaNaoRealizada = fcv.AlarmeSaidaNaoRealizada;
            Finalizada = fcv.DATA_HORA_FIM_REALIZADO.HasValue;
            // Looks at every terminal, not only the first. A realized departure from any of them
            // rules the FCV out.
            SaiuDeTerminal = fcv.LinhasTerminais.Any(x => x.HORA_REALIZADA_SAIDA.HasValue);

            LinhaTerminal primeiro = fcv.LinhasTerminais.FirstOrDefault();
            // With no terminals, the codes stay 0 and the time and tolerance stay null, so Vencida
            // is always false.
            if (primeiro != null)
            {
                CodigoTerminal = primeiro.CODIGO;
                CodigoOperacao = primeiro.CODIGO_OPERACAO ?? 0;
                HoraPrevistaSaida = primeiro.HORA_PREVISTA_SAIDA;
                ToleranciaMinutos = primeiro.LINHA == null ? null : primeiro.LINHA.TOLERANCIA_SAIDA_NAO_REALIZADA;
            }
        }

        public int CodigoLinhaTabela { get; private set; }
        public int CodigoVeiculo { get; private set; }
        public int CodigoDispositivo { get; private set; }
        public int CodigoEmpresa { get; private set; }
        public int CodigoTerminal { get; private set; }
        public int CodigoOperacao { get; private set; }
        public DateTime? HoraPrevistaSaida { get; private set; }
        public int? ToleranciaMinutos { get; private set; }
        public bool Finalizada { get; private set; }
        public bool SaiuDeTerminal { get; private set; }
        public bool AlarmeSaidaNaoRealizada { get; set; }

        /// <summary>A FCV não saiu do primeiro terminal e a saída prevista mais a tolerância já passou.</summary>
        public bool Vencida(DateTime agora)
        {
            // Example: planned 08:00, tolerance 10, now 08:10:30 gives 08:10 < 08:10:30, which is
            // true. At exactly 08:10 the result is still false.
            return !AlarmeSaidaNaoRealizada && !Finalizada && !SaiuDeTerminal && ToleranciaMinutos.HasValue
                && HoraPrevistaSaida.HasValue && HoraPrevistaSaida.Value.AddMinutes(ToleranciaMinutos.Value) < agora;
        }
    }
}
