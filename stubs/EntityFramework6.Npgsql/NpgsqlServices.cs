// Substituto do provedor EF6 "EntityFramework6.Npgsql" (não servido pelo registro NuGet daqui): código próprio,
// com o manifesto dos tipos que os mapeamentos do ServidorBusNet usam e a geração de SQL do PostgreSQL para as
// consultas e gravações que os DAOs fazem. Conexões, comandos e parâmetros são os do Npgsql (NuGet).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace Npgsql
{
    public class NpgsqlServices : DbProviderServices
    {
        public static NpgsqlServices Instance { get; } = new NpgsqlServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var gerador = new GeradorSql(providerManifest);
            var comando = new NpgsqlCommand(gerador.Gerar(commandTree));
            foreach (KeyValuePair<string, TypeUsage> parametro in commandTree.Parameters)
                comando.Parameters.Add(new NpgsqlParameter { ParameterName = parametro.Key, DbType = GeradorSql.TipoDb(parametro.Value) });
            foreach (NpgsqlParameter parametro in gerador.Parametros)
                comando.Parameters.Add(parametro);
            return CreateCommandDefinition(comando);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // Gives a fixed token without looking at the connection, unlike the
            // EntityFramework6.Npgsql provider, which reads the token from the server version of
            // the connection it is given.
            return "9.5";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            // The manifest token is ignored here, so the same manifest is built whatever the
            // server version.
            return new NpgsqlProviderManifest();
        }
    }

    /// <summary>Tipos do PostgreSQL (NpgsqlProviderManifest.xml) e sua correspondência com os tipos do EDM.</summary>
    internal class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public NpgsqlProviderManifest()
            : base(XmlReader.Create(typeof(NpgsqlProviderManifest).Assembly.GetManifestResourceStream("Npgsql.NpgsqlProviderManifest.xml")))
        {
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Every request throws in this stub, unlike the EntityFramework6.Npgsql manifest,
            // which returns readers for the store schema definition and mapping.
            throw new NotSupportedException("NpgsqlProviderManifest: " + informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var primitivo = (PrimitiveType)storeType.EdmType;
            return Criar(PrimitiveType.GetEdmPrimitiveType(primitivo.PrimitiveTypeKind), storeType, primitivo.Name);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            string nome = NomeLoja(edmType);
            return Criar(StoreTypeNameToStorePrimitiveType[nome], edmType, nome);
        }

        /// <summary>O tipo com as facetas (tamanho, tamanho fixo) do tipo de origem; nomeLoja é o tipo do PostgreSQL.</summary>
        private static TypeUsage Criar(PrimitiveType tipo, TypeUsage origem, string nomeLoja)
        {
            switch (tipo.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    bool fixo = nomeLoja == "bpchar";
                    int? tamanho = nomeLoja == "text" ? null : Tamanho(origem);
                    return tamanho.HasValue
                        ? TypeUsage.CreateStringTypeUsage(tipo, true, fixo, tamanho.Value)
                        : TypeUsage.CreateStringTypeUsage(tipo, true, fixo);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(tipo, false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(tipo, null);
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(tipo, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(tipo);
            }
        }

        /// <summary>Nome do tipo do PostgreSQL para um tipo do EDM.</summary>
        internal static string NomeLoja(TypeUsage edmType)
        {
            var primitivo = (PrimitiveType)edmType.EdmType;
            switch (primitivo.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int32: return "int4";
                case PrimitiveTypeKind.Int64: return "int8";
                case PrimitiveTypeKind.Single: return "float4";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.Time: return "time";
                case PrimitiveTypeKind.Binary: return "bytea";
                case PrimitiveTypeKind.String:
                    Facet fixo;
                    if (edmType.Facets.TryGetValue(FixedLengthFacetName, false, out fixo) && fixo.Value is bool && (bool)fixo.Value)
                        return "bpchar";
                    return Tamanho(edmType).HasValue ? "varchar" : "text";
                default: throw new NotSupportedException("Tipo sem correspondência no PostgreSQL: " + primitivo.Name);
            }
        }

        private static int? Tamanho(TypeUsage tipo)
        {
            Facet tamanho;
            if (tipo.Facets.TryGetValue(MaxLengthFacetName, false, out tamanho) && !tamanho.IsUnbounded && tamanho.Value is int)
                return (int)tamanho.Value;
            return null;
        }
    }
}
