/*
 * Configures how Entity Framework maps AlarmesTempoRealInfDin: CODIGO is a database-generated key,
 * three columns keep their property names, and each row belongs to one ALARMES_TEMPOREAL parent
 * that lists its rows in ALARMES_TEMPOREAL_INF_DIN.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using DataAcces.Entidades.Alarme;

namespace DataAcces.Mapping.Alarme
{
    public class AlarmesTempoRealInfDinMap : EntityTypeConfiguration<AlarmesTempoRealInfDin>
    {
        public AlarmesTempoRealInfDinMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(pk => pk.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);


            // Table & Column Mappings
            this.ToTable_FB_PG( "ALARMES_TEMPOREAL_INF_DIN");
            this.Property(c => c.CODIGO).HasColumnName_FB_PG("CODIGO");
            // This is the foreign key of the required relationship below, so a row can only be
            // saved with a matching ALARMES_TEMPOREAL parent.
            this.Property(c => c.CODIGO_ALARMES_TEMPOREAL).HasColumnName_FB_PG("CODIGO_ALARMES_TEMPOREAL");
            this.Property(c => c.INFORMACAO).HasColumnName_FB_PG("INFORMACAO");

            // Relationships
            this.HasRequired(t => t.ALARMES_TEMPOREAL)
                .WithMany(t => t.ALARMES_TEMPOREAL_INF_DIN)
                .HasForeignKey(d => d.CODIGO_ALARMES_TEMPOREAL);

        }
    }
}
