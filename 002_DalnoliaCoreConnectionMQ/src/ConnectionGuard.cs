/*
 * Keeps one ActiveMQ connection for the whole process, created lazily through Instance. The
 * constructor starts a background thread that builds the connection, hooks its events, starts it
 * and sets the online flag. A timer runs alongside that thread, and whichever of them first swaps
 * the timer field to null decides the outcome: the thread just disposes the timer, while the timer
 * aborts the thread. Interruption and resume events toggle the online flag afterwards. Consumers
 * and producers each get their own auto-acknowledge session on the shared connection, and
 * SendMessage builds a topic producer for one send and disposes it.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dalnolia.Core.ConnectionMQ
{
    public class ConnectionGuard
    {
        ConnectionFactory connectionFactory = null;
        IConnection conn = null;
        String urlServer = String.Empty;
        MQListener listener;
        /// <summary>
        /// Guards lazy creation of the single instance, so concurrent first calls cannot build two
        /// connections.
        /// </summary>
        private static object s_LockInstancia = new object();
        private static ConnectionGuard s_ConnectionGuard;
        private bool _onLine;
        private System.Threading.Timer timerConectar;
        private Thread ThConectar = null;
        /// <summary>
        /// The URL counts only on the first call, since later calls return the existing instance.
        /// </summary>
        public static ConnectionGuard Instance(String urlServerMQ)
        {
            lock (s_LockInstancia)
            {
                if (s_ConnectionGuard == null)
                    s_ConnectionGuard = new ConnectionGuard(urlServerMQ);
                return s_ConnectionGuard;
            }
        }
        private ConnectionGuard(String urlServerMQ)
        {

            urlServer = urlServerMQ;

            // The callback first runs after 5000 ms and then every 5000 ms until the timer is
            // disposed; only a run that still finds the field set does anything.
            timerConectar = new System.Threading.Timer(TimeExceeded, "tempo para conectar excedido", 5000, 5000);
            ThConectar = new System.Threading.Thread(Configurar);
            ThConectar.Name = "Conecta mq";
            ThConectar.Start();

        }
        public bool IsOnline
        {
            get
            {
                // True only when the flag is set and the broker connection reports started; the
                // flag is cleared by interruption events.
                return _onLine && conn.IsStarted;
            }
        }

        private void Configurar()
        {
            try
            {
                connectionFactory = new ConnectionFactory(urlServer);
                conn = connectionFactory.CreateConnection();
                conn.ExceptionListener += new ExceptionListener(ExceptionStart);
                conn.ConnectionInterruptedListener+= new ConnectionInterruptedListener(Conn_ConnectionInterruptedListener);
                conn.ConnectionResumedListener+= new ConnectionResumedListener(Conn_ConnectionResumedListener);
                conn.Start();
                _onLine = true;
            }
            catch (Exception ex)
            {
                ExceptionStart(ex);
            }
            // The exchange lets only one of this method and TimeExceeded get the timer, so a later
            // timer tick returns early instead of aborting the thread.
            System.Threading.Timer timer = Interlocked.Exchange(ref timerConectar, null);
            if (timer != null) timer.Dispose();
        }

        private void Conn_ConnectionResumedListener()
        {
            _onLine = true;
        }

        private void Conn_ConnectionInterruptedListener()
        {
            _onLine = false;
        }

        private void TimeExceeded(object state)
        {
            System.Threading.Timer timer = Interlocked.Exchange(ref timerConectar, null);
            if (timer == null) return;
            // The timer won the race, so the connecting thread is stopped.
            ThConectar.Abort();
            timer.Dispose();
        }
        private void ExceptionStart(Exception exception)
        {
            Console.WriteLine(exception.Message);
        }


        public ConsumidorMQ newConsumerMQTopic(MQMessageListener action, String destino)
        {
            return newConsumerMQ(action, destino, DestinationType.Topic);
        }

        public ConsumidorMQ newConsumerMQQueue(MQMessageListener action, String destino)
        {
            return newConsumerMQ(action, destino, DestinationType.Queue);
        }

        private ConsumidorMQ newConsumerMQ(MQMessageListener action, String destino, DestinationType tipo)
        {
            // Returns null instead of throwing when the connection never came up or is not
            // started, so callers must check the result.
            if (conn == null || !conn.IsStarted)
                return null;

            listener = new MQListener(action);
            ISession session = conn.CreateSession(AcknowledgementMode.AutoAcknowledge);
            IMessageConsumer consumer = session.CreateConsumer(SessionUtil.GetDestination(session, destino, tipo));
            consumer.Listener += listener.Action;

            // The caller owns the session and consumer and releases both by disposing the returned
            // object.
            return new ConsumidorMQ() { Consumidor = consumer, Sessao = session };
        }

        public MQProducer newProducerMQTopic(String destino)
        {
            return newProducer(destino, DestinationType.Topic);
        }
        public MQProducer newProducerMQQueue(String destino)
        {
            return newProducer(destino, DestinationType.Queue);
        }
        private MQProducer newProducer(String destino, DestinationType tipo)
        {
            // Each producer gets a session of its own, which MQProducer receives together with the
            // producer.
            ISession session = conn.CreateSession(AcknowledgementMode.AutoAcknowledge);
            IMessageProducer producer = session.CreateProducer(SessionUtil.GetDestination(session, destino, tipo));
            return new MQProducer(producer, session);
        }

        public void SendMessage(string destino, string message)
        {
            // Always publishes to a topic, and the producer and its session are disposed right
            // after the single send.
            using (MQProducer prod = newProducer(destino, DestinationType.Topic))
                prod.SendMessage(message);
        }
        public void SendMessage<T>(string destino, T message)
        {
            using (MQProducer prod = newProducer(destino, DestinationType.Topic))
                prod.SendMessage(message);
        }

    }
}
