/*
 * Groups the history records of one vehicle with its code, reprocessing flags, IMEI and the last
 * known periodic dates in local and GMT form.
 */
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.Historico
{
    public class VeiculoBusNet
    {
        public VeiculoBusNet()
        {
            // The history list starts empty rather than null, so records can be added right away.
            ListaHistoricosBus = new List<HistoricoBusNet>();
        }
       public int Codigo { get; set; }
       public bool Reprocesso { get; set; }
       public bool ReprocessoAcumulado { get; set; }
       public int IndiceTabela { get; set; }
       public int CodgoFcv { get; set; }
       public EHistoricoPeriodicoNet HistoricoPeriodico { get; set; }

       public List<HistoricoBusNet> ListaHistoricosBus { get; set; }
        
       public DateTime DataUltimoPeriodicoConhecido { get; set; }
       public DateTime DataUltimoPeriodicoConhecidoGMT { get; set; }
       public string Imei { get; set; }
    }
}
