/*
 * Records two nullable times, HORA_REALIZADA_PASSAGEM and HORA_REALIZADA_PARADA, against a
 * terminal key and a link point key. Terminal is held as a plain object reference.
 */
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Mapa;
using System;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhaTerminalPontoOnibus
    {
        public int CODIGO { get; set; }
        public int CODIGO_LINHA_TERMINAL { get; set; }
        public int CODIGO_LINHA_ENL_PONTO_ONIBUS { get; set; }
        public DateTime? HORA_REALIZADA_PASSAGEM { get; set; }
        public DateTime? HORA_REALIZADA_PARADA { get; set; }
        public LinhaTerminal Terminal { get; set; }
    }  
}
