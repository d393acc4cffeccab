/*
 * Link row between a vehicle code and a device code, with a REMOVIDO flag and an optional
 * CODIGOAVLS.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class VeiculoDispositivo
    {
        /// <summary>
        /// Creates an empty Dispositivo, so the unmapped Dispositivo is non-null until replaced.
        /// </summary>
        public VeiculoDispositivo()
        {
            this.Dispositivo = new Dispositivo();
        }

        public int CODIGO { get; set; }
        public int CODIGOVEICULO { get; set; }
        public int CODIGODISPOSITIVO { get; set; }
        public string REMOVIDO { get; set; }
        public int? CODIGOAVLS { get; set; }

        [NotMapped]
        public Dispositivo Dispositivo { get; set; }
    }
}
