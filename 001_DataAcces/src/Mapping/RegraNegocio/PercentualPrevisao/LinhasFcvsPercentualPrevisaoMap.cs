/*
 * Maps LinhasFcvsPercentualPrevisao to LINHAS_FCVS_PERC_PREVISAO. The key is generated by the
 * database, four identifier columns are capped at 64 characters, and APAGADO is a required single
 * fixed-width character. Every other property is mapped only by column name, so its type and
 * nullability follow the entity's declarations. No relationships are configured, so CODIGO_ENLACE
 * and the ENLACE_ columns hold plain values with no navigation properties.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;

namespace DataAcces.Mapping.RegraNegocio.PercentualPrevisao
{
    public class LinhasFcvsPercentualPrevisaoMap : EntityTypeConfiguration<LinhasFcvsPercentualPrevisao>
    {
        public LinhasFcvsPercentualPrevisaoMap()
        {
            this.HasKey(t => t.CODIGO);
            // Identity key: the value comes from the database on insert and is read back into
            // CODIGO after SaveChanges.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // The 64-character cap is checked by Entity Framework validation when it is enabled.
            // For example, an ID_LINHA of 65 characters makes SaveChanges fail before any SQL is
            // sent.
            this.Property(t => t.ID_LINHA)
                .HasMaxLength(64);

            this.Property(t => t.ID_TABELA)
                .HasMaxLength(64);

            this.Property(t => t.ID_JORNADA)
                .HasMaxLength(64);

            this.Property(t => t.ENLACE_IDENTIFICADOR)
                .HasMaxLength(64);

            // Null is rejected because of IsRequired, and the column is one fixed character wide.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_FCVS_PERC_PREVISAO");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.ID_LINHA).HasColumnName_FB_PG("ID_LINHA");
            this.Property(t => t.ID_TABELA).HasColumnName_FB_PG("ID_TABELA");
            this.Property(t => t.ID_JORNADA).HasColumnName_FB_PG("ID_JORNADA");
            this.Property(t => t.CODIGO_ENLACE).HasColumnName_FB_PG("CODIGO_ENLACE");
            this.Property(t => t.ENLACE_ORIGEM_GRUPO).HasColumnName_FB_PG("ENLACE_ORIGEM_GRUPO");
            this.Property(t => t.ENLACE_DESTINO_GRUPO).HasColumnName_FB_PG("ENLACE_DESTINO_GRUPO");
            this.Property(t => t.ENLACE_IDENTIFICADOR).HasColumnName_FB_PG("ENLACE_IDENTIFICADOR");
            // Departure time, arrival time and their difference are stored as three separate
            // columns, and nothing in this mapping keeps them consistent.
            this.Property(t => t.TERM_ORIGEM_HORA_SAIDA_PREV).HasColumnName_FB_PG("TERM_ORIGEM_HORA_SAIDA_PREV");
            this.Property(t => t.TERM_DESTINO_HORA_CHEGADA_PREV).HasColumnName_FB_PG("TERM_DESTINO_HORA_CHEGADA_PREV");
            this.Property(t => t.TERM_ORIGEM_DESTINO_DIF_TEMPO).HasColumnName_FB_PG("TERM_ORIGEM_DESTINO_DIF_TEMPO");
            this.Property(t => t.DIA_SEMANA).HasColumnName_FB_PG("DIA_SEMANA");
            // The numbered TEMPO_SEMANA and INF_LT_SEMANA columns are separate properties, one per
            // column, not a collection.
            this.Property(t => t.TEMPO_SEMANA_1).HasColumnName_FB_PG("TEMPO_SEMANA_1");
            this.Property(t => t.TEMPO_SEMANA_2).HasColumnName_FB_PG("TEMPO_SEMANA_2");
            this.Property(t => t.TEMPO_SEMANA_3).HasColumnName_FB_PG("TEMPO_SEMANA_3");
            this.Property(t => t.TEMPO_SEMANA_4).HasColumnName_FB_PG("TEMPO_SEMANA_4");
            this.Property(t => t.INF_LT_SEMANA_1).HasColumnName_FB_PG("INF_LT_SEMANA_1");
            this.Property(t => t.INF_LT_SEMANA_2).HasColumnName_FB_PG("INF_LT_SEMANA_2");
            this.Property(t => t.INF_LT_SEMANA_3).HasColumnName_FB_PG("INF_LT_SEMANA_3");
            this.Property(t => t.INF_LT_SEMANA_4).HasColumnName_FB_PG("INF_LT_SEMANA_4");
            this.Property(t => t.TEMPO_ULTIMO_UTILIZADO).HasColumnName_FB_PG("TEMPO_ULTIMO_UTILIZADO");
            this.Property(t => t.TEMPO_QUARENTENA).HasColumnName_FB_PG("TEMPO_QUARENTENA");
            this.Property(t => t.DATA_HORA_ULTIMA_VERIFICACAO).HasColumnName_FB_PG("DATA_HORA_ULTIMA_VERIFICACAO");
            this.Property(t => t.DATA_HORA_ULTIMA_ATUALIZACAO).HasColumnName_FB_PG("DATA_HORA_ULTIMA_ATUALIZACAO");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.VALIDO_ATE).HasColumnName_FB_PG("VALIDO_ATE");
        }
    }
}
