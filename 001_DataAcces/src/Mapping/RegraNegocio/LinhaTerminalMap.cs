/*
 * Configures how Entity Framework maps the LinhaTerminal entity onto the LINHAS_TERMINAIS table.
 * CODIGO is the primary key and is not generated by the database, and the string properties get
 * length and required limits before every property is given an explicit column name. The
 * constructor does all the work, so the configuration takes effect only when an instance is added
 * to a DbModelBuilder's configurations before the model is built. Facets and column names are set
 * in two passes, and both passes call Property on the same member, so they configure the same
 * column.
 */
using System.Data.Entity.ModelConfiguration;
using DataAcces.Entidades.RegraNegocio;

namespace DataAcces.Mapping.RegraNegocio
{
    /// <summary>
    /// The generic argument fixes the entity, so each lambda below must select a property of
    /// LinhaTerminal or the map will not compile.
    /// </summary>
    public class LinhaTerminalMap : EntityTypeConfiguration<LinhaTerminal>
    {
        /// <summary>
        /// With DatabaseGeneratedOption.None on CODIGO, EF sends the key held by the entity on
        /// insert instead of reading one back. Callers must therefore assign a unique CODIGO before
        /// SaveChanges, and two new rows left with the same value would conflict on the key.
        /// </summary>
        public LinhaTerminalMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // This flag and the similar ones below are IsRequired, so the column is non-nullable
            // and a null value fails validation. IsFixedLength with HasMaxLength(1) makes it a
            // fixed one-character column, so any longer string exceeds the limit.
            this.Property(t => t.EXCLUIDO_OPERADOR)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // DESCRICAO_TERMINAL has a length cap but no IsRequired, so unlike the flags it may be
            // null, and it is variable-length rather than fixed.
            this.Property(t => t.DESCRICAO_TERMINAL)
                .HasMaxLength(250);

            this.Property(t => t.TERMINAL_VIGENTE)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Identifier strings are capped at 64 characters and left optional; the other
            // IDENTIFICADOR_* properties below use the same cap.
            this.Property(t => t.IDENTIFICADOR_TERMINAL)
                .HasMaxLength(64);

            this.Property(t => t.IDENTIFICADOR_PROXIMO_TERMINAL)
                .HasMaxLength(64);

            this.Property(t => t.IDENTIFICADOR_ITINERARIO)
                .HasMaxLength(64);

            this.Property(t => t.CHEGADA_ATRASADA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.CHEGADA_ADIANTADA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.SAIDA_ATRASADA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.SAIDA_ADIANTADA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.CHEGADA_ANULADA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.SAIDA_ANULADA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.CHEGADA_VEICULO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.SAIDA_VEICULO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.CHEGADA_REPROCESSO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.SAIDA_REPROCESSO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.CHEGADA_SUPRIMIDA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.SAIDA_SUPRIMIDA)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.CHEGADA_QUEBRA_PLANEJAMENTO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.SAIDA_QUEBRA_PLANEJAMENTO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            this.Property(t => t.IDENTIFICADOR_LINHA)
                .HasMaxLength(64);

