/*
 * Pairs a consumer with its session so that one Dispose releases both, disposing the consumer
 * before closing the session.
 */
using Apache.NMS;
using System;

namespace Dalnolia.Core.ConnectionMQ
{
    public class ConsumidorMQ:IDisposable
    {
        public IMessageConsumer Consumidor { get; set; }
        public ISession Sessao { get; set; }
        public void Dispose()
        {
            Consumidor.Dispose();
            if (Sessao != null) Sessao.Close();
        }
    }
}
