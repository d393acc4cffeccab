/*
 * Configures the Entity Framework mapping of AlarmesTempoRealProcessadosInfDin: a store-generated
 * key, the table and its three columns, and a required many-to-one link to
 * AlarmesTempoRealProcessados through CODIGO_ALARMES_TEMPOREAL_PROC.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Alarme;

namespace DataAcces.Mapping.Alarme
{
    public class AlarmesTempoRealProcessadosInfDinMap : EntityTypeConfiguration<AlarmesTempoRealProcessadosInfDin>
    {
        public AlarmesTempoRealProcessadosInfDinMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);
            // Identity leaves CODIGO to the database on insert, and EF reads the generated value
            // back after saving.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            


            // Table & Column Mappings
            this.ToTable_FB_PG("ALARMES_TEMPOREAL_PROC_INF_DIN");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_ALARMES_TEMPOREAL_PROC).HasColumnName_FB_PG("CODIGO_ALARMES_TEMPOREAL_PROC");
            this.Property(t => t.INFORMACAO).HasColumnName_FB_PG("INFORMACAO");

            // Relationships
            this.HasRequired(t => t.ALARMES_TEMPOREAL_PROCESSADOS)
                .WithMany(t => t.ALARMES_TEMPOREAL_PROC_INF_DIN)
                .HasForeignKey(d => d.CODIGO_ALARMES_TEMPOREAL_PROC);

        }
    }
}
