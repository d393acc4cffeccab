/*
 * Message naming a vehicle and a linha tabela, with an optional finish timestamp that is null when
 * absent.
 */
using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhtaTabelaRemoverEventoMQ
    {
        public int CODIGO_VEICULO { get; set; }
        public int CODIGO_LINHAS_TABELAS { get; set; }
        public Nullable<DateTime> DATA_HORA_FINALIZADA { get; set; }
    }
}
