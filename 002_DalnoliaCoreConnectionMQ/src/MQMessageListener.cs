namespace Dalnolia.Core.ConnectionMQ
{
    /// <summary>
    /// Callback signature that takes a received message wrapped as MensagemMQ.
    /// </summary>
    public delegate void MQMessageListener(MensagemMQ message);
}
