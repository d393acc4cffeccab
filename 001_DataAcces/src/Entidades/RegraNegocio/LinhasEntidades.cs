/*
 * Record with integer CODIGOLINHA and CODIGOGRUPOENTIDADE keys, optional PC_LATITUDE, PC_LONGITUDE
 * and PC_RAIO integers and VIGENCIA_DE and VIGENCIA_ATE dates. The unmapped Entidade is null until
 * a caller assigns it.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEntidades
    {
        public int CODIGO { get; set; }

        public int CODIGOLINHA { get; set; }

        public int CODIGOGRUPOENTIDADE { get; set; }

        public string APAGADO { get; set; }

        public Nullable<int> TIPO { get; set; }

        public string POSSUI_PONTO_CONTROLE { get; set; }

        public Nullable<int> PC_LATITUDE { get; set; }

        public string POSSUI_REGRA_SENTIDO { get; set; }

        public Nullable<int> PC_LONGITUDE { get; set; }

        public Nullable<int> PC_RAIO { get; set; }

        public Nullable<DateTime> VIGENCIA_DE { get; set; }

        public Nullable<DateTime> VIGENCIA_ATE { get; set; }

        [NotMapped]
        public Entidade Entidade { get; set; }
    }
}
