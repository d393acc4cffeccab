/*
 * Maps TabelasVerticais to TABELAS_VERTICAIS. Each row has a key, a company code and two
 * one-character required flags.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class TabelasVerticaisMap : EntityTypeConfiguration<TabelasVerticais>
    {
        /// <summary>
        /// CODIGO uses DatabaseGeneratedOption.None, so the application supplies the key on insert,
        /// not the database.
        /// </summary>
        public TabelasVerticaisMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // APAGADO and PONTO_ONIBUS are both fixed one-character, non-null columns. Null or
            // multi-character values fail EF validation.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.PONTO_ONIBUS)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("TABELAS_VERTICAIS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_EMPRESA).HasColumnName_FB_PG("CODIGO_EMPRESA");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.PONTO_ONIBUS).HasColumnName_FB_PG("PONTO_ONIBUS");
        }
    }
}
