/*
 * Configures ProjetosEnlacesExclusao for Entity Framework with the table name
 * PROJETOS_ENLACES_EXCLUSAO. CODIGO is a key the application must assign, and APAGADO is a
 * required one-character fixed-length column. Each row belongs to one ProjetosEnlaces through
 * CODIGO_PROJETO_ENLACE, the lowest link of the Projetos, ProjetosLinhas, ProjetosEnlaces chain.
 */
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.ProjetosExclusao
{
    public class ProjetosEnlacesExclusaoMap : EntityTypeConfiguration<ProjetosEnlacesExclusao>
    {
        /// <summary>
        /// Because the key is not generated, a new row is inserted with whatever CODIGO the caller
        /// set, including 0 if it was never assigned.
        /// </summary>
        public ProjetosEnlacesExclusaoMap()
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
            this.ToTable_FB_PG("PROJETOS_ENLACES_EXCLUSAO");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            Property(t => t.CODIGO_PROJETO_ENLACE)
                .HasColumnName_FB_PG("CODIGO_PROJETO_ENLACE");

            Property(t => t.CODIGO_GRUPO)
                .HasColumnName_FB_PG("CODIGO_GRUPO");

            Property(t => t.APAGADO)
                .HasColumnName_FB_PG("APAGADO");

            // Relacionamentos

            HasRequired(t => t.ProjetosEnlaces)
                .WithMany(r => r.ListaProjetosEnlacesExclusao)
                .HasForeignKey(d => d.CODIGO_PROJETO_ENLACE);
        }
    }
}
