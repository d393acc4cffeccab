/*
 * Groups, per vehicle code, its periodic history value, its list of history records, and two
 * last-known periodic dates, local and GMT; the list starts empty.
 */
using System;
using System.Collections.Generic;

namespace ServidorBusNet.ServicoDbDispositivo.Entidades
{
    public class VeiculoBusNet_dbDisp
    {
        public VeiculoBusNet_dbDisp() 
        {
            ListaHistoricosBus = new List<HistoricoBusNet_dbDisp>();
        }
        public Int32 Codigo { get; set; }

        public EHistoricoPeriodicoNet_dbDisp HistoricoPeriodico { get; set; }

        public List<HistoricoBusNet_dbDisp> ListaHistoricosBus { get; set; }

        public DateTime DataUltimoPeriodicoConhecido { get; set; }

        public DateTime DataUltimoPeriodicoConhecidoGMT { get; set; }
    }
}
