/*
 * Maps LinhasEnlacesPontosOnibusCriadosPosicao to LINHAS_ENLACES_PTOS_CRIADOS_POS. Each row holds
 * a latitude, longitude, DATA_HORA and vehicle code and hangs from one
 * LinhasEnlacesPontosOnibusCriadosQtd row through CODIGO_ENLACE_PTO_CRIADOS_QT.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlacesPontosOnibusCriadosPosicaoMap : EntityTypeConfiguration<LinhasEnlacesPontosOnibusCriadosPosicao>
    {
        public LinhasEnlacesPontosOnibusCriadosPosicaoMap()
        {
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // The relationship is required, so a position cannot be saved without a parent Qtd
            // row. The parent exposes its positions as
            // ListaLinhasEnlacesPontosOnibusCriadosPosicao, and the foreign key is treated as
            // non-nullable.
            HasRequired(t => t.LinhasEnlacesPontosOnibusCriadosQtd)
                .WithMany(t => t.ListaLinhasEnlacesPontosOnibusCriadosPosicao)
                .HasForeignKey(d => d.CODIGO_ENLACE_PTO_CRIADOS_QT);

            this.ToTable_FB_PG("LINHAS_ENLACES_PTOS_CRIADOS_POS");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.CODIGO_ENLACE_PTO_CRIADOS_QT).HasColumnName_FB_PG("CODIGO_ENLACE_PTO_CRIADOS_QT");
            Property(t => t.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            Property(t => t.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
            Property(t => t.DATA_HORA).HasColumnName_FB_PG("DATA_HORA");
            Property(t => t.CODIGO_VEICULO).HasColumnName_FB_PG("CODIGO_VEICULO");
        }
    }
}
