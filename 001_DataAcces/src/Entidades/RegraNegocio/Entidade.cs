/*
 * Unmapped subclass of TabVertRepositorio with three more unmapped members; the constructor starts
 * EntidadesFormas as an empty list, while ValoresEntidades stays null until a caller assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    [NotMapped]
    public class Entidade : TabVertRepositorio
    {
        public Entidade()
        {
            EntidadesFormas = new List<EntidadeForma>();
        }

        [NotMapped]
        public List<EntidadeForma> EntidadesFormas { get; set; }

        [NotMapped]
        public List<EntidadeValores> ValoresEntidades { get; set; }

        [NotMapped]
        public double DistanciaPontoOnibus { get; set; }
    }
}
