using System.Collections.Generic;
using System.Linq;
using ServidorBusNet.Config;
using StackExchange.Redis;

namespace Dalnolia.Core.Persistence.Redis
{
    /// <summary>
    /// Acesso ao Redis configurado em Cfg.Redis (IpRedis, PortRedis, PassRedis, dbRedis).
    /// Não falha se o Redis estiver fora do ar: a conexão é refeita sozinha e IsConnected diz quando está pronta.
    /// </summary>
    public class PersistenceRedis : IPersistenceRedis
    {
        private readonly ConnectionMultiplexer _conexao;

        public PersistenceRedis()
        {
            var opcoes = new ConfigurationOptions
            {
                Password = Cfg.Redis.Pass,
                DefaultDatabase = Cfg.Redis.db,
                AbortOnConnectFail = false
            };
            opcoes.EndPoints.Add(Cfg.Redis.Ip ?? "127.0.0.1", Cfg.Redis.Port == 0 ? 6379 : Cfg.Redis.Port);
            _conexao = ConnectionMultiplexer.Connect(opcoes);
        }

        public bool IsConnected
        {
            get { return _conexao.IsConnected; }
        }

        private IDatabase Banco
        {
            get { return _conexao.GetDatabase(); }
        }

        public List<string> GetAllHashKeys(string hashKey)
        {
            return Banco.HashKeys(hashKey).Select(x => (string)x).ToList();
        }

        public List<string> GetValueFromHashKeys(string hashKey, string[] fields)
        {
            return Banco.HashGet(hashKey, fields.Select(x => (RedisValue)x).ToArray()).Select(x => (string)x).ToList();
        }

        public RedisTransaction GetTransaction()
        {
            return new RedisTransaction(Banco.CreateTransaction());
        }
    }
}
