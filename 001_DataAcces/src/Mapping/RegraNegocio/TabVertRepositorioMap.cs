/*
 * Maps TabVertRepositorio to TAB_VERT_REPOSITORIO. Each row carries control, group, table and
 * field codes, a parent key (CODIGO_PK_PAI), a deletion flag, and four VALOR_ columns for the
 * stored value. Only VALOR_STRING has a length limit; the other value columns keep EF's default
 * conventions.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    public class TabVertRepositorioMap : EntityTypeConfiguration<TabVertRepositorio>
    {
        /// <summary>
        /// CODIGO is not generated by the database. Code creating a row must assign a unique CODIGO
        /// before SaveChanges, or the insert collides with an existing key.
        /// </summary>
        public TabVertRepositorioMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            this.Property(t => t.VALOR_STRING)
                .HasMaxLength(250);

            // APAGADO must always hold exactly one character and is never null.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("TAB_VERT_REPOSITORIO");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_CONTROLE).HasColumnName_FB_PG("CODIGO_CONTROLE");
            this.Property(t => t.CODIGO_GRUPO).HasColumnName_FB_PG("CODIGO_GRUPO");
            this.Property(t => t.CODIGO_TABELA).HasColumnName_FB_PG("CODIGO_TABELA");
            this.Property(t => t.CODIGO_CAMPO).HasColumnName_FB_PG("CODIGO_CAMPO");
            this.Property(t => t.VALOR_STRING).HasColumnName_FB_PG("VALOR_STRING");
            this.Property(t => t.VALOR_INTEIRO).HasColumnName_FB_PG("VALOR_INTEIRO");
            this.Property(t => t.VALOR_FLOAT).HasColumnName_FB_PG("VALOR_FLOAT");
            this.Property(t => t.VALOR_DATETIME).HasColumnName_FB_PG("VALOR_DATETIME");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.CODIGO_PK_PAI).HasColumnName_FB_PG("CODIGO_PK_PAI");
        }
    }
}
