/*
 * Lets mappings give table and column names once and get the case the configured provider expects:
 * upper case when the EntityContext connection string's provider name contains "FirebirdSql" in
 * any case, and lower case otherwise.
 */
using System;
using System.Configuration;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;


namespace DataAcces
{
    public static class MetodosExtensao
    {
        /// <summary>
        /// Retorna true se for firebird, false banco pgsql
        /// </summary>
        private static bool isFb => ConfigurationManager.ConnectionStrings["EntityContext"].ProviderName.IndexOf("FirebirdSql", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// The provider check runs again on every call; a missing EntityContext entry throws a
        /// NullReferenceException.
        /// </summary>
        public static PrimitivePropertyConfiguration HasColumnName_FB_PG(this PrimitivePropertyConfiguration property, String columnName)
        {
            return isFb ? property.HasColumnName(columnName.ToUpper()) : property.HasColumnName(columnName.ToLower());
        }

        public static EntityTypeConfiguration<T> ToTable_FB_PG<T>(this EntityTypeConfiguration<T> table, String tableName) where T : class
        {
            return isFb ? table.ToTable(tableName.ToUpper()) : table.ToTable(tableName.ToLower());
        }

    }
}
