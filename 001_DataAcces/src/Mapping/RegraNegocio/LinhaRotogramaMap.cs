/*
 * Configures the Entity Framework mapping of LinhaRotograma onto LINHAS_ROTOGRAMAS, keyed by a
 * CODIGO the application assigns. The facets in the first block and the column names in the second
 * configure the same properties, so they combine. The coordinate and deviation-point maps attach
 * their rows to this entity through its collections.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhaRotogramaMap : EntityTypeConfiguration<LinhaRotograma>
    {
        public LinhaRotogramaMap()
        {
            // An anonymous type with one member gives a single-column key, the same as t =>
            // t.CODIGO.
            this.HasKey(t => new {t.CODIGO });
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(t => t.DESCRICAO).IsRequired().HasMaxLength(64);
            // PARADA_PERMITIDA, RESTRICAOHORARIO_POSSUI and APAGADO are required fixed
            // one-character columns, so each holds exactly one character and may not be null.
            this.Property(t => t.PARADA_PERMITIDA).IsRequired().IsFixedLength().HasMaxLength(1);
            this.Property(t => t.RESTRICAOHORARIO_POSSUI).IsRequired().IsFixedLength().HasMaxLength(1);
            this.Property(t => t.APAGADO).IsRequired().IsFixedLength().HasMaxLength(1);

            this.ToTable_FB_PG("LINHAS_ROTOGRAMAS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_LINHA).HasColumnName_FB_PG("CODIGO_LINHA");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            this.Property(t => t.VELOCIDADEMAXIMA_SEMCHUVA).HasColumnName_FB_PG("VELOCIDADEMAXIMA_SEMCHUVA");
            this.Property(t => t.VELOCIDADEMAXIMA_COMCHUVA).HasColumnName_FB_PG("VELOCIDADEMAXIMA_COMCHUVA");
            this.Property(t => t.PARADA_PERMITIDA).HasColumnName_FB_PG("PARADA_PERMITIDA");
            this.Property(t => t.RESTRICAOHORARIO_POSSUI).HasColumnName_FB_PG("RESTRICAOHORARIO_POSSUI");
            // RESTRICAOHORARIO_DE and RESTRICAOHORARIO_ATE get only column names, so their SQL
            // types and nullability follow convention for their property types.
            this.Property(t => t.RESTRICAOHORARIO_DE).HasColumnName_FB_PG("RESTRICAOHORARIO_DE");
            this.Property(t => t.RESTRICAOHORARIO_ATE).HasColumnName_FB_PG("RESTRICAOHORARIO_ATE");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
        }
    }
}
