using System.Configuration;
using Npgsql;

namespace ServidorBusNet.Tests
{
    /// <summary>SQL direto no banco do EntityContext (a connection string do App.config), para montar e conferir dados.</summary>
    public static class Banco
    {
        private static string Conexao
        {
            get { return ConfigurationManager.ConnectionStrings["EntityContext"].ConnectionString; }
        }

        public static void Executar(string sql)
        {
            using (var conexao = new NpgsqlConnection(Conexao))
            {
                conexao.Open();
                using (var comando = new NpgsqlCommand(sql, conexao)) comando.ExecuteNonQuery();
            }
        }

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
