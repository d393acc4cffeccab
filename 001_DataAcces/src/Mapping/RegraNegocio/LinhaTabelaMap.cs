/*
 * Configures the Entity Framework 6 model for LinhaTabela: its key, the size limits and fixed
 * width of its text columns, which one-character flags are mandatory, and the table and column
 * name for each property. The constructor only records these settings. They take effect once an
 * instance is added to a DbModelBuilder's configurations, and the order of calls inside it does
 * not change the result. LinhaTabelaVeiculoMap refers back to this entity through
 * CODIGO_LINHA_TABELA.
 */
using DataAcces.Entidades.RegraNegocio;
using System.Data.Entity.ModelConfiguration;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhaTabelaMap : EntityTypeConfiguration<LinhaTabela>
    {
        /// <summary>
        /// CODIGO is the key and is marked as not generated by the database, so the code must
        /// assign it before an insert; two new rows left with the same default value would clash on
        /// the key.
        /// </summary>
        public LinhaTabelaMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // The three identifier columns are limited to 64 characters and have no IsRequired, so
            // they stay nullable.
            this.Property(t => t.IDENTIFICADOR_LINHA)
                .HasMaxLength(64);

            this.Property(t => t.IDENTIFICADOR_TABELA)
                .HasMaxLength(64);

            this.Property(t => t.IDENTIFICADOR_JORNADA)
                .HasMaxLength(64);

            // The description gets a wider limit of 250 characters, the only text column here
            // above 64.
            this.Property(t => t.DESCRICAO_LINHA)
                .HasMaxLength(250);

            this.Property(t => t.TIPO_VEICULO)
                .HasMaxLength(64);

            // CARREGADO, ATUALIZADO and GERAR_OP_REAL_FIMFCV are one-character, fixed-width and
            // required, so a save fails if any of them holds null.
            this.Property(t => t.CARREGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // STATUS_REMOCAO has the same one-character fixed width but no IsRequired, so it may
            // be left null.
            this.Property(t => t.STATUS_REMOCAO)
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.ATUALIZADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.GERAR_OP_REAL_FIMFCV)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_TABELAS");
            // Every column name given here is spelled exactly as its property, and repeating
            // Property for a property already configured above adds to the same configuration
            // rather than replacing it.
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.IDENTIFICADOR_LINHA).HasColumnName_FB_PG("IDENTIFICADOR_LINHA");
            this.Property(t => t.IDENTIFICADOR_TABELA).HasColumnName_FB_PG("IDENTIFICADOR_TABELA");
            this.Property(t => t.IDENTIFICADOR_JORNADA).HasColumnName_FB_PG("IDENTIFICADOR_JORNADA");
            this.Property(t => t.DESCRICAO_LINHA).HasColumnName_FB_PG("DESCRICAO_LINHA");
            // The date, count and code properties appear only in this block, so their types and
            // nullability come from the entity class alone.
            this.Property(t => t.DATA_EXECUCAO).HasColumnName_FB_PG("DATA_EXECUCAO");
            this.Property(t => t.DATA_HORA_ATIVACAO).HasColumnName_FB_PG("DATA_HORA_ATIVACAO");
            this.Property(t => t.VIAGENS).HasColumnName_FB_PG("VIAGENS");
            this.Property(t => t.TIPO_VEICULO).HasColumnName_FB_PG("TIPO_VEICULO");
            this.Property(t => t.DATA_HORA_INICIO).HasColumnName_FB_PG("DATA_HORA_INICIO");
            this.Property(t => t.DATA_HORA_INICIO_GMT).HasColumnName_FB_PG("DATA_HORA_INICIO_GMT");
            this.Property(t => t.CODIGO_LINHA).HasColumnName_FB_PG("CODIGO_LINHA");
            this.Property(t => t.CARREGADO).HasColumnName_FB_PG("CARREGADO");
            this.Property(t => t.STATUS_REMOCAO).HasColumnName_FB_PG("STATUS_REMOCAO");
            this.Property(t => t.DATA_HORA_FIM_REALIZADO).HasColumnName_FB_PG("DATA_HORA_FIM_REALIZADO");
            this.Property(t => t.DATA_HORA_FIM_PREVISTO).HasColumnName_FB_PG("DATA_HORA_FIM_PREVISTO");
            this.Property(t => t.DATA_HORA_FIM_PREVISTO_GMT).HasColumnName_FB_PG("DATA_HORA_FIM_PREVISTO_GMT");
            this.Property(t => t.TIPO_FIM_REALIZADO).HasColumnName_FB_PG("TIPO_FIM_REALIZADO");
            this.Property(t => t.ATUALIZADO).HasColumnName_FB_PG("ATUALIZADO");
            this.Property(t => t.DATA_HORA_INSERCAO).HasColumnName_FB_PG("DATA_HORA_INSERCAO");
            this.Property(t => t.DATAHORA_ULTIMO_HISTORICO).HasColumnName_FB_PG("DATAHORA_ULTIMO_HISTORICO");
            this.Property(t => t.DATAHORA_ULTIMO_HISTORICO_GMT).HasColumnName_FB_PG("DATAHORA_ULTIMO_HISTORICO_GMT");
            this.Property(t => t.DATAHORA_ULTIMO_HISTORICO_ENVIO).HasColumnName_FB_PG("DATAHORA_ULTIMO_HISTORICO_ENVIO");
            this.Property(t => t.VIAGENS_PREVISTAS_REAL).HasColumnName_FB_PG("VIAGENS_PREVISTAS_REAL");
            this.Property(t => t.VIAGENS_REALIZADAS).HasColumnName_FB_PG("VIAGENS_REALIZADAS");
            this.Property(t => t.ALARME_RG_DELETAR).HasColumnName_FB_PG("ALARME_RG_DELETAR");
            this.Property(t => t.CODIGO_OPERACAO).HasColumnName_FB_PG("CODIGO_OPERACAO");
            this.Property(t => t.STATUS_INTEGRACAO).HasColumnName_FB_PG("STATUS_INTEGRACAO");
            this.Property(t => t.INSTANCIA_EXECUCAO).HasColumnName_FB_PG("INSTANCIA_EXECUCAO");
            this.Property(t => t.REPROCESSAMENTO).HasColumnName_FB_PG("REPROCESSAMENTO");
            this.Property(t => t.PERC_PRECISAO_CALCULADO).HasColumnName_FB_PG("PERC_PRECISAO_CALCULADO");
            this.Property(t => t.CODIGO_EMPRESA).HasColumnName_FB_PG("CODIGO_EMPRESA");
            this.Property(t => t.GERAR_OP_REAL_FIMFCV).HasColumnName_FB_PG("GERAR_OP_REAL_FIMFCV");
            this.Property(t => t.OP_REAL_FIMFCV_DATALIMITE).HasColumnName_FB_PG("OP_REAL_FIMFCV_DATALIMITE");
            this.Property(t => t.TROCA).HasColumnName_FB_PG("TROCA");
            // A property added to the entity needs its own line here to get an explicit column
            // name.
            this.Property(t => t.CANCELADO).HasColumnName_FB_PG("CANCELADO");
        }
    }
}
