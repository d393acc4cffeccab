/*
 * Maps Veiculo to the VEICULOS table with its identifier, a company code and two one-character
 * flags. CODIGO is the key and is supplied by the application, never generated on insert.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class VeiculoMap : EntityTypeConfiguration<Veiculo>
    {
        public VeiculoMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // IDENTIFICADOR is optional but, when set, is limited to ten characters.
            this.Property(t => t.IDENTIFICADOR)
                .HasMaxLength(10);

            // BUS_ENVIA_COMANDO_PLEDS and APAGADO are both required fixed-length single
            // characters. Saving a Veiculo with either one null or longer than one character fails
            // EF validation.
            this.Property(t => t.BUS_ENVIA_COMANDO_PLEDS)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("VEICULOS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.IDENTIFICADOR).HasColumnName_FB_PG("IDENTIFICADOR");
            this.Property(t => t.BUS_ENVIA_COMANDO_PLEDS).HasColumnName_FB_PG("BUS_ENVIA_COMANDO_PLEDS");
            this.Property(t => t.CODIGOEMPRESA).HasColumnName_FB_PG("CODIGOEMPRESA");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
        }
    }
}
