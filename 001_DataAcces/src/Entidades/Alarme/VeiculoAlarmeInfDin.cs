/*
 * Stores one text entry belonging to a VeiculoAlarme, reachable both by its nullable key and by
 * its navigation property.
 */
using System;

namespace DataAcces.Entidades.Alarme
{
    public class VeiculoAlarmeInfDin
    {
        public int CODIGO { get; set; }
        public Nullable<int> CODIGO_VEICULOS_ALARMES { get; set; }
        public string INFORMACAO { get; set; }


        public virtual VeiculoAlarme VEICULO_ALARME { get; set; }

    }
}
