/*
 * Maps the Operacao entity to the OPERACOES table. CODIGO is an application-supplied key,
 * DESCRICAO is limited to 250 characters, and two one-character flags are required, after which
 * each property is given its column name.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class OperacaoMap : EntityTypeConfiguration<Operacao>
    {
        /// <summary>
        /// With DatabaseGeneratedOption.None, the caller must set CODIGO before inserting; unlike
        /// the RFID and enlace maps, the database does not assign it.
        /// </summary>
        public OperacaoMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            this.Property(t => t.DESCRICAO)
                .HasMaxLength(250);

            // APAGADO and BUS_ABERTURA_PORTA_RFID use the same required, fixed one-character shape
            // as the flags in LinhaTerminalMap, so a null fails validation.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.BUS_ABERTURA_PORTA_RFID)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("OPERACOES");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            // CODIGOEMPRESA has no facet call, so its nullability follows its property type.
            this.Property(t => t.CODIGOEMPRESA).HasColumnName_FB_PG("CODIGOEMPRESA");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.BUS_ABERTURA_PORTA_RFID).HasColumnName_FB_PG("BUS_ABERTURA_PORTA_RFID");
        }
    }
}
