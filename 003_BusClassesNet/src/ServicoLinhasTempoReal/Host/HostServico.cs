/*
 * Keeps a process-wide single object that opens the IServicoLinhas contract as WCF ServiceHosts,
 * one net.tcp host and one BasicHttp host per address that CarregarIPs yields. The host also runs
 * a thread that calls ContainerEventos.RetonaAcumulaAtualizacoesBus once no AtualizarAcesso call
 * has come for more than a minute. Iniciar may succeed only once, and Dispose ends the object for
 * good. s_SecaoCritica serialises creation, start and dispose. s_SecaoCriticaEventos guards the
 * last-access time and is the monitor the timer thread waits on.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;

namespace ServicoLinhasTempoReal.Host
{
	public class HostServico : IDisposable
	{
		#region Singleton
		private static object s_SecaoCritica = new object();

		private bool m_IsDisposed;
		private static HostServico s_Instancia;

		private HostServico()
		{
			m_IsDisposed = false;
		}
		public static HostServico Instancia
		{
			get
			{
				// Creation happens inside the lock, so concurrent first callers all receive the
				// same instance.
				lock (s_SecaoCritica)
				{
					if (s_Instancia == null)
						s_Instancia = new HostServico();
					return s_Instancia;
				}
			}
		}
		#endregion

		#region Dispose
		public void Dispose()
		{
			lock (s_SecaoCritica)
			{
				// A second Dispose does nothing, so closing the hosts and pulsing the timer happen
				// at most once.
				if (m_IsDisposed)
					return;

				m_IsDisposed = true;

				m_Iniciado = false;
				// m_IsDisposed is set before the pulse, so the woken timer thread sees it and
				// leaves its loop instead of sleeping up to another minute.
				PararServicos();

				// Parar pulsação, caso o Timer tenha finalizado sozinho, e liberar o evento.
				PulsarEventos();
			}
		}
		#endregion

		#region Serviço
		private List<System.ServiceModel.ServiceHost> m_Hosts = new List<System.ServiceModel.ServiceHost>();
		private bool m_Iniciado = false;
		/// <summary>
		/// Each Close failure is swallowed so that one bad host does not leave the rest open.
		/// </summary>
		private void PararServicos()
		{
			foreach (System.ServiceModel.ServiceHost host in m_Hosts)
			{
				try
				{
					host.Close();
				}
				catch { }
			}
			m_Hosts = new List<System.ServiceModel.ServiceHost>();
		}

		/// <summary>
		/// Implementação do Host do Serviço para lista permissões.
		/// </summary>
		public IHostLinhas HostLinhas { get; private set; }

		public void Iniciar(IHostLinhas host)
		{
			lock (s_SecaoCritica)
			{
				// A disposed instance throws here even though Dispose cleared m_Iniciado, so the
				// singleton cannot be restarted.
				if (host == null)
					throw new ArgumentNullException("host");
				if (m_IsDisposed)
					throw new ObjectDisposedException("HostServico");
				if (m_Iniciado)
					throw new InvalidOperationException("Serviço já iniciado.");

				HostLinhas = host;

				m_Hosts = new List<System.ServiceModel.ServiceHost>();

				// Failures for one address are swallowed per address, so Iniciar can complete with
				// no host listening. An unparsable configured IP throws from the foreach
				// enumeration, which sits outside the try, and leaves Iniciar before m_Iniciado is
				// set.
				IniciarServidorTcp();
				IniciarServidorHttp();

				// UpdateCache:
				m_TimerEventos = new System.Threading.Thread(TimerEventos);
				// The thread is a foreground thread, so it keeps the process alive until Dispose
				// ends its loop.
				m_TimerEventos.Start();

				m_Iniciado = true;
			}
		}

		private void IniciarServidorHttp()
		{
			foreach (System.Net.IPAddress IPServico in CarregarIPs())
			{
				try
				{
					// Iniciar Host para WSDL:
					Uri baseAddress = new Uri(string.Format("http://{0}:{1}/ServicoLinhas", IPServico, Entidade.Configuracao.PortaHTTP));
					// Each host is given its own ServicoLinhas object, built with the address and
					// a transport label.
					System.ServiceModel.ServiceHost serviceHost = new System.ServiceModel.ServiceHost(new Servico.ServicoLinhas(IPServico, "Http"), baseAddress);

					// Add a service endpoint
					BasicHttpBinding basicBinding = new BasicHttpBinding();
					basicBinding.Namespace = "http://grupoinlog.example";
					basicBinding.MaxBufferSize = Int32.MaxValue;
					// Int32.MaxValue removes WCF's default message size caps for large line lists.
					basicBinding.MaxReceivedMessageSize = Int32.MaxValue;
					serviceHost.AddServiceEndpoint(typeof(Contrato.IServicoLinhas), basicBinding, string.Empty);

					// Add MEX endpoint
					ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
					// This exposes the WSDL by HTTP GET at the same base address as the endpoint.
					smb.HttpGetEnabled = true;
					serviceHost.Description.Behaviors.Add(smb);

					// Open the ServiceHost to start listening for messages.
					ConfigurarLimites(serviceHost);
					serviceHost.Open();
					m_Hosts.Add(serviceHost);
				}
				catch (System.Exception)
				{
				}
			}
		}

		private void IniciarServidorTcp()
		{
			foreach (System.Net.IPAddress IPServico in CarregarIPs())
			{
				try
				{
					// Iniciar Host para TcpClient:
					Uri baseAddressTcp = new Uri(string.Format("net.tcp://{0}:{1}/ServicoLinhas", IPServico, Entidade.Configuracao.PortaTCP));
					// The TCP host has no HTTP base address, so its metadata is published at this
					// separate URL on PortaWSDL.
					Uri baseAddressHttp = new Uri(string.Format("http://{0}:{1}/ServicoLinhasTCP", IPServico, Entidade.Configuracao.PortaWSDL));
					System.ServiceModel.ServiceHost serviceHostTcp = new System.ServiceModel.ServiceHost(new Servico.ServicoLinhas(IPServico, "Tcp"), baseAddressTcp);

					// Enable support for a ServiceMetadataBehavior to enable other clients to learn about the services and publish metadata for those services; 
					// for example, to use svcutil.exe to access metadata, set HttpGetEnabled to true, or set HttpsGetEnabled to true to use HTTPS.
					NetTcpBinding tcpBinding = new NetTcpBinding();
					tcpBinding.Security.Mode = SecurityMode.None;
					tcpBinding.MaxBufferSize = Int32.MaxValue;
					tcpBinding.MaxReceivedMessageSize = Int32.MaxValue;
					serviceHostTcp.AddServiceEndpoint(typeof(Contrato.IServicoLinhas), tcpBinding, string.Empty);
					ServiceMetadataBehavior smbTcp = new ServiceMetadataBehavior();
					smbTcp.HttpGetUrl = baseAddressHttp;
					smbTcp.HttpGetEnabled = true;

					// Find relies on the ServiceDebugBehavior that ServiceHost adds by default.
					// With this setting, exception details reach the clients as faults.
					serviceHostTcp.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
					serviceHostTcp.Description.Behaviors.Add(smbTcp);

					// Open the ServiceHost to start listening for messages.
					ConfigurarLimites(serviceHostTcp);
					serviceHostTcp.Open();
					m_Hosts.Add(serviceHostTcp);
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// This is a lazy iterator, so it reads the configuration and enumerates the network
		/// adapters again each time it is looped over, once per server kind. In auto mode every
		/// unicast address of each IPv4- or IPv6-capable adapter is yielded.
		/// </summary>
		private IEnumerable<System.Net.IPAddress> CarregarIPs()
		{
			// Obter IP do Serviço:
			if (Entidade.Configuracao.IPServico == "auto")
			{
				// Caso a configuração seja auto, obter todos os IPS de todos os adaptadores:
				foreach (System.Net.NetworkInformation.NetworkInterface intf in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
				{
					if (intf.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4) ||
						intf.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv6))
					{
						System.Net.NetworkInformation.IPInterfaceProperties props = intf.GetIPProperties();
						foreach (System.Net.NetworkInformation.UnicastIPAddressInformation address in props.UnicastAddresses)
						{
							yield return address.Address;
						}
					}
				}
			}
			else
			{
				yield return System.Net.IPAddress.Parse(Entidade.Configuracao.IPServico);
			}
		}

		/// <summary>
		/// This must run before Open, while the description can still be changed. It lifts the
		/// object-graph item limit on every operation that uses DataContractSerializer.
		/// </summary>
		private void ConfigurarLimites(System.ServiceModel.ServiceHost host)
		{
			#pragma warning disable 618
			foreach (System.ServiceModel.Description.ServiceEndpoint endpoint in host.Description.Endpoints)
			{
				foreach (System.ServiceModel.Description.OperationDescription operation in endpoint.Contract.Operations)
				{
					System.ServiceModel.Description.DataContractSerializerOperationBehavior dataContractBehavior = operation.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();
					if (dataContractBehavior != null)
					{
						dataContractBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
					}
				}
			}
			#pragma warning restore 618
		}
		#endregion

		#region Timer Eventos
		private static object s_SecaoCriticaEventos = new object();
		private DateTime m_UltimoAcesso;
		private System.Threading.Thread m_TimerEventos;
		/// <summary>
		/// The minute is both the idle limit and the longest wait between checks.
		/// </summary>
		private TimeSpan m_LimiteEventos = new TimeSpan(0, 1, 0); // 60 segundos
		internal void AtualizarAcesso()
		{
			lock (s_SecaoCriticaEventos)
			{
				// Updating the time and pulsing wakes the timer, which sees a fresh access and
				// does not fire.
				m_UltimoAcesso = DateTime.Now;
				PulsarEventos();
			}
		}
		private void PulsarEventos()
		{
			lock (s_SecaoCriticaEventos)
				System.Threading.Monitor.PulseAll(s_SecaoCriticaEventos);
		}
		private void TimerEventos()
		{
			// Start counts as an access, so the first call comes at least a minute later.
			AtualizarAcesso();
			while (!m_IsDisposed)
			{
				try
				{
					lock (s_SecaoCriticaEventos)
					{
						// For example, with the last access at 10:00:00 and the check at 10:01:05,
						// 65s exceeds 60s and the call runs. It then repeats about every minute
						// while no access arrives.
						if ((DateTime.Now - m_UltimoAcesso) > m_LimiteEventos)
							ContainerEventos.RetonaAcumulaAtualizacoesBus();

						// Time é usado para verificar integridade dos dados.
						System.Threading.Monitor.Wait(s_SecaoCriticaEventos, m_LimiteEventos);
					}
				}
				catch
				{ }
			}

			// The thread clears its own reference once the loop ends after Dispose.
			m_TimerEventos = null;
		}
		#endregion
	}
}
