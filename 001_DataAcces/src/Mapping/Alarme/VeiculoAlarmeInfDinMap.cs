/*
 * Entity Framework configuration for VeiculoAlarmeInfDin: an identity CODIGO key, INFORMACAO
 * capped at 250 characters, table and column names set through the _FB_PG helpers, and a required
 * VEICULO_ALARME whose LISTA_VEICULOALARMEINFDIM collects these rows.
 */
using DataAcces.Entidades.Alarme;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.Alarme
{
    public class VeiculoAlarmeInfDinMap : EntityTypeConfiguration<VeiculoAlarmeInfDin>
    {
        public VeiculoAlarmeInfDinMap()
        {
            this.HasKey(t => t.CODIGO);
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.INFORMACAO).HasMaxLength(250);

            this.ToTable_FB_PG("VEICULOS_ALARMES_INF_DIN");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_VEICULOS_ALARMES).HasColumnName_FB_PG("CODIGO_VEICULOS_ALARMES");
            this.Property(t => t.INFORMACAO).HasColumnName_FB_PG("INFORMACAO");

            // HasRequired makes CODIGO_VEICULOS_ALARMES a required foreign key, so each row must
            // reference a parent alarm.
            this.HasRequired(t => t.VEICULO_ALARME).WithMany(t => t.LISTA_VEICULOALARMEINFDIM).HasForeignKey(d => d.CODIGO_VEICULOS_ALARMES);
        }
    }
}
