using System.Collections.Generic;

namespace Dalnolia.Core.Persistence.Redis
{
    public interface IPersistenceRedis
    {
        bool IsConnected { get; }

        /// <summary>Campos do hash (HKEYS).</summary>
        List<string> GetAllHashKeys(string hashKey);

        /// <summary>Valores (JSON) dos campos do hash, na ordem dos campos (HMGET).</summary>
        List<string> GetValueFromHashKeys(string hashKey, string[] fields);

        /// <summary>Nova transação (MULTI/EXEC).</summary>
        RedisTransaction GetTransaction();
    }
}
