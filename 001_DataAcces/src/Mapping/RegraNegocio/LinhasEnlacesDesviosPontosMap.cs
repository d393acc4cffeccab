/*
 * Maps LinhasEnlacesDesviosPontos onto LINHAS_ENL_DESV_PONTOS, whose rows hold coordinates,
 * distances and a sequence under a CODIGO_DESVIO column. Each point may be linked to a
 * LinhaRotograma. The key is assigned by the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlacesDesviosPontosMap : EntityTypeConfiguration<LinhasEnlacesDesviosPontos>
    {
        public LinhasEnlacesDesviosPontosMap()
        {
            this.HasKey(t => new {t.CODIGO });
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.ToTable_FB_PG("LINHAS_ENL_DESV_PONTOS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_DESVIO).HasColumnName_FB_PG("CODIGO_DESVIO");
            this.Property(t => t.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            this.Property(t => t.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
            this.Property(t => t.DISTANCIA).HasColumnName_FB_PG("DISTANCIA");
            this.Property(t => t.DISTANCIA_PERCENTUAL).HasColumnName_FB_PG("DISTANCIA_PERCENTUAL");
            this.Property(t => t.SEQUENCIA).HasColumnName_FB_PG("SEQUENCIA");
            this.Property(t => t.CODIGO_ROTOGRAMA).HasColumnName_FB_PG("CODIGO_ROTOGRAMA");
            // CALCULA_TEMPO has no fixed-length or required setting here, unlike the column of the
            // same name in the coordinate map, so its shape comes from its property type.
            this.Property(t => t.CALCULA_TEMPO).HasColumnName_FB_PG("CALCULA_TEMPO");

            // CODIGO_ROTOGRAMA is the optional foreign key. The LINHAS_ENL_DESV_PONTOS collection
            // on the rotograma lists the points that reference it.
            this.HasOptional(t => t.LINHAS_ROTOGRAMAS)
                .WithMany(t => t.LINHAS_ENL_DESV_PONTOS)
                .HasForeignKey(d => d.CODIGO_ROTOGRAMA);
        }
    }
}
