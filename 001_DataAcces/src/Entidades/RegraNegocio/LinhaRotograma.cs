/*
 * Persists one LinhaRotograma record with two speed limits and an optional time window. It exposes
 * two "T"/"F" text columns as read-only booleans and holds its deviation points and itinerary
 * coordinates as navigation collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhaRotograma
    {
        /// <summary>
        /// Both collections start empty, so callers and Entity Framework can add to them without a
        /// null check.
        /// </summary>
        public LinhaRotograma()
        {            
            LINHAS_ENL_DESV_PONTOS = new List<LinhasEnlacesDesviosPontos>();            
            LINHAS_ENLACES_ITINERARIOS = new List<LinhasEnlaceItinerariosCoordenadas>();
        }

        public int CODIGO { get; set; }        
        public int CODIGO_LINHA { get; set; }
        public string DESCRICAO { get; set; }
        public int VELOCIDADEMAXIMA_SEMCHUVA { get; set; }
        public int VELOCIDADEMAXIMA_COMCHUVA { get; set; }
        [NotMapped]
        public bool ParadaPermitida { get; private set; }
        /// <summary>
        /// Text column backed by the NotMapped boolean. Only the exact, case-sensitive string "T"
        /// makes it true, so "t", "Y" or "F" all read back as "F".
        /// </summary>
        public string PARADA_PERMITIDA
        {
            get
            {
                return ParadaPermitida ? "T" : "F";
            }
            set
            {
                ParadaPermitida = value.Equals("T");
            }
        }

        [NotMapped]
        public bool RestricaoHorarioPossui { get; private set; }

        /// <summary>
        /// Follows the same "T"/"F" rule as PARADA_PERMITIDA, stored in RestricaoHorarioPossui.
        /// </summary>
        public string RESTRICAOHORARIO_POSSUI
        {
            get
            {
                return RestricaoHorarioPossui ? "T" : "F";
            }
            set
            {
                RestricaoHorarioPossui = value.Equals("T");
            }
        }


        public DateTime? RESTRICAOHORARIO_DE { get; set; }
        public DateTime? RESTRICAOHORARIO_ATE { get; set; }
        public string APAGADO { get; set; }
        
        public virtual ICollection<LinhasEnlacesDesviosPontos> LINHAS_ENL_DESV_PONTOS { get; set; }
        public virtual ICollection<LinhasEnlaceItinerariosCoordenadas> LINHAS_ENLACES_ITINERARIOS { get; set; }
    }
}
