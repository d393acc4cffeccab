/*
 * Runs SQL straight against the PostgreSQL database named by the "EntityContext" connection string
 * so tests can seed rows and read results back. Every call opens its own connection and disposes
 * it before returning, so no connection or transaction is shared between calls. Inserir also reads
 * information_schema to fill NOT NULL columns the caller left out.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Npgsql;

namespace ServidorBusNet.Tests
{
    /// <summary>SQL direto no banco do EntityContext (a connection string do App.config), para montar e conferir dados.</summary>
    public static class Banco
    {
        private static string Conexao
        {
            // Read again on every call; if App.config has no "EntityContext" entry, the indexer
            // yields null and this line throws.
            get { return ConfigurationManager.ConnectionStrings["EntityContext"].ConnectionString; }
        }

        /// <summary>
        /// The text may hold several statements separated by semicolons, as the tests' DELETE and
        /// UPDATE batches do.
        /// </summary>
        public static void Executar(string sql)
        {
            using (var conexao = new NpgsqlConnection(Conexao))
            {
                conexao.Open();
                using (var comando = new NpgsqlCommand(sql, conexao)) comando.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// INSERT com as colunas do objeto anônimo; as colunas obrigatórias que ele não traz recebem
        /// 'F' (char), 0 (números), now() (datas) ou '' (texto).
        /// </summary>
        public static void Inserir(string tabela, object valores)
        {
            // Each property name, lowercased, becomes both the column name and the parameter name;
            // null property values are kept and sent as NULL below.
            var colunas = valores.GetType().GetProperties().ToDictionary(p => p.Name.ToLower(), p => p.GetValue(valores, null));
            using (var conexao = new NpgsqlConnection(Conexao))
            {
                conexao.Open();
                var obrigatorias = new List<KeyValuePair<string, string>>();
                // Lists only the columns an INSERT would fail without: NOT NULL, with no default
                // and not identity.
                using (var comando = new NpgsqlCommand("SELECT column_name, data_type FROM information_schema.columns WHERE table_name = @t "
                    + "AND is_nullable = 'NO' AND column_default IS NULL AND is_identity = 'NO'", conexao))
                {
                    comando.Parameters.AddWithValue("t", tabela);
                    using (var leitor = comando.ExecuteReader())
                        while (leitor.Read()) obrigatorias.Add(new KeyValuePair<string, string>(leitor.GetString(0), leitor.GetString(1)));
                }
                // Only columns the object lacks get a default. The exact "character" test must
                // come before StartsWith("character"): fixed char gets "F", while "character
                // varying" gets "". "timestamp…" types get DateTime.Now, text gets "", and every
                // other type gets the int 0.
                foreach (var coluna in obrigatorias.Where(c => !colunas.ContainsKey(c.Key)))
                    colunas[coluna.Key] = coluna.Value == "character" ? "F" : coluna.Value.StartsWith("timestamp") ? (object)System.DateTime.Now
                        : coluna.Value == "text" || coluna.Value.StartsWith("character") ? (object)"" : 0;

                string sql = "INSERT INTO " + tabela + " (" + string.Join(", ", colunas.Keys) + ") VALUES (" + string.Join(", ", colunas.Keys.Select(c => "@" + c)) + ")";
                using (var comando = new NpgsqlCommand(sql, conexao))
                {
                    // DBNull.Value is how ADO.NET expresses SQL NULL for a parameter.
                    foreach (var coluna in colunas) comando.Parameters.AddWithValue(coluna.Key, coluna.Value ?? System.DBNull.Value);
                    comando.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row. PostgreSQL count(*) is bigint, which is why
        /// callers pass the result through Convert.ToInt64.
        /// </summary>
        public static object Valor(string sql)
        {
            using (var conexao = new NpgsqlConnection(Conexao))
            {
                conexao.Open();
                using (var comando = new NpgsqlCommand(sql, conexao)) return comando.ExecuteScalar();
            }
        }
    }
}
