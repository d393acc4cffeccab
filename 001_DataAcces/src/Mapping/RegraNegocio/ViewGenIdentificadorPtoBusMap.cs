/*
 * Maps ViewGenIdentificadorPtoBus to VIEW_BUS_NET_NEXT_ID_PTO_ONIBUS through ToTable_FB_PG,
 * exposing a single CODIGO column.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class ViewGenIdentificadorPtoBusMap : EntityTypeConfiguration<ViewGenIdentificadorPtoBus>
    {
        /// <summary>
        /// EF requires a key on every entity, so CODIGO is declared as the key even though it is
        /// the only column.
        /// </summary>
        public ViewGenIdentificadorPtoBusMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // Table & Column Mappings
            this.ToTable_FB_PG("VIEW_BUS_NET_NEXT_ID_PTO_ONIBUS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
        }
    }
}
