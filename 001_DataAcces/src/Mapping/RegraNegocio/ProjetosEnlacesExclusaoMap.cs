/*
 * Entity Framework 6 configuration for ProjetosEnlacesExclusao: it sets CODIGO as the key, maps
 * the class to PROJETOS_ENLACES_EXCLUSAO in the Firebird schema and binds each property to a
 * column of the same name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class ProjetosEnlacesExclusaoMap : EntityTypeConfiguration<ProjetosEnlacesExclusao>
    {
        public ProjetosEnlacesExclusaoMap()
        {
            HasKey(t => t.CODIGO);

            // With generation set to None, the insert sends whatever CODIGO the object holds, so
            // two new objects both left at 0 would share a key.
            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
                        
            Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            ToTable("PROJETOS_ENLACES_EXCLUSAO", "Firebird");

            Property(t => t.CODIGO).HasColumnName("CODIGO");
            Property(t => t.CODIGO_PROJETO_ENLACE).HasColumnName("CODIGO_PROJETO_ENLACE");
            Property(t => t.CODIGO_GRUPO).HasColumnName("CODIGO_GRUPO");
            Property(t => t.APAGADO).HasColumnName("APAGADO");
        }
    }
}
