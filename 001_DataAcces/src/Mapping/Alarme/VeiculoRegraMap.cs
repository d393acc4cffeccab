/*
 * Entity Framework configuration mapping VeiculoRegra onto VIEW_BUS_NET_ALARME_VEICULO, keyed by
 * CODIGO_VEICULO with no database generation. Several property names differ from their column
 * names.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.Alarme;

namespace DataAcces.Mapping.Alarme
{
    public class VeiculoRegraMap : EntityTypeConfiguration<VeiculoRegra>
    {
        public VeiculoRegraMap()
        {
            // CODIGO_VEICULO is the key, so two view rows sharing a CODIGOVEICULO are tracked by
            // Entity Framework as the same entity.
            this.HasKey(t => t.CODIGO_VEICULO);
            this.Property(t => t.CODIGO_VEICULO).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.ToTable_FB_PG("VIEW_BUS_NET_ALARME_VEICULO");
            this.Property(t => t.IDENTIFICADOR).HasColumnName_FB_PG("IDENTIFICADOR");
            // Here and for CODIGO_DISPOSITIVO and CODIGO_ALARME, the column names differ from the
            // property names: CODIGOVEICULO, CODIGODISPOSITIVO and CODIGOALARMES.
            this.Property(t => t.CODIGO_VEICULO).HasColumnName_FB_PG("CODIGOVEICULO");
            this.Property(t => t.CODIGO_DISPOSITIVO).HasColumnName_FB_PG("CODIGODISPOSITIVO");
            this.Property(t => t.NUMERO_SERIE).HasColumnName_FB_PG("NUMERO_SERIE");
            this.Property(t => t.CODIGO_ALARME).HasColumnName_FB_PG("CODIGOALARMES");
            this.Property(t => t.CODIGOOPERACOES).HasColumnName_FB_PG("CODIGOOPERACOES");
            this.Property(t => t.PLACA).HasColumnName_FB_PG("PLACA");
        }
    }
}
