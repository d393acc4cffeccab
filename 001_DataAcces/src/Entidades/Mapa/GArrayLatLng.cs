using DataAcces.Entidades.RegraNegocio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataAcces.Entidades.Mapa
{   
    /// <summary>
    /// A polyline of points together with a bounding box. The box is widened on every Add, so
    /// Bounds always covers Lista when points go through Add or the constructors.
    /// </summary>
    public class GArrayLatLng
    {          
        private GBounds fBounds = null;

        private List<GLatLng> fLista;

        public GBounds Bounds
        {
            get
            {
                return fBounds;
            }
        }

        /// <summary>
        /// Assigning Lista directly replaces the points without touching Bounds.
        /// </summary>
        public List<GLatLng> Lista
        {
            get
            {
                return fLista;
            }
            set
            {
                fLista = value;
            }
        }
    
        public GArrayLatLng()
        {
            fBounds = new GBounds();
            fLista = new List<GLatLng>();
        }

        /// <summary>
        /// Coordinates arrive as integer millionths of a degree, so -23550520 becomes -23.55052.
        /// Any exception is swallowed, leaving the points read so far in place; a null list leaves
        /// both collections empty.
        /// </summary>
        public GArrayLatLng( List<FormaCoordenadas> Pontos )
        {
            try
            {
                fBounds = new GBounds();
                fLista = new List<GLatLng>();

                for ( int i = 0; i < Pontos.Count; i++ )
                {
                    GLatLng p = new GLatLng();
                    p.Lat = Pontos[ i ].LATITUDE / 1000000.0;
                    p.Lng = Pontos[ i ].LONGITUDE / 1000000.0;
                    fLista.Add( p );
                    fBounds.Extend( fLista[ i ] );
                }
            }
            catch ( Exception )
            {
            }
        }

        public GArrayLatLng( List<LinhasEnlaceItinerariosCoordenadas> Pontos )
        {
            try
            {
                fBounds = new GBounds();
                fLista = new List<GLatLng>();

                for ( int i = 0; i < Pontos.Count; i++ )
                {
                    GLatLng p = new GLatLng();
                    p.Lat = Pontos[ i ].LATITUDE / 1000000.0;
                    p.Lng = Pontos[ i ].LONGITUDE / 1000000.0;
                    fLista.Add( p );
                    fBounds.Extend( fLista[ i ] );
                }
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// Returns the index of the appended point, i.e. Count - 1 after the add.
        /// </summary>
        public int Add( GLatLng Value )
        {
            fLista.Add( Value );
            fBounds.Extend( fLista[ fLista.Count - 1 ] );
            return fLista.Count - 1;
        }

        public int Add( double Lat, double Lng, string HTML, DateTime DataHora,DateTime TempoParado)
        {
            GLatLng p = new GLatLng();

            p.Lat = Lat;
            p.Lng = Lng;
            p.DataHora = DataHora;
            fLista.Add( p );
            fBounds.Extend( fLista[ fLista.Count - 1 ] );
            return fLista.Count - 1;
        }

        public bool Contem( GLatLng Point, int Raio)
        {
            bool b = false;
            return b;
        }

        public bool Contem( GLatLng Point, int Raio, ref int posicao)
        {
            bool b = false;
            return b;
        }

        /// <summary>
        /// From candidates at or after posicaoAnterior, drops those whose DISTANCIAPERCENTUAL
        /// differs from the previous position's by more than 40. Of the rest, it returns the
        /// nearest, breaking ties by the lower segment index, or null if none remain. Both
        /// PosicaoPerto and posicaoAnterior must be valid indices into ListaItiEnlace.
        /// </summary>
        public TDistanciaItinerario? ProcessaListaPontosItiEnlace(List<TPontoIti> ListaPontos ,int posicaoAnterior, List<LinhasEnlaceItinerariosCoordenadas> ListaItiEnlace)
        {
            List <TPontoIti> ListafiltroPosicao = ListaPontos.Where(x=>x.DistancaiIti.PosicaoPerto >= posicaoAnterior).ToList();

            var ListaPerto = new List <TPontoIti>();
            foreach (var item in ListafiltroPosicao)
            {
                var PosicaoKM = item;
                var Diferenca = (Math.Abs(ListaItiEnlace[PosicaoKM.DistancaiIti.PosicaoPerto].DISTANCIAPERCENTUAL - ListaItiEnlace[posicaoAnterior].DISTANCIAPERCENTUAL));
                // The difference is truncated before comparing, so 40.9 still passes and 41.0 does
                // not.
                if ((int)Diferenca > 40)
                    continue;
                ListaPerto.Add(PosicaoKM);
            }
            if (ListaPerto.Count > 0)
            {
                var listaOrdenada = ListaPerto.OrderBy(x => x.DistancaiIti.Distancia).ThenBy(x => x.DistancaiIti.PosicaoPerto);

                var listaClose = listaOrdenada.ToList();
                if(listaClose.Count >0)
                {
                    var newListCLose = listaClose.First();
                    return newListCLose.DistancaiIti;
                }
            }
            return new Nullable<TDistanciaItinerario>();
        }

        /// <summary>
        /// Same choice as above without the percentage window: nearest first, then the lower
        /// segment index. Returns null when no candidate is at or after posicaoAnterior.
        /// </summary>
        public Nullable<TDistanciaItinerario> ProcessaListaPontosItiDistancia(List<TPontoIti> ListaPontos, int posicaoAnterior)
        {
            var ListafiltroPosicao = ListaPontos.Where(x=>x.DistancaiIti.PosicaoPerto >= posicaoAnterior).ToList();
            if(ListafiltroPosicao.Count >0)
            {
                var listaOrdenada = ListafiltroPosicao.OrderBy(x=>x.DistancaiIti.Distancia).ThenBy(x=>x.DistancaiIti.PosicaoPerto);

                var listaClose = listaOrdenada.ToList();
                if(listaClose.Count >0)
                {
                    var newListCLose = listaClose.First();
                    return newListCLose.DistancaiIti;
                }
            }

            return new Nullable<TDistanciaItinerario>();
        }

        /// <summary>
        /// Prefers the earliest segment at or after posicaoAnterior and only then the shortest
        /// distance.
        /// </summary>
        public Nullable<TDistanciaItinerario> ProcessaListaPontosItiPosicaoPerto(List<TPontoIti> ListaPontos,int posicaoAnterior)
        {
            var ListafiltroPosicao = ListaPontos.Where(x=>x.DistancaiIti.PosicaoPerto >= posicaoAnterior).ToList();
            if(ListafiltroPosicao.Count >0)
            {
                var listaOrdenada = ListafiltroPosicao.OrderBy(x=>x.DistancaiIti.PosicaoPerto).ThenBy(x=>x.DistancaiIti.Distancia);

                var listaClose = listaOrdenada.ToList();
                if(listaClose.Count >0)
                {
                    var newListCLose = listaClose.First();
                    return newListCLose.DistancaiIti;
                }
            }

            return new Nullable<TDistanciaItinerario>();
        }

        /// <summary>
        /// Tests Point against each segment between consecutive points, so fewer than two points
        /// yield an empty list. DD tracks the nearest segment seen so far and is seeded by the
        /// first segment.
        /// </summary>
        public List<TPontoIti> GetPontosProximos(GLatLng Point,int Raio)
        {
            var ListaPontos = new List <TPontoIti>();
            int next = 0;
            TDistanciaItinerario D;
            TDistanciaItinerario DD = new TDistanciaItinerario();
            for (int i=0;i<=fLista.Count-2;i++)
            {
                next++;
                if (next == fLista.Count)
                    next = 0;

                D = Utils.DistanciaRetaTrechoPosicao(fLista[i], fLista[next], i, next, Point);
                // On the first segment D equals DD, so a hit there is not "smaller" and is
                // recorded through the else branch.
                if (i == 0)
                    DD = D;

                // Verifica se a distacia encontrada é menor que o Raio
                if (D.Distancia <= Raio)
                {
                    // Verifica se a distancia encontrada é menor que a anterior distancia
                    if (D.Distancia < DD.Distancia)
                    {
                        // Armazena a distancia encontrada
                        DD = D;
                        // Verifica se esta é a última iteração e se a menor distancia continua portanto
                        // dentro do raio, caso seja as informações serão guardadas.
                        if ((i == fLista.Count - 2))
                        {
                            // Como estamos parados armazena o PONTO PROXIMO DA TRAJETORIA
                            // COM OS SEGUINTES DADOS :
                            // -> PONTO MAIS PROXIMO DA TRAJETORIA

                            var p = new TPontoIti();
                            p.DistancaiIti = D;
                            ListaPontos.Add(p);
                            ListaPontos = ListaPontos.Distinct().ToList();
                        }
                    }
                    else
                    {
                        // Como estamos parados armazena o PONTO PROXIMO DA TRAJETORIA
                        // COM OS SEGUINTES DADOS :
                        // -> PONTO MAIS PROXIMO DA TRAJETORIA

                        var p = new TPontoIti();
                        p.DistancaiIti = DD;
                        ListaPontos.Add(p);
                        ListaPontos = ListaPontos.Distinct().ToList();
                    }
                }
                else
                // Verifica se o equipamento esta parado e verifica com um raio maior
                {
                    // Once the point is outside the current segment's radius, the earlier best is
                    // still recorded if it was within Raio. A best distance of exactly 0 is
                    // skipped here.
                    if ((DD.Distancia > 0) && (DD.Distancia <= Raio))
                    {
                        // Como estamos parados armazena o PONTO PROXIMO DA TRAJETORIA
                        // COM OS SEGUINTES DADOS :
                        // -> PONTO MAIS PROXIMO DA TRAJETORIA
                        var p = new TPontoIti();
                        p.DistancaiIti = DD;
                        ListaPontos.Add(p);
                        ListaPontos = ListaPontos.Distinct().ToList();
                    }
                }
            }

            return ListaPontos;
        }

        /// <summary>
        /// Same scan as GetPontosProximos. It returns true when any segment lies within Raio.
        /// posicao stays -1 and pDistanciaIti is left unchanged when nothing was found.
        /// </summary>
        public bool ContemItinerario( GLatLng Point, int Raio, ref int posicao, int posicaoAnterior , ref TDistanciaItinerario pDistanciaIti)
        {
            var b = false;
            int next = 0;
            TDistanciaItinerario D;
            var ListaPontos = new List <TPontoIti>();
            posicao = -1;
            TDistanciaItinerario DD = new TDistanciaItinerario();
            for (int i=0;i<=fLista.Count-2;i++)
            {
                next++;
                if (next == fLista.Count)
                    next = 0;

                D = Utils.DistanciaRetaTrechoPosicao(fLista[i], fLista[next], i, next, Point);
                if (i == 0)
                    DD = D;

                // Verifica se a distacia encontrada é menor que o Raio
                if (D.Distancia <= Raio)
                {
                    // Verifica se a distancia encontrada é menor que a anterior distancia
                    if (D.Distancia < DD.Distancia)
                    {
                        // Armazena a distancia encontrada
                        DD = D;
                        // Verifica se esta é a última iteração e se a menor distancia continua portanto
                        // dentro do raio, caso seja as informações serão guardadas.
                        if ((i == fLista.Count - 2))
                        {
                            b =true;
                            // Como estamos parados armazena o PONTO PROXIMO DA TRAJETORIA
                            // COM OS SEGUINTES DADOS :
                            // -> PONTO MAIS PROXIMO DA TRAJETORIA

                            var p = new TPontoIti();
                            p.DistancaiIti = D;
                            ListaPontos.Add(p);

                            ListaPontos = ListaPontos.Distinct().ToList();
                        }
                    }
                    else
                    {
                        b = true;
                        // Como estamos parados armazena o PONTO PROXIMO DA TRAJETORIA
                        // COM OS SEGUINTES DADOS :
                        // -> PONTO MAIS PROXIMO DA TRAJETORIA
                        //Dentro =>
                        // VERDADEIRO

                        var p = new TPontoIti();
                        p.DistancaiIti = DD;
                        ListaPontos.Add(p);
                        ListaPontos = ListaPontos.Distinct().ToList();
                    }
                }
                else
                // Verifica se o equipamento esta parado e verifica com um raio maior
                {
                    if ((DD.Distancia > 0) && (DD.Distancia <= Raio))
                    {
                        b =true;
                        // Como estamos parados armazena o PONTO PROXIMO DA TRAJETORIA
                        // COM OS SEGUINTES DADOS :
                        // -> PONTO MAIS PROXIMO DA TRAJETORIA
                        //Dentro =>
                        // VERDADEIRO
                        var p = new TPontoIti();
                        p.DistancaiIti = DD;
                        ListaPontos.Add(p);
                        ListaPontos = ListaPontos.Distinct().ToList();

                    }
                }
            }
            // Candidates at or after posicaoAnterior are preferred. If none qualify, all
            // candidates are kept rather than returning nothing.
            var filtroListaPosicao =  ListaPontos.Where(x=>x.DistancaiIti.PosicaoPerto >=posicaoAnterior).ToList();
            if(filtroListaPosicao.Count > 0)
                ListaPontos = filtroListaPosicao;

            var listaOrdenada = ListaPontos.OrderBy(x=>x.DistancaiIti.Distancia).ThenBy(x => x.DistancaiIti.PosicaoPerto);

            var listaClose = listaOrdenada.ToList();
            if(listaClose.Count >0)
            {
                var PontoMaisProximo = listaClose.First();
                posicao = PontoMaisProximo.DistancaiIti.PosicaoPerto;
                pDistanciaIti = PontoMaisProximo.DistancaiIti;
            }

            return b;
        }
    }
}
