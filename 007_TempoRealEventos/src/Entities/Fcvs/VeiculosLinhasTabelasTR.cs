/*
 * Assigns a vehicle to a linha tabela over a period whose start and end are nullable, so either
 * bound may be unset.
 */
using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class VeiculosLinhasTabelasTR
    {
        public int Codigo { get; set; }
        public int CodigoLinhaTabela { get; set; }
        public int CodigoVeiculo { get; set; }
        public string IdentificadorVeiculo { get; set; }
        public Nullable<System.DateTime> DataHoraInicio { get; set; }
        public Nullable<System.DateTime> DataHoraFim { get; set; }
    }
}
