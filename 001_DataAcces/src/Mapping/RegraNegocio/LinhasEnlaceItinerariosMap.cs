/*
 * Maps LinhasEnlaceItinerarios onto the LINHAS_ENLACES table, which is a different table from
 * LINHAS_ENLACES_ITINERARIOS used by the coordinate map. It sets a CODIGO key the application
 * assigns, length limits, one-character flags and then a column per property. Most properties
 * share their column's name, but three are renamed. LINQ queries must use the property names,
 * while raw SQL must use the column names.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlaceItinerariosMap : EntityTypeConfiguration<LinhasEnlaceItinerarios>
    {
        public LinhasEnlaceItinerariosMap()
        {
            this.HasKey(t => new {t.CODIGO });
            this.Property(t => t.CODIGO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(t => t.IDENTIFICADOR).HasMaxLength(64);
            this.Property(t => t.DESCRICAO).HasMaxLength(250);
            // APAGADO and ATIVO are required fixed one-character columns, so neither a null nor a
            // longer string fits them.
            this.Property(t => t.APAGADO).IsRequired().IsFixedLength().HasMaxLength(1);
            this.Property(t => t.PLATAFORMA).HasMaxLength(64);
            this.Property(t => t.ATIVO).IsRequired().IsFixedLength().HasMaxLength(1);

            this.ToTable_FB_PG("LINHAS_ENLACES");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOLINHA).HasColumnName_FB_PG("CODIGOLINHA");
            // CodigoTerminalInicio and CodigoTerminalFim are stored in CODIGOGRUPOENTIDADEINI and
            // CODIGOGRUPOENTIDADEFIM. Only these strings tie them to those columns, so renaming a
            // property leaves the column name unchanged.
            this.Property(t => t.CodigoTerminalInicio).HasColumnName_FB_PG("CODIGOGRUPOENTIDADEINI");
            this.Property(t => t.CodigoTerminalFim).HasColumnName_FB_PG("CODIGOGRUPOENTIDADEFIM");
            this.Property(t => t.IDENTIFICADOR).HasColumnName_FB_PG("IDENTIFICADOR");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            // DistanciaTotalMetros is read from and written to DISTANCIATOTAL.
            this.Property(t => t.DistanciaTotalMetros).HasColumnName_FB_PG("DISTANCIATOTAL");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            // The distance, compression, tolerance and packet-count columns get no facets here, so
            // their SQL types and nullability come from their property types by convention.
            this.Property(t => t.DISTANCIA_AFASTAMENTO).HasColumnName_FB_PG("DISTANCIA_AFASTAMENTO");
            this.Property(t => t.COMPRESSAO_ENTRADA_ATIVA).HasColumnName_FB_PG("COMPRESSAO_ENTRADA_ATIVA");
            this.Property(t => t.COMPRESSAO_ENTRADA_INATIVA).HasColumnName_FB_PG("COMPRESSAO_ENTRADA_INATIVA");
            this.Property(t => t.COMPRESSAO_SAIDA).HasColumnName_FB_PG("COMPRESSAO_SAIDA");
            this.Property(t => t.TERMINAL_SAIDA).HasColumnName_FB_PG("TERMINAL_SAIDA");
            this.Property(t => t.TOLERANCIA_CHEG_ADIANTADA).HasColumnName_FB_PG("TOLERANCIA_CHEG_ADIANTADA");
            this.Property(t => t.TOLERANCIA_CHEG_ATRASADA).HasColumnName_FB_PG("TOLERANCIA_CHEG_ATRASADA");
            this.Property(t => t.TOLERANCIA_SAIDA_ADIANTADA).HasColumnName_FB_PG("TOLERANCIA_SAIDA_ADIANTADA");
            this.Property(t => t.TOLERANCIA_SAIDA_ATRASADA).HasColumnName_FB_PG("TOLERANCIA_SAIDA_ATRASADA");
            this.Property(t => t.PLATAFORMA).HasColumnName_FB_PG("PLATAFORMA");
            this.Property(t => t.ATIVO).HasColumnName_FB_PG("ATIVO");
            this.Property(t => t.NUM_PACOTES_ACUMULAR_TEMPO_R).HasColumnName_FB_PG("NUM_PACOTES_ACUMULAR_TEMPO_R");
        }
    }
}
