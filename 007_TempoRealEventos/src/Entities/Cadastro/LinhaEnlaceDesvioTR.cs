/*
 * Describes a detour inside an enlace between two point codes and owns its point list, which stays
 * null until assigned because nothing initializes it.
 */
using System.Collections.Generic;

namespace TempoRealEventos.Entities.Cadastro
{
    public class LinhaEnlaceDesvioTR
    {
        public int Codigo { get; set; }
        public int CodigoEnlace { get; set; }
        public int CodigoPontoInicial { get; set; }
        public int CodigoPontoFinal { get; set; }
        public List<LinhaEnlaceDesvioItiTR> LinhaEnlaceDesvioIti { get; set; }
    }
}
