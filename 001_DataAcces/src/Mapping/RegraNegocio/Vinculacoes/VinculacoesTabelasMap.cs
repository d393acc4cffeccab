/*
 * Maps VinculacoesTabelas, the top of the Vinculacoes chain, with the table name
 * VINCULACOES_TABELAS, a database-generated CODIGO, a DESCRICAO column and a required
 * single-character APAGADO. It declares no relationships; its ListaVinculacoesAgrupamentos
 * collection is tied to it from VinculacoesAgrupamentosMap via CODIGO_VINCULACAO_TABELA.
 */
using DataAcces.Entidades.RegraNegocio.Vinculacoes;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.Vinculacoes
{
    public class VinculacoesTabelasMap : EntityTypeConfiguration<VinculacoesTabelas>
    {
        public VinculacoesTabelasMap()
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
            this.ToTable_FB_PG("VINCULACOES_TABELAS");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            // DESCRICAO has no length or required setting here, so EF applies its defaults to it.
            Property(t => t.DESCRICAO)
                .HasColumnName_FB_PG("DESCRICAO");

            Property(t => t.APAGADO)
                .HasColumnName_FB_PG("APAGADO");
        }
    }
}
