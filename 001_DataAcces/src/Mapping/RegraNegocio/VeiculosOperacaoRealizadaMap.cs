/*
 * Maps VeiculosOperacaoRealizada to VEICULOS_OPERACAO_REALIZADA. Each row links a vehicle, an
 * operation and a line-table code over a start and end time, with a last-update timestamp and an
 * INSTANCIA_EXECUCAO_FCV column. No navigation properties are configured; the codes are stored as
 * plain columns.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class VeiculosOperacaoRealizadaMap : EntityTypeConfiguration<VeiculosOperacaoRealizada>
    {
        /// <summary>
        /// CODIGO is a database identity, so inserts leave it unset and EF picks up the assigned
        /// value after saving.
        /// </summary>
        public VeiculosOperacaoRealizadaMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // APAGADO is the only constrained property: required, fixed length, one character.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("VEICULOS_OPERACAO_REALIZADA");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_VEICULO).HasColumnName_FB_PG("CODIGO_VEICULO");
            this.Property(t => t.CODIGO_OPERACAO).HasColumnName_FB_PG("CODIGO_OPERACAO");
            this.Property(t => t.CODIGO_LINHA_TABELA).HasColumnName_FB_PG("CODIGO_LINHA_TABELA");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            // The three date-time columns have no facets here, so whether each accepts null
            // depends only on the CLR type of the matching property.
            this.Property(t => t.DATA_HORA_INI).HasColumnName_FB_PG("DATA_HORA_INI");
            this.Property(t => t.DATA_HORA_FIM).HasColumnName_FB_PG("DATA_HORA_FIM");
            this.Property(t => t.DATA_HORA_ULTIMA_ATUALIZACAO).HasColumnName_FB_PG("DATA_HORA_ULTIMA_ATUALIZACAO");
            this.Property(t => t.INSTANCIA_EXECUCAO_FCV).HasColumnName_FB_PG("INSTANCIA_EXECUCAO_FCV");
        }
    }
}
