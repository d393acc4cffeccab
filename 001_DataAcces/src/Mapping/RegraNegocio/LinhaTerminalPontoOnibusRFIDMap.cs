/*
 * Maps LinhaTerminalPontoOnibusRFID to the LINHAS_TERM_PONTO_ONIBUS_RFID table, with CODIGO as a
 * database-generated key and each column named after its property.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhaTerminalPontoOnibusRFIDMap : EntityTypeConfiguration<LinhaTerminalPontoOnibusRFID>
    {
        public LinhaTerminalPontoOnibusRFIDMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_TERM_PONTO_ONIBUS_RFID");
            // Because CODIGO is Identity, EF leaves it out of inserts and reads the generated
            // value back after SaveChanges, so any value set before the insert is not used.
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_LINHAS_TERMINAIS).HasColumnName_FB_PG("CODIGO_LINHAS_TERMINAIS");
            this.Property(t => t.CODIGO_LINHAS_TERM_PONTO_ONIBUS).HasColumnName_FB_PG("CODIGO_LINHAS_TERM_PONTO_ONIBUS");
            this.Property(t => t.RFID).HasColumnName_FB_PG("RFID");
        }
    }
}
