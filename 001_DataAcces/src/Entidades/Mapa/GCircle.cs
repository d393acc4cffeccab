/*
 * Models a circle by its centre and an integer radius. It keeps a square box around the circle for
 * bounding tests and uses a distance test for exact membership. The box is rebuilt whenever the
 * centre or the radius is assigned, so both setters go through setCentro.
 */
using System;

namespace DataAcces.Entidades.Mapa
{
    public class GCircle
    {
        private GBounds fBounds = null;

        private GLatLng fCentro;

        private int fId = 0;

        private int fRaio = 0;

        private string fApelido = string.Empty;

        private string fDescricao = string.Empty;

        public int Id
        {
            get
            {
                return fId;
            }

            set
            {
                fId = value;
            }
        }

        public GLatLng Centro
        {
            get
            {
                return fCentro;
            }
            set
            {
                setCentro(value);
            }
        }

        public int Raio
        {
            get
            {
                return fRaio;
            }
            set
            {
                fRaio = value;
                setCentro(fCentro);
            }
        }

        public GBounds Bounds
        {
            get
            {
                return fBounds;
            }
        }

        public string Apelido
        {
            get
            {
                return fApelido;
            }
            set
            {
                fApelido = value;
            }
        }

        public string Descricao
        {
            get
            {
                return fDescricao;
            }
            set
            {
                fDescricao = value;
            }
        }

        /// <summary>
        /// Offsets the centre by fRaio/110952 in both latitude and longitude, then extends a fresh
        /// box with the centre and the two offset points. The d suffix keeps the division in
        /// floating point. Example: radius 15 gives an offset of about 0.000135.
        /// </summary>
        protected void setCentro( GLatLng Ponto )
        {
            GLatLng n = new GLatLng();
            GLatLng s = new GLatLng();
            fCentro = Ponto;
            n.Lat = fCentro.Lat + fRaio / 110952d;
            n.Lng = fCentro.Lng + fRaio / 110952d;
            s.Lat = fCentro.Lat - fRaio / 110952d;
            s.Lng = fCentro.Lng - fRaio / 110952d;
            fBounds = new GBounds();
            fBounds.Extend( fCentro );
            fBounds.Extend( n );
            fBounds.Extend( s );
        }

        /// <summary>
        /// Starts with radius 15 and an empty box; no centre is set until Centro is assigned.
        /// </summary>
        public GCircle()
        {
            fRaio = 15;
            fBounds = new GBounds();
        }

        public GCircle( GLatLng Ponto, int Raio )
        {
            GLatLng n = new GLatLng();
            GLatLng s = new GLatLng();
            fCentro = Ponto;
            fRaio = Raio;
            n.Lat = fCentro.Lat + fRaio / 110952d;
            n.Lng = fCentro.Lng + fRaio / 110952d;
            s.Lat = fCentro.Lat - fRaio / 110952d;
            s.Lng = fCentro.Lng - fRaio / 110952d;
            fBounds = new GBounds();
            fBounds.Extend( fCentro );
            fBounds.Extend( n );
            fBounds.Extend( s );
        }

        /// <summary>
        /// Membership uses Utils.DistanciaLatLng from the centre, not the box, and is inclusive at
        /// the radius.
        /// </summary>
        public bool Contem( GLatLng Point )
        {
            double dbl = Utils.DistanciaLatLng( fCentro, Point );
            return dbl <= fRaio;
        }

        /// <summary>
        /// Same test with the caller's radius; the stored radius and box are left untouched.
        /// </summary>
        public bool Contem( GLatLng Point, int Raio )
        {
            double dbl = Utils.DistanciaLatLng( fCentro, Point );
            return dbl <= Raio;
        }
    }
}