            this.Property(t => t.TERMINAL_AVULSO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // DESVIO is the last facet call. Members not configured above, such as the hour,
            // odometer and consumption values, keep EF's conventions, so their nullability follows
            // their CLR types.
            this.Property(t => t.DESVIO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_TERMINAIS");
            // Each column name equals its property name, so renaming a table column means changing
            // only the string here, not the property.
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            // CODIGO_LINHAS_TABELAS and the other CODIGO_* columns are mapped as plain scalar
            // values; this map configures no relationship or foreign key for them.
            this.Property(t => t.CODIGO_LINHAS_TABELAS).HasColumnName_FB_PG("CODIGO_LINHAS_TABELAS");
            // Planned times come in pairs, each HORA_PREVISTA_* column with a _GMT companion
            // mapped next to it, while the HORA_REALIZADA_* columns have none.
            this.Property(t => t.HORA_PREVISTA_CHEGADA).HasColumnName_FB_PG("HORA_PREVISTA_CHEGADA");
            this.Property(t => t.HORA_PREVISTA_CHEGADA_GMT).HasColumnName_FB_PG("HORA_PREVISTA_CHEGADA_GMT");
            this.Property(t => t.HORA_PREVISTA_SAIDA).HasColumnName_FB_PG("HORA_PREVISTA_SAIDA");
            this.Property(t => t.HORA_PREVISTA_SAIDA_GMT).HasColumnName_FB_PG("HORA_PREVISTA_SAIDA_GMT");
            this.Property(t => t.HORA_REALIZADA_CHEGADA).HasColumnName_FB_PG("HORA_REALIZADA_CHEGADA");
            this.Property(t => t.HORA_REALIZADA_SAIDA).HasColumnName_FB_PG("HORA_REALIZADA_SAIDA");
            this.Property(t => t.EXCLUIDO_OPERADOR).HasColumnName_FB_PG("EXCLUIDO_OPERADOR");
            this.Property(t => t.DESCRICAO_TERMINAL).HasColumnName_FB_PG("DESCRICAO_TERMINAL");
            this.Property(t => t.TERMINAL_VIGENTE).HasColumnName_FB_PG("TERMINAL_VIGENTE");
            this.Property(t => t.IDENTIFICADOR_TERMINAL).HasColumnName_FB_PG("IDENTIFICADOR_TERMINAL");
            this.Property(t => t.IDENTIFICADOR_PROXIMO_TERMINAL).HasColumnName_FB_PG("IDENTIFICADOR_PROXIMO_TERMINAL");
            this.Property(t => t.CODIGO_GRUPO_ENTIDADE).HasColumnName_FB_PG("CODIGO_GRUPO_ENTIDADE");
            this.Property(t => t.IDENTIFICADOR_ITINERARIO).HasColumnName_FB_PG("IDENTIFICADOR_ITINERARIO");
            this.Property(t => t.CHEGADA_ATRASADA).HasColumnName_FB_PG("CHEGADA_ATRASADA");
            this.Property(t => t.CHEGADA_ADIANTADA).HasColumnName_FB_PG("CHEGADA_ADIANTADA");
            this.Property(t => t.SAIDA_ATRASADA).HasColumnName_FB_PG("SAIDA_ATRASADA");
            this.Property(t => t.SAIDA_ADIANTADA).HasColumnName_FB_PG("SAIDA_ADIANTADA");
            this.Property(t => t.CHEGADA_ANULADA).HasColumnName_FB_PG("CHEGADA_ANULADA");
            this.Property(t => t.SAIDA_ANULADA).HasColumnName_FB_PG("SAIDA_ANULADA");
            this.Property(t => t.CHEGADA_VEICULO).HasColumnName_FB_PG("CHEGADA_VEICULO");
            this.Property(t => t.SAIDA_VEICULO).HasColumnName_FB_PG("SAIDA_VEICULO");
            this.Property(t => t.CHEGADA_REPROCESSO).HasColumnName_FB_PG("CHEGADA_REPROCESSO");
            this.Property(t => t.SAIDA_REPROCESSO).HasColumnName_FB_PG("SAIDA_REPROCESSO");
            this.Property(t => t.CHEGADA_SUPRIMIDA).HasColumnName_FB_PG("CHEGADA_SUPRIMIDA");
            this.Property(t => t.SAIDA_SUPRIMIDA).HasColumnName_FB_PG("SAIDA_SUPRIMIDA");
            this.Property(t => t.CHEGADA_QUEBRA_PLANEJAMENTO).HasColumnName_FB_PG("CHEGADA_QUEBRA_PLANEJAMENTO");
            this.Property(t => t.SAIDA_QUEBRA_PLANEJAMENTO).HasColumnName_FB_PG("SAIDA_QUEBRA_PLANEJAMENTO");
            this.Property(t => t.CODIGO_LINHA).HasColumnName_FB_PG("CODIGO_LINHA");
            this.Property(t => t.IDENTIFICADOR_LINHA).HasColumnName_FB_PG("IDENTIFICADOR_LINHA");
            this.Property(t => t.TERMINAL_AVULSO).HasColumnName_FB_PG("TERMINAL_AVULSO");
            this.Property(t => t.DESCRICAO_LINHA).HasColumnName_FB_PG("DESCRICAO_LINHA");
            this.Property(t => t.DESVIO).HasColumnName_FB_PG("DESVIO");
            // The distance, speed, odometer, hour-meter and consumption columns get no facets, so
            // their precision and nullability come from their property types.
            this.Property(t => t.DISTANCIA_ENLACE).HasColumnName_FB_PG("DISTANCIA_ENLACE");
            this.Property(t => t.VELOCIDADE_MEDIA).HasColumnName_FB_PG("VELOCIDADE_MEDIA");
            this.Property(t => t.HODOMETRO).HasColumnName_FB_PG("HODOMETRO");
            this.Property(t => t.HORIMETRO).HasColumnName_FB_PG("HORIMETRO");
            this.Property(t => t.HODOMETRO_SOBRA).HasColumnName_FB_PG("HODOMETRO_SOBRA");
            this.Property(t => t.HODOMETRO_SAIDA).HasColumnName_FB_PG("HODOMETRO_SAIDA");
            this.Property(t => t.HORIMETRO_SAIDA).HasColumnName_FB_PG("HORIMETRO_SAIDA");
            this.Property(t => t.HODOMETRO_SOBRA_SAIDA).HasColumnName_FB_PG("HODOMETRO_SOBRA_SAIDA");
            this.Property(t => t.CODIGO_VEICULO_SAIDA).HasColumnName_FB_PG("CODIGO_VEICULO_SAIDA");
            this.Property(t => t.CONSUMO).HasColumnName_FB_PG("CONSUMO");
            this.Property(t => t.CONSUMO_PARCIAL).HasColumnName_FB_PG("CONSUMO_PARCIAL");
            this.Property(t => t.SENTIDO).HasColumnName_FB_PG("SENTIDO");
            this.Property(t => t.GARAGEM).HasColumnName_FB_PG("GARAGEM");
            this.Property(t => t.CODIGO_VEICULO_CHEGADA).HasColumnName_FB_PG("CODIGO_VEICULO_CHEGADA");
            this.Property(t => t.CODIGO_OPERACAO).HasColumnName_FB_PG("CODIGO_OPERACAO");
            // A LinhaTerminal property not listed here still gets mapped by EF convention, with
            // its own name as the column name, unless it is ignored.
            this.Property(t => t.CONSUMO_ABSOLUTO).HasColumnName_FB_PG("CONSUMO_ABSOLUTO");
        }
    }
}
