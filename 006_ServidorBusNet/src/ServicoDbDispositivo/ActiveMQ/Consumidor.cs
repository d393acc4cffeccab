/*
 * Connects to the ActiveMQ broker named by Configuracao.UrlActiveMQ on a background thread, and
 * once a session exists it lets callers attach topic consumers to it. Because the connection is
 * made asynchronously, callers register a callback with RegistrarOnConnectionSucced and start
 * consuming from inside that callback. A lock shared by the connecting thread and the registration
 * makes sure a registered callback is invoked once, whichever of the two runs first. A failed
 * connection is only printed to the console, and the session stays null.
 */
namespace ServidorBusNet.ServicoDbDispositivo.ActiveMQ
{
    using System;
    using Apache.NMS;
    using Apache.NMS.Util;
    using ServidorBusNet.Config;
    using System.Threading;

    /// <summary>
    /// A parameterless callback that is raised when the session becomes available.
    /// </summary>
    public delegate void MQConsumerListener();

    public class Consumidor : IDisposable
    {
        #region Propriedades e Campos
        Apache.NMS.ActiveMQ.ConnectionFactory connectionFactory = null;
        IConnection conn = null;
        private ISession sessao = null;
        MQConsumerListener OnConnectionSucced = null;
        TipoMQ tipo = TipoMQ.TempoRealdbDispBusNet;
        Thread t = null;
        /// <summary>
        /// Guards sessao and OnConnectionSucced together, so creating the session and registering
        /// the callback cannot interleave.
        /// </summary>
        readonly object travaSessao = new object();
        #endregion

        public static Consumidor CreateInstance(TipoMQ tipo)
        {
            Consumidor instancia = new Consumidor(tipo);
            return instancia;
        }

        /// <summary>
        /// Starts Configurar on a new thread and returns at once, so the instance exists before its
        /// session does.
        /// </summary>
        private Consumidor(TipoMQ tipo)
        {
            this.tipo = tipo;
            t = new Thread(Configurar);
            t.Start();
        }

        void Configurar()
        {
            try
            {
                connectionFactory = new Apache.NMS.ActiveMQ.ConnectionFactory(Configuracao.UrlActiveMQ);
                conn = connectionFactory.CreateConnection();
                conn.Start();
                lock (travaSessao)
                {
                    sessao = conn.CreateSession(AcknowledgementMode.AutoAcknowledge);
                    // This runs while the lock is held. A concurrent RegistrarOnConnectionSucced
                    // waits until the session is set, and then it fires a listener that this line
                    // did not see.
                    if (OnConnectionSucced != null) OnConnectionSucced();
                }
            }
            catch (Exception ex)
            {
                // Nothing retries the connection, so the instance stays without a session and
                // StartConsumerFromTopic returns null.
                Console.WriteLine(ex.Message);
            }
        }

        public void RegistrarOnConnectionSucced(MQConsumerListener listener)
        {
            lock (travaSessao)
            {
                this.OnConnectionSucced = listener;
                // a sessão já abriu antes do registro: o aviso é dado agora
                if (sessao != null) listener();
            }
        }

        public ConsumidorMQ StartConsumerFromTopic(MessageListener action)
        {
            // Returns null until Configurar has created the session, and keeps returning null if
            // the connection failed.
            if (sessao == null) return null;
            // The topic name is the string from tipo.Descricao(), and SessionUtil.GetDestination
            // resolves it within this session.
            var consumer = sessao.CreateConsumer(SessionUtil.GetDestination(sessao, this.tipo.Descricao(), DestinationType.Topic));
            consumer.Listener += action;
            return new ConsumidorMQ
            {
                Consumidor = consumer
            };
        }

        /// <summary>
        /// Closes the session before disposing the connection. Each step is skipped when Configurar
        /// never got that far.
        /// </summary>
        public void Dispose()
        {
            if (sessao != null)
            {
                sessao.Close();
                sessao.Dispose();
            }
            t = null;
            if (conn != null) conn.Dispose();
            connectionFactory = null;
        }
    }
}
