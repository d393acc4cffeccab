/*
 * Wraps an NMS message consumer in a settable property so it can be shared.
 */
namespace ServidorBusNet.ServicoDbDispositivo.ActiveMQ
{
    using Apache.NMS;

    public class ConsumidorMQ
    {
        public IMessageConsumer Consumidor { get; set; }
    }
}
