/*
 * Configures how Entity Framework maps LinhasTabelasAberturaPorta to
 * LINHAS_TABELAS_ABERTURA_PORTA. CODIGO is an identity key filled in by the database, and the
 * remaining four columns are mapped by name only, with no constraints or relationships.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using DataAcces.Entidades.Auxiliares;

namespace DataAcces.Mapping.Auxiliares
{
    public class LinhasTabelasAberturaPortaMap : EntityTypeConfiguration<LinhasTabelasAberturaPorta>
    {
        public LinhasTabelasAberturaPortaMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(pk => pk.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // Table & Column Mappings
            this.ToTable_FB_PG( "LINHAS_TABELAS_ABERTURA_PORTA");
            // Because CODIGO is an identity column, new rows leave it unset, and EF reads the
            // generated value back after insert.
            this.Property(c => c.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(c => c.CODIGO_LINHAS_TABELAS).HasColumnName_FB_PG("CODIGO_LINHAS_TABELAS");
            this.Property(c => c.DATA_HORA).HasColumnName_FB_PG("DATA_HORA");
            this.Property(c => c.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            this.Property(c => c.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
        }
    }
}
