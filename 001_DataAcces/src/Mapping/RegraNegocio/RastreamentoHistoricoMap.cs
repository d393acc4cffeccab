/*
 * Tells Entity Framework 6 how the RastreamentoHistorico entity is stored in the
 * RASTREAMENTO_HISTORICO table. The constructor sets the key, the column facets and the column
 * names in one place, and EF reads them when it builds the model. Vehicle, time, position, speed,
 * odometer, hour-meter and consumption values pass through under their own names with no extra
 * constraints. Only the four one-character flags get facets.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class RastreamentoHistoricoMap : EntityTypeConfiguration<RastreamentoHistorico>
    {
        /// <summary>
        /// CODIGO is an identity column. New rows are inserted without a key, and EF copies the
        /// database-assigned value into the entity after SaveChanges.
        /// </summary>
        public RastreamentoHistoricoMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // PARADO, CHUVA, ABERTURA_PORTA and FECHAMENTO_PORTA share one pattern: required,
            // fixed length, one character. Each maps to a non-null single-character column, and EF
            // model validation rejects null or longer values before they reach the database.
            this.Property(t => t.PARADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.CHUVA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.ABERTURA_PORTA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.FECHAMENTO_PORTA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("RASTREAMENTO_HISTORICO");
            // Every property gets an explicit column name through HasColumnName_FB_PG, including
            // those with no facets above. Renaming a property or a column means changing the
            // matching line here.
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOVEICULO).HasColumnName_FB_PG("CODIGOVEICULO");
            this.Property(t => t.DATAHORA).HasColumnName_FB_PG("DATAHORA");
            this.Property(t => t.DATAHORA_GMT).HasColumnName_FB_PG("DATAHORA_GMT");
            this.Property(t => t.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
            this.Property(t => t.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            this.Property(t => t.VELOCIDADE).HasColumnName_FB_PG("VELOCIDADE");
            this.Property(t => t.PARADO).HasColumnName_FB_PG("PARADO");
            this.Property(t => t.CHUVA).HasColumnName_FB_PG("CHUVA");
            this.Property(t => t.ABERTURA_PORTA).HasColumnName_FB_PG("ABERTURA_PORTA");
            this.Property(t => t.FECHAMENTO_PORTA).HasColumnName_FB_PG("FECHAMENTO_PORTA");
            this.Property(t => t.HODOMETRO).HasColumnName_FB_PG("HODOMETRO");
            this.Property(t => t.HORIMETRO).HasColumnName_FB_PG("HORIMETRO");
            this.Property(t => t.HODOMETRO_SOBRA).HasColumnName_FB_PG("HODOMETRO_SOBRA");
            this.Property(t => t.CONSUMO).HasColumnName_FB_PG("CONSUMO");
            this.Property(t => t.CONSUMO_ABSOLUTO).HasColumnName_FB_PG("CONSUMO_ABSOLUTO");
        }
    }
}
