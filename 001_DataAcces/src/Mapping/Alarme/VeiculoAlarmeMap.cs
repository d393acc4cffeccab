/*
 * Entity Framework configuration binding VeiculoAlarme to VEICULOS_ALARMES. CODIGO is the identity
 * key, STATUS is a fixed one-character value, and UF is a required fixed two-character value.
 * Every other listed property gets a column of the same name through HasColumnName_FB_PG.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Alarme;

namespace DataAcces.Mapping.Alarme
{
    public class VeiculoAlarmeMap : EntityTypeConfiguration<VeiculoAlarme>
    {
        public VeiculoAlarmeMap()
        {
            this.HasKey(t => t.CODIGO);
            // Identity means the database assigns CODIGO on insert, so a value set in code before
            // saving is not used.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // IsFixedLength with HasMaxLength(1) gives STATUS a fixed one-character column.
            this.Property(t => t.STATUS).IsFixedLength().HasMaxLength(1);
            // UF is the only property configured as required here, and it is fixed at two
            // characters.
            this.Property(t => t.UF).IsRequired().IsFixedLength().HasMaxLength(2);

            // Table and column names go through the _FB_PG extension helpers rather than plain
            // ToTable and HasColumnName.
            this.ToTable_FB_PG("VEICULOS_ALARMES");
            // Each string is the database column name, so renaming a C# property leaves the column
            // binding intact, but the string must change if the column does.
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOVEICULO).HasColumnName_FB_PG("CODIGOVEICULO");
            this.Property(t => t.CODIGOAVL).HasColumnName_FB_PG("CODIGOAVL");
            this.Property(t => t.CODIGODISPOSITIVO).HasColumnName_FB_PG("CODIGODISPOSITIVO");
            this.Property(t => t.CODIGOALARMEEVENTO).HasColumnName_FB_PG("CODIGOALARMEEVENTO");
            this.Property(t => t.CODIGOEMPRESA).HasColumnName_FB_PG("CODIGOEMPRESA");
            this.Property(t => t.DATAHORA_ALARME).HasColumnName_FB_PG("DATAHORA_ALARME");
            this.Property(t => t.DATAHORA_FIM).HasColumnName_FB_PG("DATAHORA_FIM");
            this.Property(t => t.DATAHORA_GMT).HasColumnName_FB_PG("DATAHORA_GMT");
            this.Property(t => t.DATAHORA_FIM_GMT).HasColumnName_FB_PG("DATAHORA_FIM_GMT");
            this.Property(t => t.EVENTO_SINCRONIZADO).HasColumnName_FB_PG("EVENTO_SINCRONIZADO");
            this.Property(t => t.STATUS).HasColumnName_FB_PG("STATUS");
            this.Property(t => t.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
            this.Property(t => t.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            this.Property(t => t.VELOCIDADE).HasColumnName_FB_PG("VELOCIDADE");
            this.Property(t => t.REGRA_ORIGEM).HasColumnName_FB_PG("REGRA_ORIGEM");
            this.Property(t => t.CODIGOLINHA).HasColumnName_FB_PG("CODIGOLINHA");
            this.Property(t => t.CODIGOREGISTROTERMINAL).HasColumnName_FB_PG("CODIGOREGISTROTERMINAL");
            this.Property(t => t.CODIGOREGISTROTERMINAL_OCORRENC).HasColumnName_FB_PG("CODIGOREGISTROTERMINAL_OCORRENC");
            this.Property(t => t.UF).HasColumnName_FB_PG("UF");
            this.Property(t => t.CODIGO_OPERACAO).HasColumnName_FB_PG("CODIGO_OPERACAO");
            this.Property(t => t.IDENTIFICADOR_DE).HasColumnName_FB_PG("IDENTIFICADOR_DE");
        }
    }
}
