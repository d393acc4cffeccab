/*
 * Represents a polygon as a list of latitude/longitude points with a bounding box, an option
 * string, color, nickname and description, and answers whether a point lies inside it. The
 * list-taking constructors extend the bounds with every vertex, and Contem first rejects points
 * outside those bounds before running an even-odd ray-crossing test over the edges.
 */
using DataAcces.Entidades.RegraNegocio;

using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.Mapa
{
    public class GPolygon
    {
        private int fId = 0;
        private GArrayLatLng fPontos = null;
        private GBounds fBounds = null;
        private string fOptions = string.Empty;
        private bool fEnviado = false;       
        private bool fMostrando = false;
        private string fCor = string.Empty;
        private string fApelido = string.Empty;
        private string fDescricao = string.Empty;
     
        /// <summary>
        /// Leaves points and bounds empty; the Pontos setter never touches Bounds, so bounds come
        /// only from the two list constructors.
        /// </summary>
        public GPolygon()
        {
            fPontos = new GArrayLatLng();
            fBounds = new GBounds();        
        }

        public GPolygon(GArrayLatLng Pontos, string Options)
        {
            fPontos = Pontos;
            fOptions = Options;
            fBounds = new GBounds();
            for (int i = 0; i< fPontos.Lista.Count; i++)
                fBounds.Extend(fPontos.Lista[i]);

         
        }

        /// <summary>
        /// Converts the FormaCoordenadas through GArrayLatLng, then builds the bounds the same way
        /// as the constructor above.
        /// </summary>
        public GPolygon(List<FormaCoordenadas> Pontos, string Options)
        {
            fPontos = new GArrayLatLng(Pontos);
            fOptions = Options;
            fBounds = new GBounds();
            for (int i = 0; i < fPontos.Lista.Count; i++)
                fBounds.Extend(fPontos.Lista[i]);
        }

        public int Id  
        {
            get { return fId; }
            set { fId = value; }
        }    
        
        public GArrayLatLng Pontos  
        {
            get { return fPontos; }
            set { fPontos = value; }
        }

        public GBounds Bounds
        {
            get { return fBounds;}          
        }

        public string Options 
        {
            get { return fOptions; }
            set { fOptions = value; }
        }

        public bool Enviado 
        {
            get { return fEnviado; }
            set { fEnviado = value; }
        }

        public bool Mostrando  
        {
            get { return fMostrando; }
            set { fMostrando = value; }
        }

        public string Cor
        {
            get { return fCor; }
            set { fCor = value; }
        }

        public string Apelido 
        {
            get { return fApelido; }
            set { fApelido = value; }
        }
    
        public string Descricao 
        {
            get { return fDescricao; }
            set { fDescricao = value; }
        }
        


        /// <summary>
        /// Casts a ray from the point toward lower Lng and flips result at each edge crossed there;
        /// an odd number of crossings means inside. Example with the square
        /// (0,0),(0,10),(10,10),(10,0) as Lat,Lng and the point (5,5): only the edges
        /// (0,10)-(10,10) and (10,0)-(0,0) straddle Lat 5, crossing at Lng 10 and 0, and only 0
        /// &lt; 5, so one flip gives true.
        /// </summary>
        public bool Contem(GLatLng Point)
        {
            bool result = false;
            int j = 0;

            if (!fBounds.Contem(Point))
                return result;

            double testx = Point.Lng, testy = Point.Lat;
            // j runs one step ahead of i and wraps to 0 on the last vertex, so the closing edge
            // from the last point back to the first is also tested.
            for (int i = 0; i < fPontos.Lista.Count; i++)
            {
                j++;
                if (j == fPontos.Lista.Count)
                    j = 0;

                // Mixing < and >= counts a vertex lying exactly on the ray only once, and leaves
                // out edges with equal Lat at both ends, so the division below never divides by
                // zero.
                if (((fPontos.Lista[i].Lat < testy) && (fPontos.Lista[j].Lat >= testy)) || ((fPontos.Lista[j].Lat < testy) && (fPontos.Lista[i].Lat >= testy)))
                {
                    // Lng where the edge meets the horizontal line at testy, found by linear
                    // interpolation along the edge.
                    if (fPontos.Lista[i].Lng + (testy - fPontos.Lista[i].Lat) / (fPontos.Lista[j].Lat - fPontos.Lista[i].Lat) * (fPontos.Lista[j].Lng - fPontos.Lista[i].Lng)  < testx)
                        result = !result;
                
                }
            }
     
            // With no points the loop does not run, so false comes back once the bounds check
            // passes.
            return result;
        }

    }
}
