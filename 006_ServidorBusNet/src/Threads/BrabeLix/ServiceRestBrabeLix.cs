/*
 * Serves a REST endpoint that returns a real-time snapshot of vehicle positions as JSON. It copies
 * the values of the shared history dictionary and keeps only entries whose direction has been
 * calculated. It flattens each kept entry into a row of nine values whose order matches the column
 * names in Campos. The result is serialized with Newtonsoft.Json, logged and returned as a UTF-8
 * stream.
 */
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Threads.BrabeLix.Entidades;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;


namespace ServidorBusNet.Threads.BrabeLix
{
    /// <summary>
    /// Table-shaped payload: Campos names the columns and each list in Dados is one row in that
    /// order.
    /// </summary>
    public class BrabeLix
    {
        public BrabeLix()
        {
            Campos = new List<string>();
            Dados = new List<List<object>>();
        }

        public List<string> Campos { get; set; }
        public List<List<object>> Dados { get; set; }
    }

    public class ServiceRestBrabeLix: IServiceRestBrabeLix
    {
        public Stream BrabeLixTempoReal()
        {
            // Iterates over a list copy rather than the dictionary itself.
            List<VeiculoHistoricoBrabeLixPersist> ListaHistoricoBusNet = Comp_ListaHistoricoBrabeLix.DicHistoricoBrabeLix.Values.ToList();

            Comp_ListaHistoricoBrabeLix.Log_GetBrabeLixTempoReal.Log("ListaHistoricoBusNet.Count = " + ListaHistoricoBusNet.Count.ToString());


            BrabeLix oBrabeLix = new BrabeLix();
            oBrabeLix.Campos.Add("Prefixo");
            oBrabeLix.Campos.Add("DataHora");
            oBrabeLix.Campos.Add("GPS_Latitude");
            oBrabeLix.Campos.Add("GPS_Longitude");
            oBrabeLix.Campos.Add("GPS_Direcao");
            oBrabeLix.Campos.Add("Linha");
            oBrabeLix.Campos.Add("GTFS_Sentido");
            oBrabeLix.Campos.Add("Velocidade");
            oBrabeLix.Campos.Add("IMEI");


            foreach (var item in ListaHistoricoBusNet)
            {
                // Entries without a calculated direction are left out of the response.
                if (item.DirecaoCalculada)
                {
                    List<object> campos = new List<object>();
                    string DataHora = item.HistoricoBrabeLix.DataHora.ToString("dd/MM/yyyy HH:mm:ss");

                    campos.Add(item.HistoricoBrabeLix.Prefixo);
                    campos.Add(DataHora);
                    // Dividing by 1000000.0 forces floating-point division, e.g. -23550520 becomes
                    // -23.55052.
                    campos.Add(item.HistoricoBrabeLix.Latitude / 1000000.0);
                    campos.Add(item.HistoricoBrabeLix.Longitude / 1000000.0);
                    campos.Add(item.HistoricoBrabeLix.Direcao);
                    campos.Add(item.HistoricoBrabeLix.Linha);
                    campos.Add(item.HistoricoBrabeLix.Sentido);
                    campos.Add(item.HistoricoBrabeLix.Velocidade);
                    campos.Add(item.HistoricoBrabeLix.Imei);

                    oBrabeLix.Dados.Add(campos);
                    
                }
            }

            // Set on the current response because the method returns a raw Stream.
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json; charset=utf-8";

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(oBrabeLix);

            Comp_ListaHistoricoBrabeLix.Log_GetBrabeLixTempoReal.Log(json);

            return new MemoryStream(Encoding.UTF8.GetBytes(json));
        }

    }
}
