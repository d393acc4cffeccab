/*
 * Maps LinhasEnlacesPontosOnibusCriados to LINHAS_ENLACES_PTOS_CRIADOS: CODIGO is a
 * database-generated key and every other property is bound by name to a column through
 * HasColumnName_FB_PG. No relationship is configured here. The LinhasEnlacesPontosOnibusCriadosQtd
 * map links its rows back to this entity through CODIGO_ENLACE_PTO_CRIADOS.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlacesPontosOnibusCriadosMap : EntityTypeConfiguration<LinhasEnlacesPontosOnibusCriados>
    {
        public LinhasEnlacesPontosOnibusCriadosMap()
        {
            HasKey(t => t.CODIGO);

            // Identity lets the database assign CODIGO on insert, and EF then reads it back. Child
            // Qtd rows added in the same save can therefore receive it as their foreign key.
            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.ToTable_FB_PG("LINHAS_ENLACES_PTOS_CRIADOS");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.LATITUDE_PRIMEIRO_PONTO).HasColumnName_FB_PG("LATITUDE_PRIMEIRO_PONTO");
            Property(t => t.LONGITUDE_PRIMEIRO_PONTO).HasColumnName_FB_PG("LONGITUDE_PRIMEIRO_PONTO");
            Property(t => t.RAIO_PRIMEIRO_PONTO).HasColumnName_FB_PG("RAIO_PRIMEIRO_PONTO");
            Property(t => t.CONVERTIDO).HasColumnName_FB_PG("CONVERTIDO");
            Property(t => t.DATAHORA_PRIMEIRO_PONTO).HasColumnName_FB_PG("DATAHORA_PRIMEIRO_PONTO");
            Property(t => t.LIBERADO_CONVERSAO).HasColumnName_FB_PG("LIBERADO_CONVERSAO");
            Property(t => t.PROCESSADO).HasColumnName_FB_PG("PROCESSADO");
            Property(t => t.ENLACE_GRUPO_INI).HasColumnName_FB_PG("ENLACE_GRUPO_INI");
            Property(t => t.ENLACE_GRUPO_FIM).HasColumnName_FB_PG("ENLACE_GRUPO_FIM");
            Property(t => t.ENLACE_IDENTIFICADOR_ITINERARIO).HasColumnName_FB_PG("ENLACE_IDENTIFICADOR_ITINERARIO");
            Property(t => t.CODIGO_LINHA).HasColumnName_FB_PG("CODIGO_LINHA");
        }
    }
}
