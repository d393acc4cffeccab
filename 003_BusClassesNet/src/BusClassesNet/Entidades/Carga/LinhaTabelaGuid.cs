/*
 * Pairs a numeric line-table code with a GUID held as a string.
 */
using System;

namespace BusClassesNet.Entidades.Carga
{
    public class LinhaTabelaGuid
    {
        public Int32 Codigo { get; set; }
        public String Guid { get; set; }
    }
}
