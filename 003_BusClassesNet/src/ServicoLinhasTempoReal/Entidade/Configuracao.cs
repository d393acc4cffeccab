using System;
using System.Configuration;

namespace ServicoLinhasTempoReal.Entidade
{
	internal static class Configuracao
	{
		public static string IPServico
		{
			get
			{ 
				string ipSevicoLinhas = ConfigurationManager.AppSettings["IPServicoLinhas"];
				return (ipSevicoLinhas != null) ? ipSevicoLinhas.Trim().ToLower() : "auto";
			}
		}

		public static string PortaTCP
		{
			get
			{ 
				string ipSevicoLinhasTCP = ConfigurationManager.AppSettings["PortaServicoLinhasTCP"];
				return (ipSevicoLinhasTCP != null) ? ipSevicoLinhasTCP.Trim().ToLower() : "10201";
			}
		}

		public static string PortaHTTP
		{
			get
			{ 
				string ipSevicoLinhasHTTP = ConfigurationManager.AppSettings["PortaServicoLinhasHTTP"];
				return (ipSevicoLinhasHTTP != null) ? ipSevicoLinhasHTTP.Trim().ToLower() : "10202";
			}
		}

		public static string PortaWSDL
		{
			get
			{ 
				string ipSevicoLinhasWSDL = ConfigurationManager.AppSettings["PortaServicoLinhasWSDL"];
				return (ipSevicoLinhasWSDL != null) ? ipSevicoLinhasWSDL.Trim().ToLower() : "10203";
			}
		}
	}
}
