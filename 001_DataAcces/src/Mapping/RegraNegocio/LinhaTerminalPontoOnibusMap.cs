/*
 * Maps LinhaTerminalPontoOnibus for Entity Framework: CODIGO is the key, each row must belong to a
 * Terminal through CODIGO_LINHA_TERMINAL, and every scalar property is bound to a column of
 * LINHAS_TERMINAIS_PONTO_ONIBUS through the _FB_PG helpers.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class LinhaTerminalPontoOnibusMap : EntityTypeConfiguration<LinhaTerminalPontoOnibus>
    {
        public LinhaTerminalPontoOnibusMap()
        {
            HasKey(t => t.CODIGO);

            // With Identity the database fills CODIGO on insert and EF reads it back, so a value
            // set in code before saving is not sent.
            Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // The relationship is required, so a row cannot be saved without a Terminal, and the
            // Terminal lists its rows in ListaLinhasTerminaisPontoOnibus.
            HasRequired(t => t.Terminal)
                .WithMany(r => r.ListaLinhasTerminaisPontoOnibus)
                .HasForeignKey(d => d.CODIGO_LINHA_TERMINAL);

            this.ToTable_FB_PG("LINHAS_TERMINAIS_PONTO_ONIBUS");
            Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            Property(t => t.CODIGO_LINHA_TERMINAL).HasColumnName_FB_PG("CODIGO_LINHA_TERMINAL");
            Property(t => t.CODIGO_LINHA_ENL_PONTO_ONIBUS).HasColumnName_FB_PG("CODIGO_LINHA_ENL_PONTO_ONIBUS");
            Property(t => t.HORA_REALIZADA_PASSAGEM).HasColumnName_FB_PG("HORA_REALIZADA_PASSAGEM");
            Property(t => t.HORA_REALIZADA_PARADA).HasColumnName_FB_PG("HORA_REALIZADA_PARADA");
        }
    }
}
