/*
 * Plain data record tying a line, terminal and stop-link code together, with both realized times
 * nullable so either may be absent.
 */
using System;

namespace ServicoLinhasTempoReal.Entidade.Atualizacao
{
	public class LinhaTerminalPontoOnibusAtualizacao
	{
		public int Codigo { get; set; }

		public int CodigoLinhaTabela { get; set; }

		public int CodigoLinhaTerminal { get; set; }

		public int CodigoLinhaEnlacePtoOnibus { get; set; }

		public DateTime? DataHoraRealizadaPassagem { get; set; }

		public DateTime? DataHoraRealizadaParada { get; set; }
	}
}
