/*
 * Maps ViewTabVertRepositorioPk to VIEW_BUS_NET_NEXT_PK_REP through ToTable_FB_PG. Its one column,
 * CODIGO, is also its key.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class ViewTabVertRepositorioPkMap : EntityTypeConfiguration<ViewTabVertRepositorioPk>
    {
        /// <summary>
        /// DatabaseGeneratedOption.None makes EF treat CODIGO as a plain value read from the
        /// source, not one produced on insert.
        /// </summary>
        public ViewTabVertRepositorioPkMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // Table & Column Mappings
            this.ToTable_FB_PG("VIEW_BUS_NET_NEXT_PK_REP");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
        }
    }
}
