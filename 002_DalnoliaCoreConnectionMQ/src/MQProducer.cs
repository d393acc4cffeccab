/*
 * Sends text messages through the NMS producer and session it is given, either as a raw string or
 * as an object serialized to JSON, optionally with string message properties. Dispose closes and
 * disposes the session first and then the producer, so the instance should not send afterwards.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Apache.NMS;


namespace Dalnolia.Core.ConnectionMQ
{
    public class MQProducer : IDisposable
    {
        private IMessageProducer produtor;
        private ISession sessao;
        public MQProducer(IMessageProducer produtor, ISession sessao)
        {
            this.produtor = produtor;
            this.sessao = sessao;
        }

        public void Dispose()
        {
            sessao.Close();
            sessao.Dispose();
            produtor.Close();
            produtor.Dispose();
        }

        public void SendMessage(string msg)
        {
            ITextMessage message = produtor.CreateTextMessage();
            message.Text = msg;
            produtor.Send(message);
        }
        public void SendMessage<T>(T msg)
        {
            ITextMessage message = produtor.CreateTextMessage();
          
            var settings = new JsonSerializerSettings();
            // With Serialize, Json.NET writes a looping reference again instead of throwing on it.
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            message.Text = JsonConvert.SerializeObject(msg, settings);
        
            produtor.Send(message);
        }
        public void SendMessage<T>(T msg, Dictionary<string, string> properties)
        {
            var settings = new JsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            ITextMessage message = produtor.CreateTextMessage();
            // Each entry becomes a string message property, such as the "Funcao" key that
            // MensagemMQ.GetFuncao reads.
            foreach (KeyValuePair<string, string> par in properties)
            {
                message.Properties[par.Key] = par.Value;
            }
            // Formatting.None gives compact JSON, the same as the other overload's default.
            message.Text = JsonConvert.SerializeObject(msg, Formatting.None, settings);
            produtor.Send(message);
        }
    }
}
