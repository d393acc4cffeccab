/*
 * Maps LinhasFcvsPercPrevLog to LINHAS_FCVS_PERC_PREV_LOG, with a database-generated key and two
 * data columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;

namespace DataAcces.Mapping.RegraNegocio.PercentualPrevisao
{
    public class LinhasFcvsPercPrevLogMap : EntityTypeConfiguration<LinhasFcvsPercPrevLog>
    {
        public LinhasFcvsPercPrevLogMap()
        {
            // Primary Key
            this.HasKey(t => t.Codigo);

            // Identity: the database assigns CODIGO on insert and Entity Framework reads it back
            // into Codigo after SaveChanges, so a value set beforehand is not sent.
            this.Property(t => t.Codigo).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_FCVS_PERC_PREV_LOG");
            this.Property(t => t.Codigo).HasColumnName_FB_PG("CODIGO");
            // CodigoLinhasTabelas is only a column here, and no relationship or navigation is
            // configured for it.
            this.Property(t => t.CodigoLinhasTabelas).HasColumnName_FB_PG("CODIGO_LINHAS_TABELAS");
            this.Property(t => t.Logs).HasColumnName_FB_PG("LOGS");
        }
    }
}
