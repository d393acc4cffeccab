/*
 * Builds the real-time vehicle feed as a table. GetTempoReal copies the shared position dictionary
 * under its lock, then fills a Moovit object: ten column names, plus one row per record with
 * values in that same order. Dates become day-first strings and integer coordinates become decimal
 * degrees. An empty dictionary yields the column names with no rows.
 */
using System;
using ServidorBusNet.Compartilhados;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;


namespace ServidorBusNet.Threads.Moovit
{
    /// <summary>
    /// Table-shaped payload in which every DATA row lists its values in the same order as the names
    /// in COLUMNS.
    /// </summary>
    public class Moovit
    {
        public Moovit()
        {
            COLUMNS = new List<string>();
            DATA = new List<List<object>>();
        }

        public List<string> COLUMNS { get; set; }
        public List<List<object>> DATA { get; set; }
    }

    public class VeiculoHistoricoMoovit
    {
        public DateTime DataHora { get; set; }
        public string Ordem { get; set; }
        public string Linha { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public int Velocidade { get; set; }
        public DateTime SaidaPrevista { get; set; }
        public string Descricao_Linha { get; set; }
        public string Enlace { get; set; }
        public int DiferencaChegadaRealizada { get; set; }
    }

    public class ServiceRestTempoReal : IServiceRestTempoReal
    {
        public Moovit GetTempoReal()
        {
            List<VeiculoHistoricoMoovit> ListaHistoricoBusNet = new List<VeiculoHistoricoMoovit>();

            // Copying the values inside the lock gives the loop below a snapshot, so the
            // dictionary is never enumerated while code holding the same lock changes it.
            lock (Comp_ListaHistoricoMoovit.SecaoCriticaDicHisotrico)
            {
                ListaHistoricoBusNet = Comp_ListaHistoricoMoovit.DicHistoricoMoovit.Values.ToList();
            }

            Moovit oMoovit = new Moovit();

            // This order must match the order of the Add calls in the loop, or values land under
            // the wrong column names.
            oMoovit.COLUMNS.Add("DATAHORA");
            oMoovit.COLUMNS.Add("ORDEM");
            oMoovit.COLUMNS.Add("LINHA");
            oMoovit.COLUMNS.Add("LATITUDE");
            oMoovit.COLUMNS.Add("LONGITUDE");
            oMoovit.COLUMNS.Add("VELOCIDADE");
            oMoovit.COLUMNS.Add("SAIDA_PREVISTA");
            oMoovit.COLUMNS.Add("DESCRICAO_LINHA");
            oMoovit.COLUMNS.Add("ENLACE");
            oMoovit.COLUMNS.Add("DIFERENCA_CHEGADA_REALIZADA");

            foreach (var item in ListaHistoricoBusNet)
            {
                List<object> linha = new List<object>();

                string DataHora = item.DataHora.ToString("dd-MM-yyyy HH:mm:ss");
                string SaidaPrevista = item.SaidaPrevista.ToString("dd-MM-yyyy HH:mm");

                linha.Add(DataHora);
                linha.Add(item.Ordem);
                linha.Add(item.Linha);
                // Coordinates are integers scaled by one million, and dividing by a double avoids
                // integer truncation: -22906847 becomes -22.906847.
                linha.Add(item.Latitude / 1000000.0);
                linha.Add(item.Longitude / 1000000.0);
                linha.Add(item.Velocidade);
                linha.Add(SaidaPrevista);
                linha.Add(item.Descricao_Linha);
                linha.Add(item.Enlace);
                linha.Add(item.DiferencaChegadaRealizada);

                oMoovit.DATA.Add(linha);

            }

            return oMoovit;
        }
    }
}
