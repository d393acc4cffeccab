/*
 * Maps LinhasEnlacesPontosOnibusCriadosQtd to LINHAS_ENLACES_PTOS_CRIADOS_QT as the middle level
 * of a three-level chain. Each row holds a DIA and QUANTIDADE, belongs to one
 * LinhasEnlacesPontosOnibusCriados row, and owns the Posicao rows configured in
 * LinhasEnlacesPontosOnibusCriadosPosicaoMap.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhasEnlacesPontosOnibusCriadosQtdMap : EntityTypeConfiguration<LinhasEnlacesPontosOnibusCriadosQtd>
    {
        public LinhasEnlacesPontosOnibusCriadosQtdMap()
        {
            HasKey(t => t.CODIGO);

            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // CODIGO_ENLACE_PTO_CRIADOS must reference an existing parent, and EF fills the
            // parent's ListaLinhasEnlacesPontosOnibusCriadosQtd by matching on this key.
            HasRequired(t => t.LinhasEnlacesPontosOnibusCriados)
                .WithMany(t => t.ListaLinhasEnlacesPontosOnibusCriadosQtd)
                .HasForeignKey(d => d.CODIGO_ENLACE_PTO_CRIADOS);

            this.ToTable_FB_PG("LINHAS_ENLACES_PTOS_CRIADOS_QT");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.CODIGO_ENLACE_PTO_CRIADOS).HasColumnName_FB_PG("CODIGO_ENLACE_PTO_CRIADOS");
            Property(t => t.DIA).HasColumnName_FB_PG("DIA");
            Property(t => t.QUANTIDADE).HasColumnName_FB_PG("QUANTIDADE");
        }
    }
}
