using System.Threading.Tasks;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace Dalnolia.Core.Persistence.Redis
{
    /// <summary>
    /// Comandos acumulados numa transação do Redis; só vão ao servidor em ExecuteTransaction.
    /// </summary>
    public class RedisTransaction
    {
        /// <summary>
        /// Commands queued here return tasks that complete only after ExecuteTransaction; awaiting
        /// one of them before that never finishes.
        /// </summary>
        private readonly ITransaction _transacao;

        public RedisTransaction(ITransaction transacao)
        {
            _transacao = transacao;
        }

        /// <summary>Grava o valor como JSON no campo do hash.</summary>
        public Task<bool> HashSetAsync<T>(string key, string field, T value)
        {
            return _transacao.HashSetAsync(key, field, JsonConvert.SerializeObject(value));
        }

        public Task<bool> HashDeleteAsync(string key, string field)
        {
            return _transacao.HashDeleteAsync(key, field);
        }

        public Task<bool> KeyDeleteAsync(string key)
        {
            return _transacao.KeyDeleteAsync(key);
        }

        /// <summary>
        /// Sends every queued command at once; false means the transaction was not committed.
        /// </summary>
        public bool ExecuteTransaction()
        {
            return _transacao.Execute();
        }
    }
}
