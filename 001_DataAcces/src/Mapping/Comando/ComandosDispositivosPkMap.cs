/*
 * Maps the ComandosDispositivosPk entity onto the view VIEW_BUS_NET_NEXT_PK_COMANDO, using its
 * single CODIGO column as the key that Entity Framework requires even for a view-backed type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Comando;

namespace DataAcces.Mapping.Comando
{
    public class ComandosDispositivosPkMap : EntityTypeConfiguration<ComandosDispositivosPk>
    {
        public ComandosDispositivosPkMap()
        {
            this.HasKey(t => t.CODIGO);
            // With DatabaseGeneratedOption.None, CODIGO is taken as the view returns it and is not
            // treated as a generated value.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Table & Column Mappings
            this.ToTable_FB_PG("VIEW_BUS_NET_NEXT_PK_COMANDO");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
        }
    }
}
