/*
 * Adapts NMS message delivery to the program's MQMessageListener. OnMessage accepts only text
 * messages, wraps each one in a MensagemMQ and passes it on, and silently drops any other kind of
 * message.
 */
using Apache.NMS;
using System;

namespace ServidorBusNet.ServicoDbDispositivo.ActiveMQ
{
    public class MQListener
    {
        MQMessageListener processarMensagemRecebida;

        public MQListener(MQMessageListener acao)
        {
            this.processarMensagemRecebida = acao;
        }

        protected void OnMessage(IMessage receivedMsg)
        {
            var textMessage = receivedMsg as ITextMessage;
            if (textMessage != null)
            {
                processarMensagemRecebida(new MensagemMQ(textMessage));
            }
        }

        public Apache.NMS.MessageListener Action
        {
            get
            {
                // Each read builds a new delegate bound to this instance's OnMessage.
                return new MessageListener(OnMessage);
            }
        }
    }
}
