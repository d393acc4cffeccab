/*
 * Maps LinhasEnlacesPontosOnibus to the LINHAS_ENLACES_PONTOS_ONIBUS table, keyed by a
 * database-generated CODIGO, with each property sent to the column of the same name.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlacesPontosOnibusMap : EntityTypeConfiguration<LinhasEnlacesPontosOnibus>
    {
        public LinhasEnlacesPontosOnibusMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_ENLACES_PONTOS_ONIBUS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            // CODIGOENLACE and CODIGOGRUPOENTIDADE are mapped as plain values with no underscore
            // in their names, unlike the keys in the other maps, and no navigation or foreign key
            // is declared for them.
            this.Property(t => t.CODIGOENLACE).HasColumnName_FB_PG("CODIGOENLACE");
            this.Property(t => t.CODIGOGRUPOENTIDADE).HasColumnName_FB_PG("CODIGOGRUPOENTIDADE");
            // SEQUENCIA, DISTANCIA and DISTANCIA_PERCENTUAL have no facet calls, so their
            // nullability and precision follow the property types.
            this.Property(t => t.SEQUENCIA).HasColumnName_FB_PG("SEQUENCIA");
            this.Property(t => t.DISTANCIA).HasColumnName_FB_PG("DISTANCIA");
            this.Property(t => t.DISTANCIA_PERCENTUAL).HasColumnName_FB_PG("DISTANCIA_PERCENTUAL");
        }
    }
}
