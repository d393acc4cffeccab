/*
 * Shape record whose coordinates are integers scaled by one million; the three position methods
 * reduce a shape to a single point. A TIPO of 3 uses CENTRO_LATITUDE and CENTRO_LONGITUDE, while
 * any other TIPO, null included, uses the first item of FormasCoordenadas. That list is unmapped
 * and starts empty, so it holds points only after a caller fills it.
 */
using DataAcces.Entidades.Mapa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class Forma
    {
        public Forma()
        {
            FormasCoordenadas = new List<FormaCoordenadas>();
        }

        public int CODIGO { get; set; }

        public int CODIGOEMPRESA { get; set; }

        public string DESCRICAO { get; set; }

        public string IDENTIFICADOR { get; set; }

        public string COR { get; set; }

        public Nullable<int> CENTRO_LATITUDE { get; set; }

        public Nullable<int> CENTRO_LONGITUDE { get; set; }

        public Nullable<int> RAIO { get; set; }

        public Nullable<int> TIPO { get; set; }

        public string APAGADO { get; set; }

        public byte[] ICONE { get; set; }

        public Nullable<int> NIVEL_ZOOM { get; set; }

        public string EXTENSAO_ICONE { get; set; }

        public string PTO_ONIBUS_SENTIDO { get; set; }

        public Nullable<double> PTO_ONIBUS_SENTIDO_GRAUS { get; set; }

        [NotMapped]
        public List<FormaCoordenadas> FormasCoordenadas { get; set; }
           

        /// <summary>
        /// retorna o ponto do centro da forma
        /// </summary>
        public GLatLng Get_GLatLngCentroPonto()
        {
            // Null centre values become 0, so a missing centre yields 0,0 instead of an error;
            // e.g. CENTRO_LATITUDE -23550520 gives Lat -23550520 / 1000000.0 = -23.55052.
            return new GLatLng()
            {
                Lat = CENTRO_LATITUDE.GetValueOrDefault() / 1000000.0,
                Lng = CENTRO_LONGITUDE.GetValueOrDefault() / 1000000.0
            };
        }


        /// <summary>
        /// se a forma for um ponto retorna o centro do ponto se for poligono  retorna o primeiro ponto do forma
        /// </summary>
        public GLatLng Get_GLatLng()
        {

            // TIPO is nullable, and a null TIPO compares unequal to 3, so it takes the coordinate
            // branch.
            if (TIPO == 3)
            {
                return new GLatLng()
                {
                    Lat = CENTRO_LATITUDE.GetValueOrDefault() / 1000000.0,
                    Lng = CENTRO_LONGITUDE.GetValueOrDefault() / 1000000.0
                };
            }
            else
            {
                // Index 0 is the first item in list order, not the lowest SEQUENCIA; an empty list
                // returns a new GLatLng with no sign of failure, unlike TryGet_GLatLng_Int.
                if (FormasCoordenadas.Count > 0)
                    return new GLatLng()
                    {
                        Lat = FormasCoordenadas[0].LATITUDE / 1000000.0,
                        Lng = FormasCoordenadas[0].LONGITUDE / 1000000.0
                    };
                else
                    return new GLatLng();
            }
        }

        /// <summary>
        /// se a forma for um ponto retorna o centro do ponto se for poligono  retorna o primeiro ponto do forma
        /// </summary>
        public bool TryGet_GLatLng_Int(out int Lat,out int Lng)
        {

            // Same selection as Get_GLatLng but gives the stored integers unscaled; a TIPO of 3
            // always reports true, even when a null centre comes back as 0.
            if (TIPO == 3)
            {
                Lat = CENTRO_LATITUDE.GetValueOrDefault();
                Lng = CENTRO_LONGITUDE.GetValueOrDefault();
                return true;
            }
            else
            {
                if (FormasCoordenadas.Count > 0)
                {
                    Lat = FormasCoordenadas[0].LATITUDE;
                    Lng = FormasCoordenadas[0].LONGITUDE;
                    return true;
                }
                else
                {
                    // Out parameters must be assigned on every path, so the failure case sets both
                    // to 0 while returning false.
                    Lat = 0;
                    Lng = 0;
                    return false;
                }
            }
        }
    }
}
