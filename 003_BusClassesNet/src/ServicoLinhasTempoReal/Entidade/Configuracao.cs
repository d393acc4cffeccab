/*
 * Reads the service's address and ports from the application's appSettings on every access,
 * falling back to defaults when a key is absent. HostServico reads these values to build its TCP,
 * HTTP and metadata URIs.
 */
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
				string ipServicoLinhas = ConfigurationManager.AppSettings["IPServicoLinhas"];
				// The value is trimmed and lower-cased, so a configured "AUTO " still equals the
				// "auto" that HostServico.CarregarIPs tests for. A key that is present but empty
				// returns an empty string, not the default.
				return (ipServicoLinhas != null) ? ipServicoLinhas.Trim().ToLower() : "auto";
			}
		}

		public static string PortaTCP
		{
			get
			{ 
				string portaServicoLinhasTCP = ConfigurationManager.AppSettings["PortaServicoLinhasTCP"];
				return (portaServicoLinhasTCP != null) ? portaServicoLinhasTCP.Trim().ToLower() : "10201";
			}
		}

		public static string PortaHTTP
		{
			get
			{ 
				string portaServicoLinhasHTTP = ConfigurationManager.AppSettings["PortaServicoLinhasHTTP"];
				return (portaServicoLinhasHTTP != null) ? portaServicoLinhasHTTP.Trim().ToLower() : "10202";
			}
		}

		public static string PortaWSDL
		{
			get
			{ 
				string portaServicoLinhasWSDL = ConfigurationManager.AppSettings["PortaServicoLinhasWSDL"];
				return (portaServicoLinhasWSDL != null) ? portaServicoLinhasWSDL.Trim().ToLower() : "10203";
			}
		}
	}
}
