/*
 * Maps LinhasEnlaceItinerariosCoordenadas onto LINHAS_ENLACES_ITINERARIOS, whose rows carry
 * latitude, longitude, distance, sequence and an optional CODIGOROTOGRAMA link. Unlike the other
 * maps here, its key is produced by the database. The relationship to LinhaRotograma is declared
 * so that Entity Framework can fill both navigation sides.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlaceItinerariosCoordenadasMap : EntityTypeConfiguration<LinhasEnlaceItinerariosCoordenadas>
    {
        public LinhasEnlaceItinerariosCoordenadasMap()
        {
            this.HasKey(t => new { t.CODIGO });
            // With Identity the database generates CODIGO on insert, and Entity Framework reads
            // the generated value back into the entity afterwards.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.CALCULA_TEMPO).IsRequired().IsFixedLength().HasMaxLength(1);
            this.Property(t => t.PROXIMO_TERMINAL_VISIVEL).IsRequired().IsFixedLength().HasMaxLength(1);

            this.ToTable_FB_PG("LINHAS_ENLACES_ITINERARIOS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOENLACE).HasColumnName_FB_PG("CODIGOENLACE");
            this.Property(t => t.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            this.Property(t => t.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
            this.Property(t => t.DISTANCIA).HasColumnName_FB_PG("DISTANCIA");
            this.Property(t => t.DISTANCIAPERCENTUAL).HasColumnName_FB_PG("DISTANCIAPERCENTUAL");
            this.Property(t => t.SEQUENCIA).HasColumnName_FB_PG("SEQUENCIA");
            this.Property(t => t.CODIGOROTOGRAMA).HasColumnName_FB_PG("CODIGOROTOGRAMA");
            this.Property(t => t.CALCULA_TEMPO).HasColumnName_FB_PG("CALCULA_TEMPO");
            this.Property(t => t.PROXIMO_TERMINAL_VISIVEL).HasColumnName_FB_PG("PROXIMO_TERMINAL_VISIVEL");

            // This relationship is optional, so CODIGOROTOGRAMA may be null and leave a coordinate
            // with no LINHAS_ROTOGRAMAS. A rotograma gathers the coordinates that point to it in
            // LINHAS_ENLACES_ITINERARIOS.
            this.HasOptional(t => t.LINHAS_ROTOGRAMAS)
                .WithMany(t => t.LINHAS_ENLACES_ITINERARIOS)
                .HasForeignKey(d => d.CODIGOROTOGRAMA);
        }
    }
}
