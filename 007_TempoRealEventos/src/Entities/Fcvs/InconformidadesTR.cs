/*
 * Flat record of one vehicle alarm occurrence: timestamp, integer coordinates and speed, line,
 * event, device, company and vehicle codes, status and description strings, extra text entries,
 * two terminal registry codes and RegraOrigem. DataHora is non-nullable, so an unset value reads
 * as DateTime.MinValue, and Adicionais starts null.
 */
using System;
using System.Collections.Generic;

namespace TempoRealEventos.Entities.Fcvs
{
    public class InconformidadesTR
    {
        public int CodigoAlarmeVeiculo { get; set; }
        public DateTime DataHora { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public int CodigoLinha { get; set; }
        public int CodigoAlarmeEvento { get; set; }
        public int CodigoDispositivo { get; set; }
        public int CodigoEmpresa { get; set; }
        public int CodigoVeiculo { get; set; }
        public int Velocidade { get; set; }
        public string Status { get; set; }
        public List<string> Adicionais { get; set; }
        public string DescricaoAlarme { get; set; }
        public int CodigoRegistroTerminal { get; set; }
        public int CodigoRegistroTerminalOcorrencia { get; set; }
        public int RegraOrigem { get; set; }
    }
}
