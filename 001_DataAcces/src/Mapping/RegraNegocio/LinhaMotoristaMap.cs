/*
 * Configures how Entity Framework maps LinhaMotorista onto the LINHAS_MOTORISTA table. CODIGO is a
 * key the application assigns, the two text columns get length limits, and each property is tied
 * to a named column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhaMotoristaMap : EntityTypeConfiguration<LinhaMotorista>
    {
        public LinhaMotoristaMap()
        {
            this.HasKey(t => new {t.CODIGO });
            // With DatabaseGeneratedOption.None the database produces no key, so each new entity
            // needs CODIGO set before SaveChanges. An unset CODIGO is sent with its default value.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(t => t.IDENTIFICADOR_MOTORISTA).HasMaxLength(64);
            this.Property(t => t.DESCRICAO_MOTORISTA).HasMaxLength(250);

            this.ToTable_FB_PG("LINHAS_MOTORISTA");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_LINHAS_TABELAS).HasColumnName_FB_PG("CODIGO_LINHAS_TABELAS");
            this.Property(t => t.IDENTIFICADOR_MOTORISTA).HasColumnName_FB_PG("IDENTIFICADOR_MOTORISTA");
            this.Property(t => t.ENTRADA_PREVISTA).HasColumnName_FB_PG("ENTRADA_PREVISTA");
            this.Property(t => t.DESCRICAO_MOTORISTA).HasColumnName_FB_PG("DESCRICAO_MOTORISTA");
            this.Property(t => t.SAIDA_PREVISTA).HasColumnName_FB_PG("SAIDA_PREVISTA");
        }
    }
}
