/*
 * Keeps the latest position of each vehicle for the BrabeLix REST service, in
 * Comp_ListaHistoricoBrabeLix.DicHistoricoBrabeLix, locked on the dictionary itself. Each
 * vehicle's entry also holds the previous coordinates. When the device sends no direction (-1),
 * the heading is computed from the previous coordinates to the new ones. A stopped vehicle keeps
 * its last direction.
 */
using System;
using DataAcces.Entidades.Mapa;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Threads.BrabeLix.Entidades;

namespace ServidorBusNet.Threads
{
    /// <summary>
    /// Guarda a última posição de cada veículo para o serviço REST da BrabeLix (BrabeLixTempoReal). Sem direção do
    /// dispositivo (-1), a direção é o rumo desde a posição anterior do veículo, conhecida quando ele se move.
    /// </summary>
    public class Thread_AcumulaHistoricoBrabeLix
    {
        static object s_LockInstancia = new object();
        private static Thread_AcumulaHistoricoBrabeLix s_Thread_AcumulaHistoricoBrabeLix;

        public static Thread_AcumulaHistoricoBrabeLix Instance
        {
            get
            {
                lock (s_LockInstancia)
                {
                    if (s_Thread_AcumulaHistoricoBrabeLix == null) s_Thread_AcumulaHistoricoBrabeLix = new Thread_AcumulaHistoricoBrabeLix();
                    return s_Thread_AcumulaHistoricoBrabeLix;
                }
            }
        }

        public void RecebeHistoricoBrabeLix(int codigoVeiculo, string prefixo, int latitude, int longitude, DateTime dataHora, int direcao,
            string linha, int velocidade, string imei, ESentido sentido)
        {
            var historico = new VeiculoHistoricoBrabeLix
            {
                CodigoVeiculo = codigoVeiculo, Prefixo = prefixo, Latitude = latitude, Longitude = longitude, DataHora = dataHora,
                Direcao = direcao, Linha = linha, Velocidade = velocidade, Imei = imei, Sentido = sentido
            };

            lock (Comp_ListaHistoricoBrabeLix.DicHistoricoBrabeLix)
            {
                VeiculoHistoricoBrabeLixPersist veiculo;
                // On first sight the previous coordinates equal the current ones, so no heading
                // can be computed from this record.
                if (!Comp_ListaHistoricoBrabeLix.DicHistoricoBrabeLix.TryGetValue(codigoVeiculo, out veiculo))
                    veiculo = new VeiculoHistoricoBrabeLixPersist { LatitudeAnterior = latitude, LongitudeAnterior = longitude, HistoricoBrabeLix = historico };

                // A direction of 0 or more from the device is kept unchanged.
                if (direcao >= 0)
                    veiculo.DirecaoCalculada = true;
                else if (latitude != veiculo.LatitudeAnterior || longitude != veiculo.LongitudeAnterior)
                {
                    // Coordinates are integers in millionths of a degree, so -23550520 becomes
                    // -23.55052. A bearing of 359.6 rounds to 360, and % 360 turns it into 0.
                    historico.Direcao = (int)Math.Round(Comp_SentidoCardeal.Bearing(
                        new GLatLng { Lat = veiculo.LatitudeAnterior / 1000000.0, Lng = veiculo.LongitudeAnterior / 1000000.0 },
                        new GLatLng { Lat = latitude / 1000000.0, Lng = longitude / 1000000.0 })) % 360;
                    veiculo.DirecaoCalculada = true;
                }
                else
                    historico.Direcao = veiculo.HistoricoBrabeLix.Direcao; // parado: mantém a última direção

                // Updated on every record, so the next heading is measured from this position.
                veiculo.LatitudeAnterior = latitude;
                veiculo.LongitudeAnterior = longitude;
                veiculo.HistoricoBrabeLix = historico;
                Comp_ListaHistoricoBrabeLix.DicHistoricoBrabeLix[codigoVeiculo] = veiculo;
            }
        }
    }
}
