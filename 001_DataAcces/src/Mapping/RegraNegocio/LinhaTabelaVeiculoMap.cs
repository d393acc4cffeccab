/*
 * Configures the Entity Framework 6 model for LinhaTabelaVeiculo by setting its key, its column
 * names in LINHAS_TABELAS_VEICULOS, and its required link to a LinhaTabela.
 */
using DataAcces.Entidades.RegraNegocio;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhaTabelaVeiculoMap : EntityTypeConfiguration<LinhaTabelaVeiculo>
    {
        public LinhaTabelaVeiculoMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // Only the vehicle identifier has a length limit, 64 characters, and it is not marked
            // required.
            this.Property(t => t.IDENTIFICADOR_VEICULO)
                .HasMaxLength(64);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_TABELAS_VEICULOS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_VEICULO).HasColumnName_FB_PG("CODIGO_VEICULO");
            this.Property(t => t.IDENTIFICADOR_VEICULO).HasColumnName_FB_PG("IDENTIFICADOR_VEICULO");
            // This is the required foreign key to LinhaTabela's CODIGO, set up below. A row cannot
            // be saved without a LinhaTabela, and under EF6 conventions a required link cascades
            // deletes to these rows.
            this.Property(t => t.CODIGO_LINHA_TABELA).HasColumnName_FB_PG("CODIGO_LINHA_TABELA");
            this.Property(t => t.DATA_HORA_INICIO).HasColumnName_FB_PG("DATA_HORA_INICIO");
            this.Property(t => t.DATA_HORA_FIM).HasColumnName_FB_PG("DATA_HORA_FIM");

            // Relationships
            this.HasRequired(t => t.LINHAS_TABELAS)
                .WithMany(t => t.LINHAS_TABELAS_VEICULOS)
                .HasForeignKey(d => d.CODIGO_LINHA_TABELA);

        }
    }
}
