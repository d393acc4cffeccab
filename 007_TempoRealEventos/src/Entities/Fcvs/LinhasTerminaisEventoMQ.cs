/*
 * Message shape for a terminal of a linha tabela, using upper-case column-style names. The
 * timestamps and CODIGO_LINHA are nullable, while the remaining integer codes read as zero when
 * missing.
 */
using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhasTerminaisEventoMQ
    {
        public int CODIGO { get; set; }
        public int CODIGO_LINHAS_TABELAS { get; set; }
        public int CODIGO_GRUPO { get; set; }
        public string IDENTIFICADOR_TERMINAL { get; set; }
        public Nullable<DateTime> HORA_PREVISTA_CHEGADA { get; set; }
        public int CODIGO_VEICULO { get; set; }
        public Nullable<DateTime> DATA_EXECUCAO { get; set; }
        public Nullable<int> CODIGO_LINHA { get; set; }
        public int GRUPO_ENTIDADE_FIM { get; set; }
        public Nullable<DateTime> DATAHORA_PRIMEIRAENTIDADE { get; set; }

    }
}
