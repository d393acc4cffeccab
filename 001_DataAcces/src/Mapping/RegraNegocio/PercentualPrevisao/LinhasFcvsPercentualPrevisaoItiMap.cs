/*
 * Maps LinhasFcvsPercentualPrevisaoIti for Entity Framework, passing the table name
 * LINHAS_FVCS_PERC_PREV_ITI to ToTable_FB_PG and each column name to HasColumnName_FB_PG. CODIGO
 * is a database-generated key, and each row belongs to one FcvPercPrev through CODIGO_LINHAS_FCVS,
 * which fills that parent's ListaFcvsPercPrevIti.
 */
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.PercentualPrevisao
{
    public class LinhasFcvsPercentualPrevisaoItiMap : EntityTypeConfiguration<LinhasFcvsPercentualPrevisaoIti>
    {
        /// <summary>
        /// CODIGO is configured twice in this constructor; both calls reach the same property
        /// configuration, so the identity option and the column name add up.
        /// </summary>
        public LinhasFcvsPercentualPrevisaoItiMap()
        {
            //Chave Primaria
            HasKey(t => t.CODIGO);

            //Definindo a coluna que eh AutoInc.
            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(
                    System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // tabelas
            this.ToTable_FB_PG("LINHAS_FVCS_PERC_PREV_ITI");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            // This is also the foreign key declared at the end, so it must match an existing
            // parent; e.g. 5 needs an FcvPercPrev keyed 5.
            Property(t => t.CODIGO_LINHAS_FCVS)
                .HasColumnName_FB_PG("CODIGO_LINHAS_FCVS");

            Property(t => t.CODIGO_ENLACE)
                .HasColumnName_FB_PG("CODIGO_ENLACE");

            Property(t => t.CODIGO_DESVIO)
                .HasColumnName_FB_PG("CODIGO_DESVIO");

            Property(t => t.DISTANCIA_PERCENTUAL)
                .HasColumnName_FB_PG("DISTANCIA_PERCENTUAL");

            Property(t => t.TEMPO)
                .HasColumnName_FB_PG("TEMPO");

            Property(t => t.HORA)
                .HasColumnName_FB_PG("HORA");

            // Relacionamentos


            HasRequired(t => t.FcvPercPrev)
                .WithMany(r => r.ListaFcvsPercPrevIti)
                .HasForeignKey(d => d.CODIGO_LINHAS_FCVS);
        }
    }
}
