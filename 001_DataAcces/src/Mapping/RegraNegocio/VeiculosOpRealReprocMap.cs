/*
 * Maps VeiculosOpRealReproc to VEICULOS_OP_REAL_REPROC. Each row holds a CODIGO_VEICULOS_OP_REAL
 * reference and a one-character PROCESSADO flag. No relationship is configured, so the reference
 * is a plain column.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class VeiculosOpRealReprocMap : EntityTypeConfiguration<VeiculosOpRealReproc>
    {
        /// <summary>
        /// CODIGO is an identity value filled in by the database on insert and read back by EF.
        /// </summary>
        public VeiculosOpRealReprocMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // PROCESSADO cannot be null and holds exactly one character.
            this.Property(t => t.PROCESSADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("VEICULOS_OP_REAL_REPROC");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_VEICULOS_OP_REAL).HasColumnName_FB_PG("CODIGO_VEICULOS_OP_REAL");
            this.Property(t => t.PROCESSADO).HasColumnName_FB_PG("PROCESSADO");
        }
    }
}
