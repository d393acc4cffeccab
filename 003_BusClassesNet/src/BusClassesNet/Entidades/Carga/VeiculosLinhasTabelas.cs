/*
 * Records one vehicle assigned to a line-table entry, linked through CodigoLinhaTabela, with the
 * vehicle code and identifier and start and end times that may each be null.
 */
using System;

namespace BusClassesNet.Entidades.Carga
{
    public class VeiculosLinhasTabelas
    {                
        public Int32 Codigo { get; set; }
        public Int32 CodigoLinhaTabela { get; set; }                
        public Int32 CodigoVeiculo { get; set; }        
        public String IdentificadorVeiculo { get; set; }
        public DateTime? DataHoraInicio { get; set; }
        public DateTime? DataHoraFim { get; set; }
    }
}
