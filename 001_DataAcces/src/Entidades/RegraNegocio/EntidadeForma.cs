/*
 * Row with integer keys and an APAGADO flag, plus unmapped Forma and GForma; GForma is filled only
 * by CriarGForma, so call it after Forma is assigned.
 */
using DataAcces.Entidades.Mapa;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class EntidadeForma
    {
        public int CODIGO { set; get; }
        public int CODIGO_FORMA { set; get; }
        public Nullable<int> CODIGO_GRUPO { set; get; }
        public string APAGADO { set; get; }


        [NotMapped]
        public virtual Forma Forma { get; set; }

        [NotMapped]
        public virtual GForma GForma { get; set; }

        public void CriarGForma() {
            // With Forma still null, GForma keeps whatever it held before rather than being
            // cleared.
            if (Forma != null)
                GForma = new GForma(Forma);
        }
    }
}
