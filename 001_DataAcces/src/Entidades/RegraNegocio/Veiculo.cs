/*
 * Vehicle row with key, optional company code, identifier and two string flags, plus two run-time
 * members that persistence skips.
 */
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Mapa;
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio
{
    public class Veiculo
    {
        public Veiculo()
        {
            this.VeiculosDispositivos = new List<VeiculoDispositivo>();
        }

        public int CODIGO { get; set; }
        public int? CODIGOEMPRESA { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string BUS_ENVIA_COMANDO_PLEDS { get; set; }
        public string APAGADO { get; set; }

        /// <summary>
        /// Not loaded by persistence, so it stays null until assigned.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public ConfiguracoesPadroesEmpresa Empresa { get; set; }

        /// <summary>
        /// Not persisted, but created empty in the constructor, so it is non-null unless replaced.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public List<VeiculoDispositivo> VeiculosDispositivos { get; set; }
    }
}
