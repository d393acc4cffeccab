/*
 * Wraps a received NMS text message whose JSON body is a Pacote envelope carrying the payload in
 * Mensagem, and whose "Funcao" property names an enum value; TipoMQ keeps a name string in its
 * Description, readable through Descricao.
 */
namespace ServidorBusNet.ServicoDbDispositivo.ActiveMQ
{
    using Apache.NMS;
    using System;
    using System.ComponentModel;

    public class MensagemMQ
    {
        readonly ITextMessage mensagem;

        public MensagemMQ(ITextMessage mensagem)
        {            
            this.mensagem = mensagem;
        }

        public string GetConteudoCru()
        {
            return this.mensagem.Text;
        }

        public TObject GetConteudo<TObject>() where TObject : class
        {
            var pacote = this.mensagem.Text.JsonToObject<Pacote<TObject>>();
            return pacote.Mensagem;
        }

        public T1 GetFuncao<T1>() where T1 : struct, IConvertible
        {
            // Parsing ignores case, so a "Funcao" value of "temporealdbdispbusnet" yields
            // TipoMQ.TempoRealdbDispBusNet.
            return (T1)Enum.Parse(typeof(T1), mensagem.Properties["Funcao"].ToString(),true);
        }
    }

    public enum TipoMQ
    {
        [Description("bribenor.Bridge.TempoReal.dbDispBusNet")]
        TempoRealdbDispBusNet
    }
}
