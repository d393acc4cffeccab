/*
 * Maps LinhasEnlacesDesvios onto LINHAS_ENLACES_DESVIOS with a CODIGO key the application assigns,
 * a required one-character APAGADO flag and a DESCRICAO of up to 64 characters. No relationships
 * are declared, so CODIGO_ENLACE and the point codes are plain columns with no navigation
 * properties.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlacesDesviosMap : EntityTypeConfiguration<LinhasEnlacesDesvios>
    {
        public LinhasEnlacesDesviosMap()
        {
            this.HasKey(t => new {t.CODIGO });

            // None means the database does not generate CODIGO, so each new row needs its key set
            // before saving.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(t => t.APAGADO).IsRequired().IsFixedLength().HasMaxLength(1);
            this.Property(t => t.DESCRICAO).HasMaxLength(64);

            this.ToTable_FB_PG("LINHAS_ENLACES_DESVIOS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_ENLACE).HasColumnName_FB_PG("CODIGO_ENLACE");
            this.Property(t => t.CODIGO_PONTO_INICIAL).HasColumnName_FB_PG("CODIGO_PONTO_INICIAL");
            this.Property(t => t.CODIGO_PONTO_FINAL).HasColumnName_FB_PG("CODIGO_PONTO_FINAL");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
        }
    }
}
