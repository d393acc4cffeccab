/*
 * Generic JSON envelope whose Mensagem property holds the payload returned by GetConteudo.
 */
namespace ServidorBusNet.ServicoDbDispositivo.ActiveMQ
{
    public class Pacote<T>
        where T : class
    {        
        public T Mensagem { get; set; }
    }
}
