/*
 * Maps DispositivosComandosParam to DISPOSITIVOS_COMANDOS_PARAM. Besides the key, length limits
 * and column names, it defines the one-to-many link to DispositivosComandos. Each row points to
 * its DispositivosComandos through CODIGODISPOSITIVOCOMANDO, and that entity's
 * DISPOSITIVOS_COMANDOS_PARAM collection lists the rows that point to it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Comando;

namespace DataAcces.Mapping.Comando
{
    public class DispositivosComandosParamMap : EntityTypeConfiguration<DispositivosComandosParam>
    {
        public DispositivosComandosParamMap()
        {
            this.HasKey(t => t.CODIGO);
            // CODIGO is not generated by the database, so callers assign it before insert.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Properties
            this.Property(t => t.DESCRICAO)
                .HasMaxLength(250);

            this.Property(t => t.VALORFIXO)
                .HasMaxLength(20);

            this.Property(t => t.MASCARA)
                .HasMaxLength(64);

            // APAGADO and INVISIVEL_PLANOVIAGEM are required single fixed-width characters.
            // ARREDONDAMENTO below is also fixed-width but may be null.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.INVISIVEL_PLANOVIAGEM)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.ESCALA)
                .HasMaxLength(10);

            this.Property(t => t.ARREDONDAMENTO)
                .IsFixedLength()
                .HasMaxLength(1);

            // TIPO_CAMPO is variable length up to 2 characters, not fixed-width like the flag
            // columns.
            this.Property(t => t.TIPO_CAMPO)
                .HasMaxLength(2);
            // Table & Column Mappings
            this.ToTable_FB_PG("DISPOSITIVOS_COMANDOS_PARAM");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGODISPOSITIVOCOMANDO).HasColumnName_FB_PG("CODIGODISPOSITIVOCOMANDO");
            // POSICAO, TAMANHOBYTES and the INTERVALO columns get only a name here, so their types
            // and nullability follow the entity's property declarations.
            this.Property(t => t.POSICAO).HasColumnName_FB_PG("POSICAO");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            this.Property(t => t.VALORFIXO).HasColumnName_FB_PG("VALORFIXO");
            this.Property(t => t.MASCARA).HasColumnName_FB_PG("MASCARA");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.INVISIVEL_PLANOVIAGEM).HasColumnName_FB_PG("INVISIVEL_PLANOVIAGEM");
            this.Property(t => t.ESCALA).HasColumnName_FB_PG("ESCALA");
            this.Property(t => t.ARREDONDAMENTO).HasColumnName_FB_PG("ARREDONDAMENTO");
            this.Property(t => t.TAMANHOBYTES).HasColumnName_FB_PG("TAMANHOBYTES");
            this.Property(t => t.INTERVALOMINIMO).HasColumnName_FB_PG("INTERVALOMINIMO");
            this.Property(t => t.INTERVALOMAXIMO).HasColumnName_FB_PG("INTERVALOMAXIMO");
            this.Property(t => t.TIPO_CAMPO).HasColumnName_FB_PG("TIPO_CAMPO");

            // Relationships
            this.HasRequired(t => t.DISPOSITIVOS_COMANDOS)
                .WithMany(t => t.DISPOSITIVOS_COMANDOS_PARAM)
                .HasForeignKey(d => d.CODIGODISPOSITIVOCOMANDO);
        }
    }
}
