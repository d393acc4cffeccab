/*
 * Maps VinculacoesRegistros, the lowest level of the Vinculacoes chain, with the table name
 * VINCULACOES_REGISTROS. CODIGO comes from the database, APAGADO is a required one-character
 * fixed-length column, and the only relationship is the required link to VinculacoesAgrupamentos
 * through CODIGO_VINCULACAO_AGRUPAMENTO.
 */
using DataAcces.Entidades.RegraNegocio.Vinculacoes;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.Vinculacoes
{
    public class VinculacoesRegistrosMap : EntityTypeConfiguration<VinculacoesRegistros>
    {
        public VinculacoesRegistrosMap()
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
            this.ToTable_FB_PG("VINCULACOES_REGISTROS");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            Property(t => t.APAGADO)
                .HasColumnName_FB_PG("APAGADO");

            // CODIGO_GRUPO_PAI, CODIGO_GRUPO_FILHO, CODIGO_REGISTRO_FISICO and CODIGO_REGISTRO_PAI
            // are mapped as plain columns with no navigation or foreign key declared here, so EF
            // keeps no link from them to other rows.
            Property(t => t.CODIGO_GRUPO_PAI)
                .HasColumnName_FB_PG("CODIGO_GRUPO_PAI");

            Property(t => t.CODIGO_GRUPO_FILHO)
                .HasColumnName_FB_PG("CODIGO_GRUPO_FILHO");

            Property(t => t.DATA_VINCULACAO)
                .HasColumnName_FB_PG("DATA_VINCULACAO");

            Property(t => t.DATA_DESVINCULACAO)
                .HasColumnName_FB_PG("DATA_DESVINCULACAO");

            Property(t => t.CODIGO_REGISTRO_FISICO)
                .HasColumnName_FB_PG("CODIGO_REGISTRO_FISICO");

            // This column is also the foreign key declared below; a registro with
            // CODIGO_VINCULACAO_AGRUPAMENTO 4 must reference an agrupamento whose CODIGO is 4.
            Property(t => t.CODIGO_VINCULACAO_AGRUPAMENTO)
                .HasColumnName_FB_PG("CODIGO_VINCULACAO_AGRUPAMENTO");

            Property(t => t.CODIGO_REGISTRO_PAI)
                .HasColumnName_FB_PG("CODIGO_REGISTRO_PAI");

            // Relacionamentos

            HasRequired(t => t.vinculacoesAgrupamentos)
                .WithMany(r => r.ListaVinculacoesRegistros)
                .HasForeignKey(d => d.CODIGO_VINCULACAO_AGRUPAMENTO);
        }
    }
}
