/*
 * Maps ProjetosLinhas, the level between Projetos and ProjetosEnlaces, with the table name
 * PROJETOS_LINHAS. CODIGO must be set by the caller, APAGADO holds one required character, and
 * CODIGO_PROJETO is the foreign key to the owning Projetos, whose ListaProjetos_Linhas collection
 * is filled from it.
 */
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.ProjetosExclusao
{
    public class ProjetosLinhasMap : EntityTypeConfiguration<ProjetosLinhas>
    {
        public ProjetosLinhasMap()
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
            this.ToTable_FB_PG("PROJETOS_LINHAS");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            // A line cannot be saved without its parent; e.g. CODIGO_PROJETO 3 needs a Projetos
            // whose CODIGO is 3.
            Property(t => t.CODIGO_PROJETO)
                .HasColumnName_FB_PG("CODIGO_PROJETO");

            Property(t => t.IDENTIFICADOR)
                .HasColumnName_FB_PG("IDENTIFICADOR");

            Property(t => t.APAGADO)
                .HasColumnName_FB_PG("APAGADO");

            // Relacionamentos

            HasRequired(t => t.Projetos)
                .WithMany(r => r.ListaProjetos_Linhas)
                .HasForeignKey(d => d.CODIGO_PROJETO);
        }
    }
}
