// Substituto do cliente Apache.NMS: a conexão STOMP 1.2 sobre TCP (código próprio).
// URIs aceitas: "tcp://host:porta", "stomp://host:porta" e "failover:(uri)"; com failover,
// Start() espera o broker subir e uma conexão perdida é refeita (Interrupted / Resumed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Apache.NMS.ActiveMQ
{
    public class ConnectionFactory
    {
        private readonly string brokerUri;

        public ConnectionFactory(string brokerUri) { this.brokerUri = brokerUri; }

        public IConnection CreateConnection() { return new Stomp.ConexaoStomp(brokerUri); }
    }
}

namespace Apache.NMS.Stomp
{
    internal class Destino : IDestination
    {
        public readonly DestinationType Tipo;
        public readonly string Nome;
        public Destino(DestinationType tipo, string nome) { Tipo = tipo; Nome = nome; }
        public string Caminho { get { return (Tipo == DestinationType.Topic ? "/topic/" : "/queue/") + Nome; } }
    }

    internal class Quadro
    {
        public string Comando;
        public readonly Dictionary<string, string> Cabecalhos = new Dictionary<string, string>();
        public string Corpo = "";
        public string Cabecalho(string nome) { string v; return Cabecalhos.TryGetValue(nome, out v) ? v : null; }
    }

    internal class MapaPropriedades : IPrimitiveMap
    {
        internal readonly Dictionary<string, object> Valores = new Dictionary<string, object>();
        public object this[string key]
        {
            get { object v; return Valores.TryGetValue(key, out v) ? v : null; }
            set { Valores[key] = value; }
        }
    }

    internal class MensagemTexto : ITextMessage
    {
        private readonly MapaPropriedades propriedades = new MapaPropriedades();
        public string Text { get; set; }
        public IPrimitiveMap Properties { get { return propriedades; } }
        internal MapaPropriedades Mapa { get { return propriedades; } }
    }

    internal class ConexaoStomp : IConnection
    {
        private readonly Uri endereco;
        private readonly bool failover;
        private readonly object travaEscrita = new object();
        private readonly Dictionary<string, ConsumidorStomp> assinaturas = new Dictionary<string, ConsumidorStomp>();
        private readonly Dictionary<string, ManualResetEvent> recibos = new Dictionary<string, ManualResetEvent>();
        private TcpClient cliente;
        private Stream saida;
        private volatile bool iniciada;
        private volatile bool fechada;
        private int proximoId;

        public event ExceptionListener ExceptionListener;
        public event ConnectionInterruptedListener ConnectionInterruptedListener;
        public event ConnectionResumedListener ConnectionResumedListener;

        public ConexaoStomp(string uri)
        {
            string texto = uri.Trim();
            failover = texto.StartsWith("failover:", StringComparison.OrdinalIgnoreCase);
            endereco = new Uri(failover ? texto.Substring(9).Trim('(', ')') : texto);
        }

        public bool IsStarted { get { return iniciada; } }

        public void Start()
        {
            if (iniciada) return;
            while (true)
            {
                try { Conectar(); break; }
                catch (Exception) { if (!failover || fechada) throw; Thread.Sleep(1000); }
            }
            iniciada = true;
        }

        /// <summary>
        /// The acknowledgement mode is ignored and every subscription is sent with ack:auto. The
        /// real connection builds the session with the mode that was asked for.
        /// </summary>
        public ISession CreateSession(AcknowledgementMode acknowledgementMode) { return new SessaoStomp(this); }

        /// <summary>
        /// Unlike the real connection, whose Close also closes its sessions and consumers, this
        /// only sends DISCONNECT and drops the socket. Entries in the subscription table stay.
        /// </summary>
        public void Dispose()
        {
            if (fechada) return;
            fechada = true;
            try { Escrever("DISCONNECT", new Dictionary<string, string>(), null); } catch (Exception) { }
            if (cliente != null) cliente.Close();
            iniciada = false;
        }

