/*
 * Carries one new-alarm notice: alarm, vehicle, device, company and operation codes, local and GMT
 * start and end times, position, speed, descriptive texts and two string lists, with no behaviour
 * of its own.
 */
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.Alarme
{
    public class TAvisoNovosAlarmes
    {
        public int CodigoAlarmeVeiculo { get; set; }
        public int CodigoAlarmeEvento { get; set; }
        public int CodigoVeiculo { get; set; }
        public int CodigoDispositivo { get; set; }
        public int CodigoEmpresa { get; set; }
        public int CodigoOperacao { get; set; }
        /// <summary>
        /// Latitude and Longitude are plain ints, unlike the nullable coordinates of
        /// AlarmesTempoRealProcessados, so a position that was never set reads as zero rather than
        /// null.
        /// </summary>
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        /// <summary>
        /// None of the four DateTime values is nullable; any left unset holds DateTime.MinValue, so
        /// a missing end time cannot be told apart by null.
        /// </summary>
        public DateTime DataHora { get; set; }
        public DateTime DataHoraFim { get; set; }
        public DateTime DataHora_Gmt { get; set; }
        public DateTime DataHoraFim_Gmt { get; set; }
        public int Velocidade { get; set; }
        public string Logradouro { get; set; }
        public string Status { get; set; }
        public int NivelAcesso { get; set; }
        public int Prioridade { get; set; }
        public int CodigoInconformPacMan { get; set; }
        public string CodigoOS { get; set; }
        public int CodigoSetorCumprimento { get; set; }
        public int TipoAtraso { get; set; }
        public string Identificador { get; set; }
        public string Placa { get; set; }
        public string DescricaoAlarme { get; set; }
        public string Operacao { get; set; }
        public string Observacao { get; set; }
        public string NotificarRastVeiculos { get; set; }
        public string NotificarRastSetores { get; set; }
        public string Motorista { get; set; }
        public int Hodometro { get; set; }
        public int Horimetro { get; set; }
        public int CodigoLinha { get; set; }
        public int RegraOrigem { get; set; }
        public int CodigoRegistroTerminal { get; set; }
        public int CodigoRegistroTerminalOcorrencia { get; set; }
        public string IdentificadorEvento_DE { get; set; }
        public string IdentificadorEventoConcatenado { get; set; }
        public int SincronizadorEvento { get; set; }

        /// <summary>
        /// Neither list is created by this class, so both stay null until a caller assigns one;
        /// calling Add on them first throws NullReferenceException.
        /// </summary>
        public List<string> Adicionais { get; set; }

        public List<string> Informacoes_Dinamicas { get; set; }
    }
}
