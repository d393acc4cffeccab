/*
 * Maps VeiculoDispositivo to VEICULOS_DISPOSITIVOS, a row per vehicle and device pairing with a
 * CODIGOAVLS code. No navigation properties are configured, so the vehicle and device codes are
 * plain columns here.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class VeiculoDispositivoMap : EntityTypeConfiguration<VeiculoDispositivo>
    {
        /// <summary>
        /// CODIGO is assigned by the caller: EF sends whatever value the entity holds and expects
        /// it to be unique.
        /// </summary>
        public VeiculoDispositivoMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // REMOVIDO is a required single fixed-length character, so every pairing row must
            // carry a value in it.
            this.Property(t => t.REMOVIDO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("VEICULOS_DISPOSITIVOS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOVEICULO).HasColumnName_FB_PG("CODIGOVEICULO");
            this.Property(t => t.CODIGODISPOSITIVO).HasColumnName_FB_PG("CODIGODISPOSITIVO");
            this.Property(t => t.REMOVIDO).HasColumnName_FB_PG("REMOVIDO");
            this.Property(t => t.CODIGOAVLS).HasColumnName_FB_PG("CODIGOAVLS");
        }
    }
}
