/*
 * Entity Framework 6 configuration for ProjetosEnlaces: CODIGO is the key and its value is
 * supplied by the application, APAGADO is a required one-character column, and the class is mapped
 * to PROJETOS_ENLACES in the Firebird schema, with each property bound to its same-named column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class ProjetosEnlacesMap : EntityTypeConfiguration<ProjetosEnlaces>
    {
        public ProjetosEnlacesMap()
        {
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
                        
            // IsFixedLength with HasMaxLength(1) requests a fixed one-character column, and
            // IsRequired makes a null value fail validation on SaveChanges.
            Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            ToTable("PROJETOS_ENLACES", "Firebird");

            Property(t => t.CODIGO).HasColumnName("CODIGO");
            Property(t => t.CODIGO_PROJETO_LINHA).HasColumnName("CODIGO_PROJETO_LINHA");
            Property(t => t.CODIGO_GRUPO_INICIAL).HasColumnName("CODIGO_GRUPO_INICIAL");
            Property(t => t.CODIGO_GRUPO_FINAL).HasColumnName("CODIGO_GRUPO_FINAL");
            Property(t => t.IDENTIFICADOR_ENLACE).HasColumnName("IDENTIFICADOR_ENLACE");
            Property(t => t.APAGADO).HasColumnName("APAGADO");
        }
    }
}
