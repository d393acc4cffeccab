/*
 * Records one cobrador on a line-table entry, linked through CodigoLinhaTabela, with an
 * identifier, description and planned entry and exit times.
 */
using System;

namespace BusClassesNet.Entidades.Carga
{
    public class LinhasCobradores
    {        
        public int CodigoLinhaTabela { get; set; }
        public string Identificador { get; set; }
        public DateTime EntradaPrevista { get; set; }
        public string DescricaoCobrador { get; set; }
        public DateTime SaidaPrevista { get; set; }
    }
}
