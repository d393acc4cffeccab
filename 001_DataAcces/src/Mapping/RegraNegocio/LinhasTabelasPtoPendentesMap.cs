/*
 * Configures two entities of nearly the same shape: EnlaceItinerarioPendente against
 * LINHAS_TABELAS_ITI_PENDENTES and LinhasTabelasPtoPendentes_old against
 * LINHAS_TABELAS_PTO_PENDENTES. Both key on a database-generated CODIGO. Both carry a line-table
 * code, initial and final terminal codes, an enlace code, a PROCESSADO marker with its
 * DATA_HORA_PROCESSADO and a vehicle code. The second also maps DATA_HORA_ABERTURA_PORTA and
 * restricts PROCESSADO to one fixed-width character.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class EnlaceItinerarioPendenteMap : EntityTypeConfiguration<EnlaceItinerarioPendente>
    {
        public EnlaceItinerarioPendenteMap()
        {
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);            

            this.ToTable_FB_PG("LINHAS_TABELAS_ITI_PENDENTES");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.CODIGO_LINHA_TABELA).HasColumnName_FB_PG("CODIGO_LINHA_TABELA");            
            Property(t => t.CODIGO_LINHA_TERMINAL_INICIAL).HasColumnName_FB_PG("CODIGO_LINHA_TERMINAL_INICIAL");            
            Property(t => t.CODIGO_LINHA_TERMINAL_FINAL).HasColumnName_FB_PG("CODIGO_LINHA_TERMINAL_FINAL");            
            Property(t => t.CODIGO_ENLACE).HasColumnName_FB_PG("CODIGO_ENLACE");            
            // Unlike the map below, PROCESSADO gets no required, length or fixed-width setting
            // here, so its column facets come from the Entity Framework conventions for the
            // property's type.
            Property(t => t.PROCESSADO).HasColumnName_FB_PG("PROCESSADO");            
            Property(t => t.CODIGO_VEICULO).HasColumnName_FB_PG("CODIGO_VEICULO");
            Property(t => t.DATA_HORA_PROCESSADO).HasColumnName_FB_PG("DATA_HORA_PROCESSADO");
        }
    }



    /// <summary>
    /// Maps the same columns as EnlaceItinerarioPendenteMap plus DATA_HORA_ABERTURA_PORTA, but
    /// against a different table, so rows written through one entity are not visible through the
    /// other.
    /// </summary>
    public class LinhasTabelasPtoPendentesMap_old : EntityTypeConfiguration<LinhasTabelasPtoPendentes_old>
    {
        public LinhasTabelasPtoPendentesMap_old()
        {
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // PROCESSADO is required, fixed width and one character long here, so EF rejects a
            // null or multi-character value on save.
            Property(t => t.PROCESSADO)
                .IsRequired().IsFixedLength().HasMaxLength(1);

            this.ToTable_FB_PG("LINHAS_TABELAS_PTO_PENDENTES");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.CODIGO_LINHA_TABELA).HasColumnName_FB_PG("CODIGO_LINHA_TABELA");
            Property(t => t.CODIGO_LINHA_TERMINAL_INICIAL).HasColumnName_FB_PG("CODIGO_LINHA_TERMINAL_INICIAL");
            Property(t => t.CODIGO_LINHA_TERMINAL_FINAL).HasColumnName_FB_PG("CODIGO_LINHA_TERMINAL_FINAL");
            Property(t => t.CODIGO_ENLACE).HasColumnName_FB_PG("CODIGO_ENLACE");
            Property(t => t.PROCESSADO).HasColumnName_FB_PG("PROCESSADO");
            Property(t => t.DATA_HORA_PROCESSADO).HasColumnName_FB_PG("DATA_HORA_PROCESSADO");
            Property(t => t.CODIGO_VEICULO).HasColumnName_FB_PG("CODIGO_VEICULO");
            Property(t => t.DATA_HORA_ABERTURA_PORTA).HasColumnName_FB_PG("DATA_HORA_ABERTURA_PORTA");
        }
    }
}
