/*
 * Wraps one map shape chosen by a type code: 1 builds a polygon, 2 a polyline and 3 a circle.
 * Contem sends a point test to whichever shape that code selects. Coordinates arrive as integers
 * in millionths of a degree and are divided by 1,000,000, so -23550000 becomes -23.55. Any other
 * code, including a null Tipo, leaves every shape null and makes Contem return false.
 */
using DataAcces.Entidades.RegraNegocio;
using System.Collections.Generic;

namespace DataAcces.Entidades.Mapa
{
    public class GForma
    {
        private int fCodigo = 0;

        private int? fTipo = 0;

        private GPolygon fPoligono = null;

        private GCircle fCirculo = null;

        private GArrayLatLng fPolilinha = null;

        private bool fPontoControle = false;

        public GForma(Forma Forma)
        {

            GLatLng centro = new GLatLng();

            fCodigo = Forma.CODIGO;
            fTipo = Forma.TIPO;

            // Only the matching shape field is filled; the other two stay null.
            if (fTipo == 1)
            {
                fPoligono = new GPolygon(Forma.FormasCoordenadas, "");
            }
            else if (fTipo == 2)
            {
                fPolilinha = new GArrayLatLng(Forma.FormasCoordenadas);
            }
            else if (fTipo == 3)
            {
                centro.Lat = (double)(Forma.CENTRO_LATITUDE / 1000000.0);
                centro.Lng = (double)(Forma.CENTRO_LONGITUDE / 1000000.0);
                // A missing RAIO becomes 0, so the circle then holds only points at distance 0 or
                // less from its centre.
                fCirculo = new GCircle(centro, Forma.RAIO.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Always builds a circle whatever pTipo is, and Contem reaches that circle only when pTipo
        /// is 3.
        /// </summary>
        public GForma(int pTipo, int pLat, int pLng, int pRaio, bool pPontoControle)
        {
            GLatLng centro = new GLatLng();
            fTipo = pTipo;
            fPontoControle = pPontoControle;
            centro.Lat = pLat / 1000000d;
            centro.Lng = pLng / 1000000d;
            fCirculo = new GCircle(centro, pRaio);
        }

        public GForma(int pTipo, int pLat, int pLng, int pRaio)
            : this(pTipo, pLat, pLng, pRaio, false)
        {

        }

        public bool Contem(GLatLng Point)
        {
            bool temp = false;

            if (fTipo == 1)
            {
                temp = fPoligono.Contem(Point);
            }
            else if (fTipo == 2)
            {
                // Polylines are tested with a fixed radius of 15.
                temp = fPolilinha.Contem(Point, 15);
            }
            else if (fTipo == 3)
            {
                temp = fCirculo.Contem(Point);
            }

            return temp;
        }

        /// <summary>
        /// RaioCirculo overrides the stored radius for circles only; polygons and polylines ignore
        /// it.
        /// </summary>
        public bool Contem(GLatLng Point, int RaioCirculo)
        {
            bool temp = false;

            if (fTipo == 1)
            {
                temp = fPoligono.Contem(Point);
            }
            else if (fTipo == 2)
            {
                temp = fPolilinha.Contem(Point, 15);
            }
            else if (fTipo == 3)
            {
                temp = fCirculo.Contem(Point, RaioCirculo);
            }

            return temp;
        }

        public int Codigo
        {
            get
            {
                return fCodigo;
            }
            set
            {
                fCodigo = value;
            }
        }

        /// <summary>
        /// Setting Tipo does not build the matching shape, and Contem reads whichever field the new
        /// value selects.
        /// </summary>
        public int? Tipo
        {
            get
            {
                return fTipo;
            }
            set
            {
                fTipo = value;
            }
        }

        public GPolygon Poligono
        {
            get
            {
                return fPoligono;
            }
            set
            {
                fPoligono = value;
            }
        }

        public GCircle Circulo
        {
            get
            {
                return fCirculo;
            }
            set
            {
                fCirculo = value;
            }
        }

        public GArrayLatLng Polilinha
        {
            get
            {
                return fPolilinha;
            }
            set
            {
                fPolilinha = value;
            }
        }

        public bool PontoControle
        {
            get
            {
                return fPontoControle;
            }
            set
            {
                fPontoControle = value;
            }
        }

    }
}
