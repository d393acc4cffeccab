/*
 * Maps LinhasEntidades to LINHAS_ENTIDADES. Each row holds CODIGOLINHA and CODIGOGRUPOENTIDADE, a
 * TIPO, control-point coordinates and radius (PC_LATITUDE, PC_LONGITUDE, PC_RAIO), and a
 * VIGENCIA_DE to VIGENCIA_ATE period. CODIGO is generated by the database, and the APAGADO,
 * POSSUI_PONTO_CONTROLE and POSSUI_REGRA_SENTIDO flags are configured identically.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEntidadesMap : EntityTypeConfiguration<LinhasEntidades>
    {
        public LinhasEntidadesMap()
        {
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Each of the three flag columns is non-nullable, fixed width and one character long.
            // EF validation therefore rejects a null or longer string on save, before anything
            // reaches the database.
            Property(t => t.APAGADO)
                .IsRequired().IsFixedLength().HasMaxLength(1);

            Property(t => t.POSSUI_PONTO_CONTROLE)
                .IsRequired().IsFixedLength().HasMaxLength(1);

            Property(t => t.POSSUI_REGRA_SENTIDO)
                .IsRequired().IsFixedLength().HasMaxLength(1);

            this.ToTable_FB_PG("LINHAS_ENTIDADES");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.CODIGOLINHA).HasColumnName_FB_PG("CODIGOLINHA");
            Property(t => t.CODIGOGRUPOENTIDADE).HasColumnName_FB_PG("CODIGOGRUPOENTIDADE");
            Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            Property(t => t.TIPO).HasColumnName_FB_PG("TIPO");            
            Property(t => t.POSSUI_PONTO_CONTROLE).HasColumnName_FB_PG("POSSUI_PONTO_CONTROLE");
            Property(t => t.PC_LATITUDE).HasColumnName_FB_PG("PC_LATITUDE");
            Property(t => t.PC_LONGITUDE).HasColumnName_FB_PG("PC_LONGITUDE");
            Property(t => t.PC_RAIO).HasColumnName_FB_PG("PC_RAIO");
            Property(t => t.VIGENCIA_DE).HasColumnName_FB_PG("VIGENCIA_DE");
            Property(t => t.VIGENCIA_ATE).HasColumnName_FB_PG("VIGENCIA_ATE");
            Property(t => t.POSSUI_REGRA_SENTIDO).HasColumnName_FB_PG("POSSUI_REGRA_SENTIDO");
        }
    }
}
