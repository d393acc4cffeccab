/*
 * Wraps a received text message so its body can be read as raw text or as a JSON package whose
 * Mensagem member is returned. It also reads the Funcao message property as an enum value.
 */
using Apache.NMS;
using Newtonsoft.Json;

namespace Dalnolia.Core.ConnectionMQ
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

        public TObject GetConteudoNormal<TObject>() where TObject : class
        {
            Pacote<TObject> pacote = JsonConvert.DeserializeObject<Pacote<TObject>>(mensagem.Text);
            return pacote.Mensagem;
        }
        public TObject GetConteudo<TObject>() where TObject : class
        {
            return mensagem.Text.JsonToObject_MQ<Pacote<TObject>>().Mensagem;
        }

        public T1 GetFuncao<T1>() where T1 : struct, System.IConvertible
        {
            // Matching ignores case, and a name that is not in the enum makes Enum.Parse throw.
            return (T1)System.Enum.Parse(typeof(T1), mensagem.Properties["Funcao"].ToString(), true);
        }
    }
}
