/*
 * Binds a message callback to a Consumidor of the given type. The constructor wraps the callback
 * in an MQListener, starts the consumer's background connection, and registers SessaoIniciada.
 * That makes a topic consumer attach as soon as the session opens, on whichever thread reports it.
 */
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using System;

namespace ServidorBusNet.ServicoDbDispositivo.ActiveMQ
{
    public delegate void MQMessageListener(MensagemMQ message);

    public class ConsumidorMQHandler : IDisposable
    {
        MQListener listener;
        ConsumidorMQ consumidorListner = null;
        TipoMQ tipo = TipoMQ.TempoRealdbDispBusNet;
        Consumidor instanciaConsumidor = null;

        public ConsumidorMQHandler(
            MQMessageListener ProcessarMensagemRecebida, 
            TipoMQ tipo)
        {
            this.tipo = tipo;
            this.listener = new MQListener(ProcessarMensagemRecebida);
            this.instanciaConsumidor = Consumidor.CreateInstance(tipo);
            instanciaConsumidor.RegistrarOnConnectionSucced(SessaoIniciada);
        }

        void SessaoIniciada()
        {
            // Runs either on the Consumidor's connecting thread or on the constructor's thread,
            // when the session was already open at registration.
            consumidorListner = instanciaConsumidor.StartConsumerFromTopic(listener.Action);
        }

        public void Dispose()
        {
            // Disposes the Consumidor, which closes its session and connection.
            instanciaConsumidor.Dispose();
        }
    }
}
