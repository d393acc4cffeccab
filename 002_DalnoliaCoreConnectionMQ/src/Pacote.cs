namespace Dalnolia.Core.ConnectionMQ
{
    /// <summary>
    /// Envelope whose Mensagem member holds the payload that MensagemMQ.GetConteudo unwraps.
    /// </summary>
    public class Pacote <T>where T:class
    {
        public T Mensagem { get; set; }
    }
}
