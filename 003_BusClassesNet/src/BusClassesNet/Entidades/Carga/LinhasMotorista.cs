/*
 * Records one motorista on a line-table entry, linked through CodigoLinhaTabela, with an
 * identifier, description and planned entry and exit times.
 */
using System;

namespace BusClassesNet.Entidades.Carga
{
    public class LinhasMotorista
    {        
        public int CodigoLinhaTabela { get; set; }
        public string Identificador { get; set; }
        public DateTime EntradaPrevista { get; set; }
        public string DescricaoMotorista { get; set; }
        public DateTime SaidaPrevista { get; set; }
    }
}
