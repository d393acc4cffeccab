/*
 * Maps the top-level Projetos entity with the table name PROJETOS. It declares no relationships of
 * its own: the link to its lines is configured from ProjetosLinhasMap through
 * ListaProjetos_Linhas. CODIGO is supplied by the application, and both APAGADO and ATUALIZADO are
 * required one-character fixed-length columns.
 */
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio.ProjetosExclusao
{
    public class ProjetosMap : EntityTypeConfiguration<Projetos>
    {
        public ProjetosMap()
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

            // ATUALIZADO gets the same constraints as APAGADO: a non-null string of at most one
            // character, so "X" fits while "XY" exceeds the maximum length.
            Property(t => t.ATUALIZADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // tabelas
            this.ToTable_FB_PG("PROJETOS");

            // colunas
            Property(t => t.CODIGO)
                .HasColumnName_FB_PG("CODIGO");

            Property(t => t.IDENTIFICADOR_LINHA)
                .HasColumnName_FB_PG("IDENTIFICADOR_LINHA");

            Property(t => t.IDENTIFICADOR_TABELA)
                .HasColumnName_FB_PG("IDENTIFICADOR_TABELA");

            Property(t => t.IDENTIFICADOR_JORNADA)
                .HasColumnName_FB_PG("IDENTIFICADOR_JORNADA");

            Property(t => t.APAGADO)
                .HasColumnName_FB_PG("APAGADO");

            // DATA_HORA_CRIACAO and CODIGO_EMPRESA get only a column name, so their nullability
            // follows the entity property types by EF convention.
            Property(t => t.DATA_HORA_CRIACAO)
                .HasColumnName_FB_PG("DATA_HORA_CRIACAO");

            Property(t => t.CODIGO_EMPRESA)
                .HasColumnName_FB_PG("CODIGO_EMPRESA");

            Property(t => t.ATUALIZADO)
                .HasColumnName_FB_PG("ATUALIZADO");
        }
    }
}
