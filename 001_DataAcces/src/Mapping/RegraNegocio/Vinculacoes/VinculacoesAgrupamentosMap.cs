/*
 * Maps VinculacoesAgrupamentos with the table name VINCULACOES_AGRUPAMENTOS: CODIGO is generated
 * by the database, APAGADO is a required single fixed-length character, and each agrupamento
 * belongs to one VinculacoesTabelas through CODIGO_VINCULACAO_TABELA. It is the middle level
 * between VinculacoesTabelasMap and VinculacoesRegistrosMap.
 */
using DataAcces.Entidades.RegraNegocio.Vinculacoes;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.Vinculacoes
{
    public class VinculacoesAgrupamentosMap : EntityTypeConfiguration<VinculacoesAgrupamentos>
    {
        /// <summary>
        /// With the Identity option, EF leaves CODIGO out of the insert and reads the generated
        /// value back after saving, so a value set beforehand is overwritten.
        /// </summary>
        public VinculacoesAgrupamentosMap()
        {
            //Chave Primaria
            HasKey(t => t.CODIGO);

            //Definindo a coluna que eh AutoInc.
            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(
                    System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // Propriedades
            Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // tabelas
            this.ToTable_FB_PG("VINCULACOES_AGRUPAMENTOS");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            Property(t => t.CODIGO_VINCULACAO_TABELA)
                .HasColumnName_FB_PG("CODIGO_VINCULACAO_TABELA");

            Property(t => t.DESCRICAO)
                .HasColumnName_FB_PG("DESCRICAO");

            Property(t => t.APAGADO)
                .HasColumnName_FB_PG("APAGADO");

            // Relacionamentos

            HasRequired(t => t.vinculacoesTabelas)
                .WithMany(r => r.ListaVinculacoesAgrupamentos)
                .HasForeignKey(d => d.CODIGO_VINCULACAO_TABELA);
        }
    }
}
