/*
 * Maps RFID readings to RASTREAMENTO_HISTORICO_RFID and ties each one to a single row of the
 * tracking history mapped in RastreamentoHistoricoMap. The key CODIGO is generated by the database
 * as an identity.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class RastreamentoHistoricoRfidMap : EntityTypeConfiguration<RastreamentoHistoricoRfid>
    {
        public RastreamentoHistoricoRfidMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // RFID has no IsRequired, so it may be null, but non-null values are limited to ten
            // characters.
            this.Property(t => t.RFID)
                .HasMaxLength(10);

            // Table & Column Mappings
            this.ToTable_FB_PG("RASTREAMENTO_HISTORICO_RFID");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            // This is the foreign key used by the relationship at the end. HasRequired means every
            // RFID row must point to an existing history row. The parent reaches its RFID rows
            // through its RASTREAMENTO_HISTORICO_RFID_FIELD collection.
            this.Property(t => t.CODIGO_RASTREAMENTO_HISTORICO).HasColumnName_FB_PG("CODIGO_RASTREAMENTO_HISTORICO");
            this.Property(t => t.RFID).HasColumnName_FB_PG("RFID");

            // Relationships
            this.HasRequired(t => t.RASTREAMENTO_HISTORICO)
                .WithMany(t => t.RASTREAMENTO_HISTORICO_RFID_FIELD)
                .HasForeignKey(d => d.CODIGO_RASTREAMENTO_HISTORICO);

        }
    }
}
