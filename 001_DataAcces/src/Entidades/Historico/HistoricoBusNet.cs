/*
 * Holds one bus history record: timestamps, position, speed, door and rain flags, odometer and
 * hour-meter values, and terminal, itinerary and line data. Setting DataHora, Latitude or
 * Longitude also writes the matching value into a GLatLng created in the constructor, so
 * PontoGLatLng follows those three setters without a separate sync step. The other members are
 * plain auto-properties or backing-field properties with no validation.
 */
using DataAcces.Entidades.Mapa;
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.Historico
{
    public class HistoricoBusNet 
    {
        /// <summary>
        /// Creates the point before any property setter can run; the DataHora, Latitude and
        /// Longitude setters write into it and would throw a NullReferenceException without it.
        /// ListaEntidadesPontoDentro is not created here and stays null until assigned.
        /// </summary>
        public HistoricoBusNet()
        {
            ListaRFID = new List<string>(); 
            _PontoGLatLng = new GLatLng();
            _Parado_Porta = false;
        }


        private DateTime _DataHora;

        public DateTime DataHora
        {
            get { return _DataHora; }
            set { 
                    _DataHora = value;
                    _PontoGLatLng.DataHora = DataHora;
                }
        }

        private DateTime _DataHora_Gmt;

        /// <summary>
        /// Not mirrored into the point; only DataHora reaches PontoGLatLng.
        /// </summary>
        public DateTime DataHora_Gmt
        {
            get { return _DataHora_Gmt; }
            set { _DataHora_Gmt = value; }
        }

        private int _Latitude;
        public int Latitude
        {
            get { return _Latitude; }
            set {   _Latitude = value;
                    // The integer is a fixed-point value scaled by one million, e.g. -23550000
                    // becomes -23.55 on the point; dividing by 1000000.0 forces double division so
                    // the decimals are kept rather than truncated.
                    _PontoGLatLng.Lat = _Latitude / 1000000.0;
                }
        }

        private int _Longitude;
        public int Longitude
        {
            get { return _Longitude; }
            set {   _Longitude = value;
                    // Same one-million scaling as Latitude, written to the point's Lng.
                    _PontoGLatLng.Lng = _Longitude / 1000000.0;
                }
        }

        public int Velocidade { get; set; }
       
        public string Parado { get; set; }
        public string Chuva { get; set; }
                
        public List<int> ListaEntidadesPontoDentro { get; set; }

        public string AberturaPorta { get; set; }
        public string FechamentoPorta { get; set; }

        public List<string> ListaRFID { get; set; }

        public int Hodometro { get; set; }
        public int Horimetro { get; set; }
        public int HodometroSobra { get; set; }
        
        public int CodigoRegistroTerminal { get; set; }
        public int CodigoPontoOnibus { get; set; }
        public double DistanciaPercentual { get; set; }
        public int IndiceRegistroTerminal { get; set; }
        public string DentroTerminal { get; set; }  
        public string IdentificadorTerminal { get; set; }
        public string IdentificadorTerminalProximo { get; set; }
        public string IdentificadorItinerario { get; set; }
        public DateTime DataHoraPrevisaoChegada { get; set; }
        public bool InconformidadePrevisaoChegada { get; set; }
        public int CodigoGrupoEntidade { get; set; }
        public string DentroEntidadeTerminal { get; set; }
        public int CodigoRotograma { get; set; }
        public bool Apagado { get; set; }
        public bool DentroItinerario  { get; set; }
        public int PosicaoItinerario { get; set; }//POSICAO DA COORDENADA DENTRO DO ITINERARIO, COMEÇA COM 0
        public int PosicaoItinerarioReal { get; set; }
        public int CodigoItinerario { get; set; }        
        public string ImeiDispositivo { get; set; }
        public string IdentificadorLinha { get; set; }
        public int Direcao { get; set; }        
        public TDistanciaItinerario DistanciaIti { get; set; }
        
        /// <summary>
        /// Read-only reference to the point object itself; callers that change its fields change
        /// this record's point too, and later Latitude, Longitude or DataHora assignments overwrite
        /// those fields.
        /// </summary>
        public GLatLng PontoGLatLng
        {
            get { return _PontoGLatLng; }
        }
        private GLatLng _PontoGLatLng;
        public string ColetaReplicado { get; set; }
        public int CodigoRegistroTerminalVigente { get; set; }
        public int TempoPrevistoItinerario { get; set; }

        private bool _Parado_Porta;
        public bool Parado_Porta
        {
            get { return _Parado_Porta; }
            set { _Parado_Porta = value; }              
        }        
        public string IdentificadorVeiculo { get; set; }
        public string Consumo { get; set; }        
        public int DiffDistanciaPontoSeguinte { get; set; }        
        public int? ConsumoAbsoluto { get; set; }        
    }
}
