/*
 * Maps LinhasEnlacesExclusao to LINHAS_ENLACES_EXCLUSAO, with CODIGO as a key the application
 * supplies and APAGADO as a required one-character column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlacesExclusaoMap : EntityTypeConfiguration<LinhasEnlacesExclusao>
    {
        public LinhasEnlacesExclusaoMap()
        {
            HasKey(t => t.CODIGO);

            // With None, EF sends whatever CODIGO holds on insert, so the caller must assign a
            // value that is not already in use.
            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            Property(t => t.APAGADO)
                .IsRequired().IsFixedLength().HasMaxLength(1);

            this.ToTable_FB_PG("LINHAS_ENLACES_EXCLUSAO");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.CODIGO_ENLACE).HasColumnName_FB_PG("CODIGO_ENLACE");
            Property(t => t.CODIGO_GRUPO).HasColumnName_FB_PG("CODIGO_GRUPO");
            Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
        }
    }
}
