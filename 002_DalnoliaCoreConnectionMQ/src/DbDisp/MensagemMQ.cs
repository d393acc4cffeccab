/*
 * Wraps a received NMS text message so the raw body can be read, a JSON body in a Pacote envelope
 * unwrapped, or the "Funcao" property parsed case-insensitively into an enum.
 */
using Apache.NMS;

namespace Dalnolia.Core.ConnectionMQ.DbDisp
{
   public class MensagemMQ
    {
        private readonly ITextMessage mensagem;
        public MensagemMQ(ITextMessage mensagem)
        {
            this.mensagem = mensagem;
        }

        public string GetConteudoCru()
        {
            return mensagem.Text;
        }
        public TObject GetConteudo<TObject>() where TObject : class
        {
            // An empty body makes JsonToObject return null, so reading Mensagem throws.
            return mensagem.Text.JsonToObject<Pacote<TObject>>().Mensagem;
        }

        public T1 GetFuncao<T1>() where T1 : struct, System.IConvertible
        {
            return (T1)System.Enum.Parse(typeof(T1), mensagem.Properties["Funcao"].ToString(), true);
        }
    }
}
