/*
 * Stores one point of a deviation. Every numeric column is nullable, the LinhaRotograma link is
 * optional, and a null CODIGO_ROTOGRAMA is turned into 0.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlacesDesviosPontos
    {
        public int CODIGO { get; set; }
        public int? CODIGO_DESVIO { get; set; }
        public int? LATITUDE { get; set; }
        public int? LONGITUDE { get; set; }
        public int? DISTANCIA { get; set; }
        public double? DISTANCIA_PERCENTUAL { get; set; }
        public int? SEQUENCIA { get; set; }
        public string CALCULA_TEMPO { get; set; }
        /// <summary>
        /// Same rule as LinhasEnlaceItinerariosCoordenadas.CODIGOROTOGRAMA: assigning null stores
        /// 0, but a read before any assignment still returns null from the private backing
        /// property.
        /// </summary>
        public int? CODIGO_ROTOGRAMA
        {
            get
            {
                return this._CodigoRotograma;
            }
            set
            {
                if (value == null)
                {
                    this._CodigoRotograma = 0;
                }
                else
                {
                    this._CodigoRotograma = value;
                }
            }
        }

        [NotMapped]
        private int? _CodigoRotograma { get; set; }

        [NotMapped]
        public int TempoPercPrev { get; set; }

        public virtual LinhaRotograma LINHAS_ROTOGRAMAS { get; set; }
       
    }
}
