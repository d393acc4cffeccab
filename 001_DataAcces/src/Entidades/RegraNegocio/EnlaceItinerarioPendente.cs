/*
 * Holds integer keys linking a LinhaTabela, an initial and a final LinhaTerminal, a link and a
 * vehicle, plus a PROCESSADO text flag and a nullable processing time. The NotMapped members hold
 * working objects outside Entity Framework mapping, and callers fill them in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class EnlaceItinerarioPendente
    {
        /// <summary>
        /// Only the coordinate list is created here; the other NotMapped references stay null until
        /// a caller assigns them.
        /// </summary>
        public EnlaceItinerarioPendente()
        {         
            ListaEnlaceItinerariosCoordenadas = new List<LinhasEnlaceItinerariosCoordenadas>();
        }

        public int CODIGO { get; set; }
        public int CODIGO_LINHA_TABELA { get; set; }
        public int CODIGO_LINHA_TERMINAL_INICIAL { get; set; }
        public int CODIGO_LINHA_TERMINAL_FINAL { get; set; }
        public int CODIGO_ENLACE { get; set; }
        public string PROCESSADO { get; set; }
        public int CODIGO_VEICULO { get; set; }        
        public DateTime? DATA_HORA_PROCESSADO { get; set; }

        [NotMapped]
        public LinhaTerminal LinhaTerminalIni { get; set; }
        [NotMapped]
        public LinhaTerminal LinhaTerminalFim { get; set; }
        [NotMapped]        
        public List<RastreamentoHistorico> ListaRastreamentoHistorico { get; set; }
        [NotMapped]        
        public LinhasEnlaceItinerarios Enlace { get; set; }
        [NotMapped]        
        public List<LinhasEnlaceItinerariosCoordenadas> ListaEnlaceItinerariosCoordenadas { get; set; }

    }
}
