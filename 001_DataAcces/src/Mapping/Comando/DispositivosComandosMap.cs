/*
 * Maps DispositivosComandos rows to the DISPOSITIVOS_COMANDOS table: CODIGO is an
 * application-assigned key, the text columns get length limits, and column names are set through
 * the _FB_PG extension calls. The DISPOSITIVOS_COMANDOS_PARAM collection on this entity is wired
 * from the parameter side, in DispositivosComandosParamMap.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Comando;

namespace DataAcces.Mapping.Comando
{
    public class DispositivosComandosMap : EntityTypeConfiguration<DispositivosComandos>
    {
        public DispositivosComandosMap()
        {
            this.HasKey(t => t.CODIGO);
            // The database supplies no value here, so CODIGO must be set before insert or its
            // default of 0 is written.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);


            this.Property(t => t.DESCRICAO)
                .HasMaxLength(250);

            this.Property(t => t.IDENTIFICADOR)
                .HasMaxLength(10);

            // Fixed at 3 characters, but with no IsRequired, so RESPOSTACOMANDO may be null.
            this.Property(t => t.RESPOSTACOMANDO)
                .IsFixedLength()
                .HasMaxLength(3);

            // Unlike RESPOSTACOMANDO, this single fixed-width character may not be null.
            this.Property(t => t.AGUARDAR_RECONEXAO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("DISPOSITIVOS_COMANDOS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.IDENTIFICADOR).HasColumnName_FB_PG("IDENTIFICADOR");
            this.Property(t => t.RESPOSTACOMANDO).HasColumnName_FB_PG("RESPOSTACOMANDO");
            this.Property(t => t.AGUARDAR_RECONEXAO).HasColumnName_FB_PG("AGUARDAR_RECONEXAO");
            this.Property(t => t.TIMEOUT_RECONEXAO).HasColumnName_FB_PG("TIMEOUT_RECONEXAO");
        }
    }
}
