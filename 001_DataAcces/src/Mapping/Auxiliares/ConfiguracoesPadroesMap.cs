/*
 * Maps the ConfiguracoesPadroesEmpresa entity onto the EMPRESAS table for Entity Framework. Ten
 * string properties are first given constraints: APAGADO plus nine BUS_* flags are required,
 * fixed-length and one character long, and DESCRICAO is limited to 250 characters. Every mapped
 * property then has its column name passed through HasColumnName_FB_PG, and each column name
 * matches the property name. The key is not generated by the database, so callers must supply
 * CODIGO on insert.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using DataAcces.Entidades.Auxiliares;

namespace DataAcces.Mapping.Auxiliares
{
    /// <summary>
    /// The entity is named ConfiguracoesPadroesEmpresa, not after the map or the table, so look it
    /// up by the entity name.
    /// </summary>
    public class ConfiguracoesPadroesMap : EntityTypeConfiguration<ConfiguracoesPadroesEmpresa>
    {
        /// <summary>
        /// Calling Property again for the same property returns the same configuration, so the
        /// constraints set first and the column names set later combine rather than replace each
        /// other. Because CODIGO uses DatabaseGeneratedOption.None, EF sends whatever key the
        /// entity holds. If CODIGO is left at its default value, that default is what gets
        /// inserted.
        /// </summary>
        public ConfiguracoesPadroesMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(pk => pk.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // DESCRICAO is capped at 250 characters but not marked required, so null is accepted.
            this.Property(t => t.DESCRICAO)
                .HasMaxLength(250);
            // APAGADO and the nine blocks that follow all have the same shape: required,
            // fixed-length, length 1. With IsRequired, EF validation rejects a null value on
            // SaveChanges before any SQL is sent.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            // This block and the next six BUS_COMANDO_PLEDS_* blocks are identical. A new flag
            // added to the column list below stays unconstrained unless it gets a matching block
            // here.
            this.Property(t => t.BUS_COMANDO_PLEDS_COMBOIO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_COMANDO_PLEDS_CHG_AD)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_COMANDO_PLEDS_CHG_AT)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_COMANDO_PLEDS_SAIDA_AD)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_COMANDO_PLEDS_SAIDA_AT)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_COMANDO_PLEDS_PREVISAO_AD)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_COMANDO_PLEDS_PREVISAO_AT)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            // These last two flags are also required single characters. The other BUS_* properties
            // mapped below get no rules here, so EF conventions set their nullability and size.
            this.Property(t => t.BUS_ALARME_ADIANT_PRIMEIRO_RT)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_ATIVA_PERCENT_PRECISAO_ITI)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);


            // Table & Column Mappings
            this.ToTable_FB_PG( "EMPRESAS");
            // Each column name is given exactly as the property name, and the table name above
            // goes through ToTable_FB_PG in the same way.
            this.Property(c => c.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(c => c.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            this.Property(c => c.APAGADO).HasColumnName_FB_PG("APAGADO");
            // BUS_TERMINAL_SAIDA through BUS_TEMPO_LIMITE_AT only receive a column name. Their
            // type and nullability come from the entity's CLR property types.
            this.Property(c => c.BUS_TERMINAL_SAIDA).HasColumnName_FB_PG("BUS_TERMINAL_SAIDA");
            this.Property(c => c.BUS_COMPRESSAO_ENTLINHA_ATIVA).HasColumnName_FB_PG("BUS_COMPRESSAO_ENTLINHA_ATIVA");
            this.Property(c => c.BUS_COMPRESSAO_ENTLINHA_INATIVA).HasColumnName_FB_PG("BUS_COMPRESSAO_ENTLINHA_INATIVA");
            this.Property(c => c.BUS_COMPRESSAO_SAIDA).HasColumnName_FB_PG("BUS_COMPRESSAO_SAIDA");
            this.Property(c => c.BUS_ITINERARIO_SAIDA).HasColumnName_FB_PG("BUS_ITINERARIO_SAIDA");
            this.Property(c => c.BUS_ITINERARIO_DISTANCIA).HasColumnName_FB_PG("BUS_ITINERARIO_DISTANCIA");
            this.Property(c => c.BUS_COMBOIO_TOLER_TEMPO).HasColumnName_FB_PG("BUS_COMBOIO_TOLER_TEMPO");
            this.Property(c => c.BUS_COMBOIO_TOLER_DISTANCIA_MET).HasColumnName_FB_PG("BUS_COMBOIO_TOLER_DISTANCIA_MET");
            this.Property(c => c.BUS_HORA_DEL_LINHAS_FINALIZADAS).HasColumnName_FB_PG("BUS_HORA_DEL_LINHAS_FINALIZADAS");
            this.Property(c => c.BUS_PERCENTUAL_CALC_PREVISAO).HasColumnName_FB_PG("BUS_PERCENTUAL_CALC_PREVISAO");
            this.Property(c => c.BUS_ITINERARIO_ENTRADA).HasColumnName_FB_PG("BUS_ITINERARIO_ENTRADA");
            this.Property(c => c.BUS_PREVISAO_DELTA_CHEGADA_AD).HasColumnName_FB_PG("BUS_PREVISAO_DELTA_CHEGADA_AD");
            this.Property(c => c.BUS_PREVISAO_DELTA_CHEGADA_AT).HasColumnName_FB_PG("BUS_PREVISAO_DELTA_CHEGADA_AT");
            this.Property(c => c.BUS_TOLER_DELTA_CHEG_ATRASADA).HasColumnName_FB_PG("BUS_TOLER_DELTA_CHEG_ATRASADA");
            this.Property(c => c.BUS_TOLER_DELTA_SAIDA_ADIANTADA).HasColumnName_FB_PG("BUS_TOLER_DELTA_SAIDA_ADIANTADA");
            this.Property(c => c.BUS_TOLER_DELTA_SAIDA_ATRASADA).HasColumnName_FB_PG("BUS_TOLER_DELTA_SAIDA_ATRASADA");
            this.Property(c => c.BUS_TOLER_DELTA_CHEG_ADIANTADA).HasColumnName_FB_PG("BUS_TOLER_DELTA_CHEG_ADIANTADA");
            this.Property(c => c.BUS_TOLERANCIA_CHEG_ATRASADA).HasColumnName_FB_PG("BUS_TOLERANCIA_CHEG_ATRASADA");
            this.Property(c => c.BUS_TOLERANCIA_SAIDA_ADIANTADA).HasColumnName_FB_PG("BUS_TOLERANCIA_SAIDA_ADIANTADA");
            this.Property(c => c.BUS_TOLERANCIA_SAIDA_ATRASADA).HasColumnName_FB_PG("BUS_TOLERANCIA_SAIDA_ATRASADA");
            this.Property(c => c.BUS_TOLERANCIA_CHEG_ADIANTADA).HasColumnName_FB_PG("BUS_TOLERANCIA_CHEG_ADIANTADA");
            this.Property(c => c.SINOTICO_DETALHES_TEMPO).HasColumnName_FB_PG("SINOTICO_DETALHES_TEMPO");
            this.Property(c => c.BUS_NUM_PACOTES_ACUMULAR_REPROC).HasColumnName_FB_PG("BUS_NUM_PACOTES_ACUMULAR_REPROC");
            this.Property(c => c.BUS_NUM_PACOTES_ACUMULAR_TEMP_R).HasColumnName_FB_PG("BUS_NUM_PACOTES_ACUMULAR_TEMP_R");
            this.Property(c => c.BUS_TEMPO_INICIA_FCV_SEGUNDO_RT).HasColumnName_FB_PG("BUS_TEMPO_INICIA_FCV_SEGUNDO_RT");
            this.Property(c => c.BUS_MAXIMO_ATRASADO_ATIVA_FCV).HasColumnName_FB_PG("BUS_MAXIMO_ATRASADO_ATIVA_FCV");
            this.Property(c => c.BUS_TEMPO_LIMITE_AD).HasColumnName_FB_PG("BUS_TEMPO_LIMITE_AD");
            this.Property(c => c.BUS_TEMPO_LIMITE_AT).HasColumnName_FB_PG("BUS_TEMPO_LIMITE_AT");
            // These seven PLEDS mappings, along with BUS_ALARME_ADIANT_PRIMEIRO_RT and
            // BUS_ATIVA_PERCENT_PRECISAO_ITI further down, combine with the required and length
            // rules set earlier in the constructor.
            this.Property(c => c.BUS_COMANDO_PLEDS_COMBOIO).HasColumnName_FB_PG("BUS_COMANDO_PLEDS_COMBOIO");
            this.Property(c => c.BUS_COMANDO_PLEDS_CHG_AD).HasColumnName_FB_PG("BUS_COMANDO_PLEDS_CHG_AD");
            this.Property(c => c.BUS_COMANDO_PLEDS_CHG_AT).HasColumnName_FB_PG("BUS_COMANDO_PLEDS_CHG_AT");
            this.Property(c => c.BUS_COMANDO_PLEDS_SAIDA_AD).HasColumnName_FB_PG("BUS_COMANDO_PLEDS_SAIDA_AD");
            this.Property(c => c.BUS_COMANDO_PLEDS_SAIDA_AT).HasColumnName_FB_PG("BUS_COMANDO_PLEDS_SAIDA_AT");
            this.Property(c => c.BUS_COMANDO_PLEDS_PREVISAO_AD).HasColumnName_FB_PG("BUS_COMANDO_PLEDS_PREVISAO_AD");
            this.Property(c => c.BUS_COMANDO_PLEDS_PREVISAO_AT).HasColumnName_FB_PG("BUS_COMANDO_PLEDS_PREVISAO_AT");
            this.Property(c => c.BUS_DISTANCIA_AFASTAMENTO).HasColumnName_FB_PG("BUS_DISTANCIA_AFASTAMENTO");
            this.Property(c => c.BUS_TEMPO_SET_RG_SEGUINTE_HIST).HasColumnName_FB_PG("BUS_TEMPO_SET_RG_SEGUINTE_HIST");
            this.Property(c => c.BUS_MAXIMO_ADIANTADO_INICIA_FCV).HasColumnName_FB_PG("BUS_MAXIMO_ADIANTADO_INICIA_FCV");
            this.Property(c => c.BUS_ALARME_ADIANT_PRIMEIRO_RT).HasColumnName_FB_PG("BUS_ALARME_ADIANT_PRIMEIRO_RT");
            this.Property(c => c.BUS_TABELA_CRIA_PONTO_ONIBUS).HasColumnName_FB_PG("BUS_TABELA_CRIA_PONTO_ONIBUS");
            this.Property(c => c.BUS_DESCRICAO_TAB_PONTO_ONIBUS).HasColumnName_FB_PG("BUS_DESCRICAO_TAB_PONTO_ONIBUS");
            this.Property(c => c.BUS_IDENT_TAB_PONTO_ONIBUS).HasColumnName_FB_PG("BUS_IDENT_TAB_PONTO_ONIBUS");
            this.Property(c => c.BUS_ATIVA_PERCENT_PRECISAO_ITI).HasColumnName_FB_PG("BUS_ATIVA_PERCENT_PRECISAO_ITI");
            // CODIGO_OPERACAO_DESLOCAMENTO is mapped as a plain column, and this class configures
            // no relationship for it.
            this.Property(c => c.CODIGO_OPERACAO_DESLOCAMENTO).HasColumnName_FB_PG("CODIGO_OPERACAO_DESLOCAMENTO");
        }
    }
}
