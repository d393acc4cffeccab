/*
 * Maps AlarmesTempoRealProcessados to the ALARMES_TEMPOREAL_PROCESSADOS table for Entity
 * Framework. The constructor first sets the key and the column facets (length limits and one
 * required column), then binds each property to a column of the same name. Calling Property again
 * for a member adds to that member's earlier settings, so both groups apply together. The link to
 * the child rows is configured in the child's map, not here.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Alarme;

namespace DataAcces.Mapping.Alarme
{
    public class AlarmesTempoRealProcessadosMap : EntityTypeConfiguration<AlarmesTempoRealProcessados>
    {
        public AlarmesTempoRealProcessadosMap()
        {
            // Primary Key
            HasKey(t => t.CODIGO);
            // The database assigns CODIGO on insert. When a parent and its child rows are saved
            // together, EF inserts this row first and fills the children's foreign key from the
            // generated value.
            Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.IDENTIFICADOR_TECNOLOGIA).HasMaxLength(10);
            Property(t => t.IDENTIFICADOR_EVENTO).HasMaxLength(10);
            Property(t => t.IDENTIFICADOR_DISPOSITIVO).HasMaxLength(10);
            Property(t => t.NUMERO_SERIE).HasMaxLength(64);
            Property(t => t.INFORMACAO_ADICIONAL).HasMaxLength(64);
            // ORIGEM is the only column here marked required, and it holds at most one character.
            Property(t => t.ORIGEM).IsRequired().HasMaxLength(1);
            Property(t => t.MOTORISTA).HasMaxLength(250);
            
            // Table & Column Mappings
            this.ToTable_FB_PG("ALARMES_TEMPOREAL_PROCESSADOS");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.IDENTIFICADOR_TECNOLOGIA).HasColumnName_FB_PG("IDENTIFICADOR_TECNOLOGIA");
            Property(t => t.IDENTIFICADOR_EVENTO).HasColumnName_FB_PG("IDENTIFICADOR_EVENTO");
            Property(t => t.IDENTIFICADOR_DISPOSITIVO).HasColumnName_FB_PG("IDENTIFICADOR_DISPOSITIVO");
            Property(t => t.NUMERO_SERIE).HasColumnName_FB_PG("NUMERO_SERIE");
            Property(t => t.DATAHORA).HasColumnName_FB_PG("DATAHORA");
            Property(t => t.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
            Property(t => t.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            Property(t => t.VELOCIDADE).HasColumnName_FB_PG("VELOCIDADE");
            Property(t => t.SINALGPS).HasColumnName_FB_PG("SINALGPS");
            Property(t => t.DIRECAO).HasColumnName_FB_PG("DIRECAO");
            Property(t => t.INFORMACAO_ADICIONAL).HasColumnName_FB_PG("INFORMACAO_ADICIONAL");
            Property(t => t.ORIGEM).HasColumnName_FB_PG("ORIGEM");
            Property(t => t.MOTORISTA).HasColumnName_FB_PG("MOTORISTA");
            Property(t => t.HODOMETRO).HasColumnName_FB_PG("HODOMETRO");
            Property(t => t.HODOMETRO_SOBRA).HasColumnName_FB_PG("HODOMETRO_SOBRA");
            Property(t => t.HORIMETRO).HasColumnName_FB_PG("HORIMETRO");
            Property(t => t.SINCRONIZADOR_EVENTO).HasColumnName_FB_PG("SINCRONIZADOR_EVENTO");
        }
    }
}