        #region Conexão e leitura
        private void Conectar()
        {
            TcpClient novo = new TcpClient();
            try
            {
                novo.Connect(endereco.Host, endereco.Port);
                Stream rede = novo.GetStream();
                Stream entrada = new BufferedStream(rede);
                EscreverQuadro(rede, "CONNECT", new Dictionary<string, string> { { "accept-version", "1.2" }, { "host", "/" }, { "heart-beat", "0,0" } }, null);
                Quadro resposta = LerQuadro(entrada);
                if (resposta.Comando != "CONNECTED")
                    throw new IOException("STOMP recusou a conexão: " + resposta.Cabecalho("message"));
                lock (travaEscrita) { cliente = novo; saida = rede; }
                Thread leitor = new Thread(() => Ler(entrada)) { IsBackground = true, Name = "STOMP leitor" };
                leitor.Start();
            }
            catch (Exception) { novo.Close(); throw; }
        }

        private void Ler(Stream entrada)
        {
            Exception perda;
            try
            {
                while (!fechada) Tratar(LerQuadro(entrada));
                return;
            }
            catch (Exception ex)
            {
                perda = ex;
            }
            // fora do catch, para que um Abort (descarga do AppDomain) interrompa as tentativas de reconexão
            if (!fechada && !(perda is ThreadAbortException)) Perdida(perda);
        }

        private void Perdida(Exception ex)
        {
            ConnectionInterruptedListener?.Invoke();
            if (!failover) { iniciada = false; ExceptionListener?.Invoke(ex); return; }
            while (!fechada)
            {
                Thread.Sleep(1000);
                try
                {
                    Conectar();
                    lock (assinaturas)
                        foreach (ConsumidorStomp c in assinaturas.Values) EnviarAssinatura(c, null);
                    ConnectionResumedListener?.Invoke();
                    return;
                }
                catch (Exception) { }
            }
        }

        private void Tratar(Quadro quadro)
        {
            if (quadro.Comando == "MESSAGE")
            {
                ConsumidorStomp consumidor;
                lock (assinaturas) assinaturas.TryGetValue(quadro.Cabecalho("subscription") ?? "", out consumidor);
                if (consumidor == null) return;
                var mensagem = new MensagemTexto { Text = quadro.Corpo };
                foreach (var cabecalho in quadro.Cabecalhos) mensagem.Mapa.Valores[cabecalho.Key] = cabecalho.Value;
                consumidor.Entregar(mensagem);
            }
            else if (quadro.Comando == "RECEIPT")
            {
                ManualResetEvent evento;
                lock (recibos) recibos.TryGetValue(quadro.Cabecalho("receipt-id") ?? "", out evento);
                if (evento != null) evento.Set();
            }
            else if (quadro.Comando == "ERROR")
            {
                ExceptionListener?.Invoke(new IOException("STOMP: " + quadro.Cabecalho("message") + " " + quadro.Corpo));
            }
        }
        #endregion

        #region Assinaturas e envio
        internal ConsumidorStomp Assinar(Destino destino)
        {
            var consumidor = new ConsumidorStomp(this, "sub-" + Interlocked.Increment(ref proximoId), destino);
            lock (assinaturas) assinaturas[consumidor.Id] = consumidor;
            string recibo = "rec-" + Interlocked.Increment(ref proximoId);
            using (var evento = new ManualResetEvent(false))
            {
                lock (recibos) recibos[recibo] = evento;
                EnviarAssinatura(consumidor, recibo);
                evento.WaitOne(10000); // o broker confirma a assinatura antes de devolver o consumidor
                lock (recibos) recibos.Remove(recibo);
            }
            return consumidor;
        }

        private void EnviarAssinatura(ConsumidorStomp consumidor, string recibo)
        {
            var cabecalhos = new Dictionary<string, string> { { "id", consumidor.Id }, { "destination", consumidor.Destino.Caminho }, { "ack", "auto" } };
            if (recibo != null) cabecalhos["receipt"] = recibo;
            Escrever("SUBSCRIBE", cabecalhos, null);
        }

