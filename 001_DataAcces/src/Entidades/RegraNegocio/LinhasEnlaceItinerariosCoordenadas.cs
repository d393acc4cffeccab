/*
 * Holds one ordered coordinate of an itinerary link: its SEQUENCIA, its distance and percentage
 * along the link, and an optional LinhaRotograma. A null CODIGOROTOGRAMA is turned into 0.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{    
    public class LinhasEnlaceItinerariosCoordenadas
    {
        public LinhasEnlaceItinerariosCoordenadas()
        {
            
        }       
        
        public int CODIGO { get; set; }       
        public int CODIGOENLACE { get; set; }
        public int LATITUDE { get; set; }
        public int LONGITUDE { get; set; }
        public int DISTANCIA { get; set; }
        public float DISTANCIAPERCENTUAL { get; set; }
        public int SEQUENCIA { get; set; }
        /* Regra de negócios */
        public virtual LinhaRotograma LINHAS_ROTOGRAMAS { get; set; }
        public string CALCULA_TEMPO { get; set; }
        public string PROXIMO_TERMINAL_VISIVEL { get; set; }
        /// <summary>
        /// Assigning null stores 0, so after any assignment the getter returns a number. Before the
        /// first assignment the private backing property is still null. For example, setting null
        /// and then reading gives 0.
        /// </summary>
        public int? CODIGOROTOGRAMA {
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
    }
}    
