// Substituto do cliente Apache.NMS: código próprio, com apenas os membros que o ServidorBusNet usa
// (002_DalnoliaCoreConnectionMQ e 006 ServicoDbDispositivo). Fala STOMP 1.2 sobre TCP com o ActiveMQ.
using System;

namespace Apache.NMS
{
    public delegate void ExceptionListener(Exception exception);
    public delegate void ConnectionInterruptedListener();
    public delegate void ConnectionResumedListener();
    public delegate void MessageListener(IMessage message);

    /// <summary>
    /// Only AutoAcknowledge exists in this stub. The real enum also has DupsOkAcknowledge,
    /// ClientAcknowledge, Transactional and IndividualAcknowledge.
    /// </summary>
    public enum AcknowledgementMode { AutoAcknowledge }

    public enum DestinationType { Queue, Topic }

    public interface IDestination { }

    public interface IPrimitiveMap
    {
        object this[string key] { get; set; }
    }

    public interface IMessage
    {
        IPrimitiveMap Properties { get; }
    }

    public interface ITextMessage : IMessage
    {
        string Text { get; set; }
    }

    public interface IConnection : IDisposable
    {
        event ExceptionListener ExceptionListener;
        event ConnectionInterruptedListener ConnectionInterruptedListener;
        event ConnectionResumedListener ConnectionResumedListener;
        void Start();
        bool IsStarted { get; }
        ISession CreateSession(AcknowledgementMode acknowledgementMode);
    }

    public interface ISession : IDisposable
    {
        IMessageConsumer CreateConsumer(IDestination destination);
        IMessageProducer CreateProducer(IDestination destination);
        void Close();
    }

    public interface IMessageConsumer : IDisposable
    {
        event MessageListener Listener;
    }

    public interface IMessageProducer : IDisposable
    {
        ITextMessage CreateTextMessage();
        void Send(IMessage message);
        void Close();
    }
}

namespace Apache.NMS.Util
{
    public static class SessionUtil
    {
        /// <summary>Destino pelo nome, do tipo dado.</summary>
        public static IDestination GetDestination(ISession session, string destinationName, DestinationType destinationType)
        {
            // The session argument is ignored. The real NMS asks the session for the queue or
            // topic.
            return new Stomp.Destino(destinationType, destinationName);
        }
    }
}