        internal void Cancelar(ConsumidorStomp consumidor)
        {
            lock (assinaturas) assinaturas.Remove(consumidor.Id);
            if (!fechada) Escrever("UNSUBSCRIBE", new Dictionary<string, string> { { "id", consumidor.Id } }, null);
        }

        internal void Enviar(Destino destino, MensagemTexto mensagem)
        {
            var cabecalhos = new Dictionary<string, string>();
            foreach (var propriedade in mensagem.Mapa.Valores)
                if (propriedade.Value != null) cabecalhos[propriedade.Key] = propriedade.Value.ToString();
            cabecalhos["destination"] = destino.Caminho;
            // sem content-length: o ActiveMQ entrega como TextMessage também aos clientes OpenWire
            Escrever("SEND", cabecalhos, mensagem.Text ?? "");
        }

        private void Escrever(string comando, Dictionary<string, string> cabecalhos, string corpo)
        {
            lock (travaEscrita)
            {
                if (saida == null) throw new IOException("STOMP: conexão não iniciada");
                EscreverQuadro(saida, comando, cabecalhos, corpo);
            }
        }
        #endregion

        #region Quadros STOMP
        private static void EscreverQuadro(Stream stream, string comando, Dictionary<string, string> cabecalhos, string corpo)
        {
            var texto = new StringBuilder(comando).Append('\n');
            foreach (var cabecalho in cabecalhos)
            {
                if (comando == "CONNECT") texto.Append(cabecalho.Key).Append(':').Append(cabecalho.Value).Append('\n');
                else texto.Append(Escapar(cabecalho.Key)).Append(':').Append(Escapar(cabecalho.Value)).Append('\n');
            }
            texto.Append('\n').Append(corpo).Append('\0');
            byte[] bytes = Encoding.UTF8.GetBytes(texto.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static Quadro LerQuadro(Stream stream)
        {
            var quadro = new Quadro();
            string linha;
            do { linha = LerLinha(stream); } while (linha.Length == 0); // linhas vazias são heart-beats
            quadro.Comando = linha;
            while ((linha = LerLinha(stream)).Length > 0)
            {
                int separador = linha.IndexOf(':');
                string nome = Desescapar(linha.Substring(0, separador));
                if (!quadro.Cabecalhos.ContainsKey(nome)) quadro.Cabecalhos[nome] = Desescapar(linha.Substring(separador + 1));
            }
            var corpo = new MemoryStream();
            string tamanho = quadro.Cabecalho("content-length");
            if (tamanho != null)
            {
                byte[] bytes = new byte[int.Parse(tamanho)];
                for (int lidos = 0; lidos < bytes.Length; )
                {
                    int n = stream.Read(bytes, lidos, bytes.Length - lidos);
                    if (n <= 0) throw new EndOfStreamException();
                    lidos += n;
                }
                corpo.Write(bytes, 0, bytes.Length);
                LerByte(stream); // o NUL final
            }
            else
            {
                int b;
                while ((b = LerByte(stream)) != 0) corpo.WriteByte((byte)b);
            }
            quadro.Corpo = Encoding.UTF8.GetString(corpo.ToArray());
            return quadro;
        }

        private static string LerLinha(Stream stream)
        {
            var linha = new MemoryStream();
            int b;
            while ((b = LerByte(stream)) != '\n') linha.WriteByte((byte)b);
            return Encoding.UTF8.GetString(linha.ToArray()).TrimEnd('\r');
        }

        private static int LerByte(Stream stream)
        {
            int b = stream.ReadByte();
            if (b < 0) throw new EndOfStreamException("STOMP: conexão fechada");
            return b;
        }

        private static string Escapar(string valor)
        {
            return valor.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace(":", "\\c");
        }

        private static string Desescapar(string valor)
        {
            if (valor.IndexOf('\\') < 0) return valor;
            var texto = new StringBuilder();
            for (int i = 0; i < valor.Length; i++)
            {
                char c = valor[i];
                if (c != '\\' || i + 1 == valor.Length) { texto.Append(c); continue; }
                char s = valor[++i];
                texto.Append(s == 'n' ? '\n' : s == 'r' ? '\r' : s == 'c' ? ':' : s);
            }
            return texto.ToString();
        }
        #endregion
    }

    internal class SessaoStomp : ISession
    {
        private readonly ConexaoStomp conexao;
        private readonly List<ConsumidorStomp> consumidores = new List<ConsumidorStomp>();

        public SessaoStomp(ConexaoStomp conexao) { this.conexao = conexao; }

        public IMessageConsumer CreateConsumer(IDestination destination)
        {
            ConsumidorStomp consumidor = conexao.Assinar((Destino)destination);
            lock (consumidores) consumidores.Add(consumidor);
            return consumidor;
        }

        public IMessageProducer CreateProducer(IDestination destination) { return new ProdutorStomp(conexao, (Destino)destination); }

        public void Close()
        {
            lock (consumidores)
            {
                foreach (ConsumidorStomp consumidor in consumidores.ToList()) consumidor.Dispose();
                consumidores.Clear();
            }
        }

        public void Dispose() { Close(); }
    }

    internal class ConsumidorStomp : IMessageConsumer
    {
        private readonly ConexaoStomp conexao;
        private readonly Queue<IMessage> pendentes = new Queue<IMessage>();
        private MessageListener ouvintes;
        private bool fechado;
        public readonly string Id;
        public readonly Destino Destino;

        public ConsumidorStomp(ConexaoStomp conexao, string id, Destino destino) { this.conexao = conexao; Id = id; Destino = destino; }

        /// <summary>Mensagens que chegam antes do primeiro ouvinte ficam guardadas e são entregues a ele.</summary>
        public event MessageListener Listener
        {
            add
            {
                lock (pendentes)
                {
                    ouvintes += value;
                    while (pendentes.Count > 0) Chamar(value, pendentes.Dequeue());
                }
            }
            remove { lock (pendentes) ouvintes -= value; }
        }

        /// <summary>
        /// Listeners run on the connection's single reader thread, under this consumer's lock, so a
        /// slow listener holds up every subscription. The real client dispatches through a
        /// per-session executor instead.
        /// </summary>
        internal void Entregar(IMessage mensagem)
        {
            lock (pendentes)
            {
                if (ouvintes == null) pendentes.Enqueue(mensagem);
                else Chamar(ouvintes, mensagem);
            }
        }

        private static void Chamar(MessageListener ouvinte, IMessage mensagem)
        {
            try { ouvinte(mensagem); }
            catch (Exception ex) { Console.Error.WriteLine("Apache.NMS (STOMP): erro no ouvinte: " + ex); }
        }

        public void Dispose()
        {
            if (fechado) return;
            fechado = true;
            try { conexao.Cancelar(this); } catch (Exception) { }
        }
    }

    internal class ProdutorStomp : IMessageProducer
    {
        private readonly ConexaoStomp conexao;
        private readonly Destino destino;

        public ProdutorStomp(ConexaoStomp conexao, Destino destino) { this.conexao = conexao; this.destino = destino; }

        public ITextMessage CreateTextMessage() { return new MensagemTexto(); }

        /// <summary>
        /// Only messages from CreateTextMessage work. Any other IMessage fails the cast, while the
        /// real producer sends any message type.
        /// </summary>
        public void Send(IMessage message) { conexao.Enviar(destino, (MensagemTexto)message); }

        /// <summary>
        /// Close and Dispose do nothing here. The real producer releases itself at the broker.
        /// </summary>
        public void Close() { }

        public void Dispose() { }
    }
}
