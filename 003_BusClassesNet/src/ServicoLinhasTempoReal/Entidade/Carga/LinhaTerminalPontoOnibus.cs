/*
 * Plain data record of line, terminal and stop-link codes with two realized times and a percentage
 * distance.
 */
using System;

namespace ServicoLinhasTempoReal.Entidade.Carga
{
	public class LinhaTerminalPontoOnibus
	{
		public int Codigo { get; set; }

		public int CodigoLinhaTabela { get; set; }

		public int CodigoLinhaTerminal { get; set; }

		public int CodigoLinhaEnlacePtoOnibus { get; set; }

		/// <summary>
		/// Non-nullable, so an unset time reads as DateTime.MinValue rather than null.
		/// </summary>
		public DateTime DataHoraRealizadaPassagem { get; set; }

		public DateTime DataHoraRealizadaParada { get; set; }

		public double DistanciaPercentual { get; set; }
	}
}
