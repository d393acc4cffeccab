/*
 * Maps ProjetosEnlaces with the table name PROJETOS_ENLACES, a caller-assigned CODIGO, a required
 * single-character APAGADO and column names passed through HasColumnName_FB_PG. Each enlace
 * belongs to one ProjetosLinhas via CODIGO_PROJETO_LINHA, and ProjetosEnlacesExclusaoMap in turn
 * hangs its rows off this entity's ListaProjetosEnlacesExclusao.
 */
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.ProjetosExclusao
{
    public class ProjetosEnlacesMap : EntityTypeConfiguration<ProjetosEnlaces>
    {
        public ProjetosEnlacesMap()
        {
            //Chave Primaria
            HasKey(t => t.CODIGO);

            //Definindo que a coluna nao eh AutoInc.
            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(
                    System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // Propriedades
            Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // tabelas
            this.ToTable_FB_PG("PROJETOS_ENLACES");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            Property(t => t.CODIGO_PROJETO_LINHA)
                .HasColumnName_FB_PG("CODIGO_PROJETO_LINHA");

            // CODIGO_GRUPO_INICIAL and CODIGO_GRUPO_FINAL get only a column name; no relationship
            // is declared for them here, so EF treats them as plain values.
            Property(t => t.CODIGO_GRUPO_INICIAL)
                .HasColumnName_FB_PG("CODIGO_GRUPO_INICIAL");

            Property(t => t.CODIGO_GRUPO_FINAL)
                .HasColumnName_FB_PG("CODIGO_GRUPO_FINAL");

            Property(t => t.IDENTIFICADOR_ENLACE)
                .HasColumnName_FB_PG("IDENTIFICADOR_ENLACE");

            Property(t => t.APAGADO)
                .HasColumnName_FB_PG("APAGADO");

            // Relacionamentos

            HasRequired(t => t.ProjetosLinhas)
                .WithMany(r => r.ListaProjetosEnlaces)
                .HasForeignKey(d => d.CODIGO_PROJETO_LINHA);
        }
    }
}
