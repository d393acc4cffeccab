/*
 * Maps ConfigAlarme onto VIEW_BUS_NET_ALARME_CONFIG for Entity Framework, binding each property to
 * a column of the same name. Only the key is configured beyond naming: there are no lengths,
 * required flags or relationships, so the entity stands alone and its column types follow the
 * property types. The long run of mappings is flat; none depends on another, and their order has
 * no effect.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Alarme;

namespace DataAcces.Mapping.Alarme
{
    public class ConfigAlarmeMap : EntityTypeConfiguration<ConfigAlarme>
    {
        public ConfigAlarmeMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // With None, CODIGO is neither generated nor read back on insert, so whatever value
            // the entity holds is the key EF tracks. Two instances with the same CODIGO cannot be
            // attached to one context.
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            
            // Queries for ConfigAlarme read from this name. EF uses the key above to identify the
            // returned rows, so two rows that share a CODIGO are collapsed onto one tracked
            // entity.
            this.ToTable_FB_PG("VIEW_BUS_NET_ALARME_CONFIG");
            // Column names repeat the property names exactly. If a column is renamed, the string
            // here must change, not the property name.
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOALARME).HasColumnName_FB_PG("CODIGOALARME");
            this.Property(t => t.CODIGOOPERACAO).HasColumnName_FB_PG("CODIGOOPERACAO");
            this.Property(t => t.OPERACAO).HasColumnName_FB_PG("OPERACAO");
            this.Property(t => t.ID_EVENTO).HasColumnName_FB_PG("ID_EVENTO");
            this.Property(t => t.EVENTO).HasColumnName_FB_PG("EVENTO");
            this.Property(t => t.DESCRICAO_USUARIO).HasColumnName_FB_PG("DESCRICAO_USUARIO");
            this.Property(t => t.PADRAO_ALARME).HasColumnName_FB_PG("PADRAO_ALARME");
            this.Property(t => t.ID_DISPOSITIVO).HasColumnName_FB_PG("ID_DISPOSITIVO");
            this.Property(t => t.DISPOSITIVO).HasColumnName_FB_PG("DISPOSITIVO");
            this.Property(t => t.INSTANCIAEXECUCAO).HasColumnName_FB_PG("INSTANCIAEXECUCAO");
            this.Property(t => t.ORIGEM_EVENTO).HasColumnName_FB_PG("ORIGEM_EVENTO");
            this.Property(t => t.PRIORIDADE).HasColumnName_FB_PG("PRIORIDADE");
            this.Property(t => t.NIVEL_ACESSO).HasColumnName_FB_PG("NIVEL_ACESSO");
            this.Property(t => t.ALARME_RELATORIO).HasColumnName_FB_PG("ALARME_RELATORIO");
            this.Property(t => t.ATIVAR_STATUS).HasColumnName_FB_PG("ATIVAR_STATUS");
            this.Property(t => t.PERSISTENTE).HasColumnName_FB_PG("PERSISTENTE");
            this.Property(t => t.VALIDAR_TODAS).HasColumnName_FB_PG("VALIDAR_TODAS");
            this.Property(t => t.CODIGOSTATUS).HasColumnName_FB_PG("CODIGOSTATUS");
            this.Property(t => t.NOTIFICARVEICULO_AOVALIDAR).HasColumnName_FB_PG("NOTIFICARVEICULO_AOVALIDAR");
            this.Property(t => t.NOTIFICARVEICULO_AONAOVALIDAR).HasColumnName_FB_PG("NOTIFICARVEICULO_AONAOVALIDAR");
            this.Property(t => t.TEXTO_AOVALIDAR).HasColumnName_FB_PG("TEXTO_AOVALIDAR");
            this.Property(t => t.TEXTO_AONAOVALIDAR).HasColumnName_FB_PG("TEXTO_AONAOVALIDAR");
            this.Property(t => t.QUEBRA_ITINERARIO_BUS).HasColumnName_FB_PG("QUEBRA_ITINERARIO_BUS");
            this.Property(t => t.QUEBRA_SEQUENCIA_BUS).HasColumnName_FB_PG("QUEBRA_SEQUENCIA_BUS");
            this.Property(t => t.CHEGADA_ADIANTADA_BUS).HasColumnName_FB_PG("CHEGADA_ADIANTADA_BUS");
            this.Property(t => t.CHEGADA_ATRASADA_BUS).HasColumnName_FB_PG("CHEGADA_ATRASADA_BUS");
            this.Property(t => t.SAIDA_ADIANTADA_BUS).HasColumnName_FB_PG("SAIDA_ADIANTADA_BUS");
            this.Property(t => t.SAIDA_ATRASADA_BUS).HasColumnName_FB_PG("SAIDA_ATRASADA_BUS");
            this.Property(t => t.PERMANENCIA_MENOR_BUS).HasColumnName_FB_PG("PERMANENCIA_MENOR_BUS");
            this.Property(t => t.PERMANENCIA_MAIOR_BUS).HasColumnName_FB_PG("PERMANENCIA_MAIOR_BUS");
            this.Property(t => t.COMBOIO_BUS).HasColumnName_FB_PG("COMBOIO_BUS");
            this.Property(t => t.PREVISAO_CHEGADA_ATRASADA).HasColumnName_FB_PG("PREVISAO_CHEGADA_ATRASADA");
            this.Property(t => t.ROTO_EXCESSO_VEL_COM_CHUVA).HasColumnName_FB_PG("ROTO_EXCESSO_VEL_COM_CHUVA");
            this.Property(t => t.ROTO_EXCESSO_VEL_SEM_CHUVA).HasColumnName_FB_PG("ROTO_EXCESSO_VEL_SEM_CHUVA");
            this.Property(t => t.ROTO_PARADA_INDEVIDA).HasColumnName_FB_PG("ROTO_PARADA_INDEVIDA");
            this.Property(t => t.ROTO_RESTRICAO_HORARIO).HasColumnName_FB_PG("ROTO_RESTRICAO_HORARIO");
            this.Property(t => t.SUPRESSAO_VIAGEM).HasColumnName_FB_PG("SUPRESSAO_VIAGEM");
            this.Property(t => t.QUEBRA_PLANEJAMENTO).HasColumnName_FB_PG("QUEBRA_PLANEJAMENTO");
            this.Property(t => t.ATRASO_OPERACAO).HasColumnName_FB_PG("ATRASO_OPERACAO");
            this.Property(t => t.SAIDA_NAO_REALIZADA).HasColumnName_FB_PG("SAIDA_NAO_REALIZADA");
            // A property added to ConfigAlarme without a line here is still mapped by EF
            // convention to a column named after it, so the source must expose that column or the
            // property must be excluded from the model.
            this.Property(t => t.TRATAMENTO_AUTOMATICO).HasColumnName_FB_PG("TRATAMENTO_AUTOMATICO");
        }
    }
}
