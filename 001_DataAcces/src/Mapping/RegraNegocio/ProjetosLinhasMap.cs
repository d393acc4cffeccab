/*
 * Entity Framework 6 configuration for ProjetosLinhas: the application assigns the CODIGO key,
 * APAGADO is a required one-character column, and the table is PROJETOS_LINHAS with same-named
 * columns.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class ProjetosLinhasMap : EntityTypeConfiguration<ProjetosLinhas>
    {
        public ProjetosLinhasMap()
        {
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
                        
            Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // The second argument is the schema, so the table is addressed as
            // Firebird.PROJETOS_LINHAS.
            ToTable("PROJETOS_LINHAS", "Firebird");

            Property(t => t.CODIGO).HasColumnName("CODIGO");
            Property(t => t.CODIGO_PROJETO).HasColumnName("CODIGO_PROJETO");
            Property(t => t.IDENTIFICADOR).HasColumnName("IDENTIFICADOR");
            Property(t => t.APAGADO).HasColumnName("APAGADO");             
        }
    }
}
