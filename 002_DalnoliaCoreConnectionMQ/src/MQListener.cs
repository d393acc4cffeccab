/*
 * Adapts a callback that takes MensagemMQ to the NMS message listener delegate. Only text messages
 * reach the callback, and other message types are dropped silently.
 */
using Apache.NMS;

namespace Dalnolia.Core.ConnectionMQ
{
    public class MQListener
    {
        private readonly MQMessageListener processarMensagemRecebida;
        public MQListener(MQMessageListener acao)
        {
            this.processarMensagemRecebida = acao;
        }
        protected void OnMessage(IMessage receivedMsg)
        {
            ITextMessage message = receivedMsg as ITextMessage;
            if (message != null)
            {
                processarMensagemRecebida(new MensagemMQ(message));
            }
        }
        public MessageListener Action
        {
            get
            {
                // Each read builds a new delegate, but it matches earlier ones by target and
                // method, so removal still works.
                return new MessageListener(OnMessage);
            }
        }
    }
}
