/*
 * Entity Framework 6 configuration for Projetos: CODIGO is a key the application must assign,
 * APAGADO and ATUALIZADO are required one-character columns, and the class maps to PROJETOS in the
 * Firebird schema with columns named like the properties.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class ProjetosMap : EntityTypeConfiguration<Projetos>
    {
        public ProjetosMap()
        {           
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
                        
            Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // ATUALIZADO gets the same required one-character rule as APAGADO, while the three
            // IDENTIFICADOR strings keep Entity Framework's conventions and so stay optional.
            Property(t => t.ATUALIZADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            ToTable("PROJETOS", "Firebird");

            Property(t => t.CODIGO).HasColumnName("CODIGO");
            Property(t => t.IDENTIFICADOR_LINHA).HasColumnName("IDENTIFICADOR_LINHA");
            Property(t => t.IDENTIFICADOR_TABELA).HasColumnName("IDENTIFICADOR_TABELA");
            Property(t => t.IDENTIFICADOR_JORNADA).HasColumnName("IDENTIFICADOR_JORNADA");
            Property(t => t.APAGADO).HasColumnName("APAGADO");
            // DATA_HORA_CRIACAO is a non-nullable DateTime, so if it is never set,
            // DateTime.MinValue is written.
            Property(t => t.DATA_HORA_CRIACAO).HasColumnName("DATA_HORA_CRIACAO");
            Property(t => t.CODIGO_EMPRESA).HasColumnName("CODIGO_EMPRESA");
            Property(t => t.ATUALIZADO).HasColumnName("ATUALIZADO"); 
        }
    }
}
