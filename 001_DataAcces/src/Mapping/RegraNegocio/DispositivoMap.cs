/*
 * Builds the Entity Framework model configuration for the business-rule entities, one class per
 * entity, with all the work done in each constructor. Each constructor sets the key and whether
 * the database or the application supplies it, adds length, required and fixed-length rules to
 * string properties, then names the table and every column. Names go through the _FB_PG extension
 * methods, so one mapping yields upper-case names on Firebird and lower-case names on PostgreSQL.
 * Properties given only a column name keep whatever type and nullability their entity property
 * has.
 */
using DataAcces.Entidades.RegraNegocio;


using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;


namespace DataAcces.Mapping.RegraNegocio
{
    /// <summary>
    /// Maps Dispositivo to the DISPOSITIVOS table, with CODIGO as a key the application assigns.
    /// </summary>
    public class DispositivoMap : EntityTypeConfiguration<Dispositivo>
    {
        public DispositivoMap()
        {

            


            // Primary Key
            this.HasKey(t => t.CODIGO);
            // With DatabaseGeneratedOption.None, EF sends the CODIGO held by the entity in the
            // INSERT and expects no value back from the database, so callers must set a unique
            // code first; a repeated code is only rejected by the database when the changes are
            // saved.
            this.Property(t => t.CODIGO)  
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Properties
            this.Property(t => t.NUMERO_SERIE)
                .HasMaxLength(64);

            // APAGADO is a required one-character fixed-length column; under EF validation on
            // save, a null value or one longer than one character fails before any SQL runs.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // IMEI gets the same 64-character cap as NUMERO_SERIE and, like it, is not marked
            // required, so null is allowed.
            this.Property(t => t.IMEI)
                .HasMaxLength(64);

            // Table & Column Mappings
            this.ToTable_FB_PG("DISPOSITIVOS");
            // Column names are spelled exactly as the property names, and each passes through
            // HasColumnName_FB_PG so its case matches the provider chosen at run time.
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.NUMERO_SERIE).HasColumnName_FB_PG("NUMERO_SERIE");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.IMEI).HasColumnName_FB_PG("IMEI");
        }
    }

    /// <summary>
    /// Maps EntidadeForma to TAB_VERT_REP_FORMAS, where, unlike Dispositivo, the database generates
    /// the key.
    /// </summary>
    public class EntidadeFormaMap : EntityTypeConfiguration<EntidadeForma>
    {
        public EntidadeFormaMap()
        {


            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            
            // The APAGADO flag uses the same required one-character rule here as in the other
            // maps, so the columns stay consistent across tables.
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("TAB_VERT_REP_FORMAS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            // CODIGO_FORMA and CODIGO_GRUPO are mapped only by name, so no relationship or length
            // rule is declared for them here.
            this.Property(t => t.CODIGO_FORMA).HasColumnName_FB_PG("CODIGO_FORMA");
            this.Property(t => t.CODIGO_GRUPO).HasColumnName_FB_PG("CODIGO_GRUPO");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
        }
    }

    public class EntidadeMap
    {
        public EntidadeMap()
        {
        }
    }

    public class EntidadeValoresMap
    {
        public EntidadeValoresMap()
        {
        }
    }

    /// <summary>
    /// Maps Forma to FORMAS with a database-generated key; after an insert EF reads the new CODIGO
    /// back into the entity.
    /// </summary>
    public class FormaMap : EntityTypeConfiguration<Forma>
    {
        public FormaMap()
        {


            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // DESCRICAO is marked Unicode but given no maximum length, so the model sets no size
            // limit on it.
            this.Property(t => t.DESCRICAO)
                .IsUnicode();

            // IDENTIFICADOR and COR share the 64-character cap used for short text fields in these
            // maps.
            this.Property(t => t.IDENTIFICADOR)
                .HasMaxLength(64);

            this.Property(t => t.COR)
                .HasMaxLength(64);

            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // EXTENSAO_ICONE is capped at 64 characters, while ICONE itself gets no length rule.
            this.Property(t => t.EXTENSAO_ICONE)
                .HasMaxLength(64);

            // Table & Column Mappings
            this.ToTable_FB_PG("FORMAS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOEMPRESA).HasColumnName_FB_PG("CODIGOEMPRESA");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            this.Property(t => t.IDENTIFICADOR).HasColumnName_FB_PG("IDENTIFICADOR");
            this.Property(t => t.COR).HasColumnName_FB_PG("COR");
            // The latitude, longitude, radius and zoom columns are mapped by name only, so their
            // precision comes from the entity property types.
            this.Property(t => t.CENTRO_LATITUDE).HasColumnName_FB_PG("CENTRO_LATITUDE");
            this.Property(t => t.CENTRO_LONGITUDE).HasColumnName_FB_PG("CENTRO_LONGITUDE");
            this.Property(t => t.RAIO).HasColumnName_FB_PG("RAIO");
            this.Property(t => t.TIPO).HasColumnName_FB_PG("TIPO");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.ICONE).HasColumnName_FB_PG("ICONE");
            this.Property(t => t.NIVEL_ZOOM).HasColumnName_FB_PG("NIVEL_ZOOM");
            this.Property(t => t.EXTENSAO_ICONE).HasColumnName_FB_PG("EXTENSAO_ICONE");
            this.Property(t => t.PTO_ONIBUS_SENTIDO).HasColumnName_FB_PG("PTO_ONIBUS_SENTIDO");
            this.Property(t => t.PTO_ONIBUS_SENTIDO_GRAUS).HasColumnName_FB_PG("PTO_ONIBUS_SENTIDO_GRAUS");
        }
    }

    /// <summary>
    /// Maps FormaCoordenadas to FORMAS_COORDENADAS with an application-assigned CODIGO; CODIGOFORMA
    /// and SEQUENCIA are plain columns with no declared relationship.
    /// </summary>
    public class FormaCoordenadasMap : EntityTypeConfiguration<FormaCoordenadas>
    {
        public FormaCoordenadasMap()
        {
            // Primary Key
            this.HasKey(t => t.CODIGO);
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Table & Column Mappings
            this.ToTable_FB_PG("FORMAS_COORDENADAS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOFORMA).HasColumnName_FB_PG("CODIGOFORMA");
            this.Property(t => t.LATITUDE).HasColumnName_FB_PG("LATITUDE");
            this.Property(t => t.LONGITUDE).HasColumnName_FB_PG("LONGITUDE");
            this.Property(t => t.SEQUENCIA).HasColumnName_FB_PG("SEQUENCIA");
        }
    }

    /// <summary>
    /// Maps LinhaCobrador to LINHAS_COBRADORES with an application-assigned key.
    /// </summary>
    public class LinhaCobradorMap : EntityTypeConfiguration<LinhaCobrador>
    {
        public LinhaCobradorMap()
        {
            



            // Primary Key
            this.HasKey(t => t.CODIGO);
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Properties
            this.Property(t => t.IDENTIFICADOR_COBRADOR)
                .HasMaxLength(64);

            // DESCRICAO_COBRADOR allows 250 characters, more than the 64 used for the identifier
            // just above.
            this.Property(t => t.DESCRICAO_COBRADOR)
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS_COBRADORES");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGO_LINHAS_TABELAS).HasColumnName_FB_PG("CODIGO_LINHAS_TABELAS"); 
            this.Property(t => t.IDENTIFICADOR_COBRADOR).HasColumnName_FB_PG("IDENTIFICADOR_COBRADOR");
            this.Property(t => t.ENTRADA_PREVISTA).HasColumnName_FB_PG("ENTRADA_PREVISTA");
            this.Property(t => t.DESCRICAO_COBRADOR).HasColumnName_FB_PG("DESCRICAO_COBRADOR");
            this.Property(t => t.SAIDA_PREVISTA).HasColumnName_FB_PG("SAIDA_PREVISTA");
        }
    }


    /// <summary>
    /// Maps the Linha entity, named by its full namespace path, to the LINHAS table with a
    /// database-generated key.
    /// </summary>
    public class LinhaMap : EntityTypeConfiguration<DataAcces.Entidades.RegraNegocio.Linha>
    {
        public LinhaMap()
        {


            // Primary Key
            this.HasKey(t => t.CODIGO);

            // Properties
            this.Property(t => t.CODIGO)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.IDENTIFICADOR)
                .HasMaxLength(64);
            this.Property(t => t.APAGADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.COR)
                .HasMaxLength(64);
            // TIPOCOMBOIO is a required fixed-length column of 22 characters; a longer value fails
            // validation, and a shorter one is stored padded to 22 by the SQL CHAR type, so reads
            // may carry trailing spaces.
            this.Property(t => t.TIPOCOMBOIO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(22);
            // ATUALIZADO, ATIVO and the two BUS_CRIAR flags below follow the same required
            // single-character pattern as APAGADO.
            this.Property(t => t.ATUALIZADO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.ATIVO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_CRIAR_PONTO_ONIBUS)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);
            this.Property(t => t.BUS_CRIAR_ITINERARIO)
                .IsRequired()
                .IsFixedLength()
                .HasMaxLength(1);

            // Table & Column Mappings
            this.ToTable_FB_PG("LINHAS");
            this.Property(t => t.CODIGO).HasColumnName_FB_PG("CODIGO");
            this.Property(t => t.CODIGOEMPRESA).HasColumnName_FB_PG("CODIGOEMPRESA");
            this.Property(t => t.IDENTIFICADOR).HasColumnName_FB_PG("IDENTIFICADOR");
            this.Property(t => t.DESCRICAO).HasColumnName_FB_PG("DESCRICAO");
            this.Property(t => t.APAGADO).HasColumnName_FB_PG("APAGADO");
            this.Property(t => t.COR).HasColumnName_FB_PG("COR");
            this.Property(t => t.TIPOCOMBOIO).HasColumnName_FB_PG("TIPOCOMBOIO");
            // The FCV thresholds, validity dates and time limits have no facets here, so their
            // types and nullability come only from the Linha properties.
            this.Property(t => t.MAXIMO_ADIANTADO_INICIA_FCV).HasColumnName_FB_PG("MAXIMO_ADIANTADO_INICIA_FCV");
            this.Property(t => t.CODIGO_LINHA_ORIGEM).HasColumnName_FB_PG("CODIGO_LINHA_ORIGEM");
            this.Property(t => t.VIGENCIA_DE).HasColumnName_FB_PG("VIGENCIA_DE");
            this.Property(t => t.VIGENCIA_ATE).HasColumnName_FB_PG("VIGENCIA_ATE");
            this.Property(t => t.ATUALIZADO).HasColumnName_FB_PG("ATUALIZADO");
            this.Property(t => t.ATIVO).HasColumnName_FB_PG("ATIVO");
            this.Property(t => t.TEMPO_INICIA_FCV_SEGUNDO_RT).HasColumnName_FB_PG("TEMPO_INICIA_FCV_SEGUNDO_RT");
            this.Property(t => t.MAXIMO_ATRASADO_ATIVA_FCV).HasColumnName_FB_PG("MAXIMO_ATRASADO_ATIVA_FCV");
            this.Property(t => t.TEMPO_LIMITE_AD).HasColumnName_FB_PG("TEMPO_LIMITE_AD");
            this.Property(t => t.TEMPO_LIMITE_AT).HasColumnName_FB_PG("TEMPO_LIMITE_AT");
            this.Property(t => t.TEMPO_SET_RG_SEGUINTE_HIST).HasColumnName_FB_PG("TEMPO_SET_RG_SEGUINTE_HIST");
            this.Property(t => t.ALARME_ADIANT_PRIMEIRO_RT).HasColumnName_FB_PG("ALARME_ADIANT_PRIMEIRO_RT");
            this.Property(t => t.BUS_CRIAR_PONTO_ONIBUS).HasColumnName_FB_PG("BUS_CRIAR_PONTO_ONIBUS");
            this.Property(t => t.BUS_CRIAR_ITINERARIO).HasColumnName_FB_PG("BUS_CRIAR_ITINERARIO");
            this.Property(t => t.PTOBUS_N_DIAS_ACUMULA_ABERTURA).HasColumnName_FB_PG("PTOBUS_N_DIAS_ACUMULA_ABERTURA");
            this.Property(t => t.PTOBUS_QTDE_ABERTURA_PORTA).HasColumnName_FB_PG("PTOBUS_QTDE_ABERTURA_PORTA");
            this.Property(t => t.PTOBUS_CRIAR_APRENDIZADO).HasColumnName_FB_PG("PTOBUS_CRIAR_APRENDIZADO");
            this.Property(t => t.BUS_ENTR_SAIDA_PORTA).HasColumnName_FB_PG("BUS_ENTR_SAIDA_PORTA");
            this.Property(t => t.TOLERANCIA_SAIDA_NAO_REALIZADA).HasColumnName_FB_PG("TOLERANCIA_SAIDA_NAO_REALIZADA");
            this.Property(t => t.FECHAR_LINHA_MINUTOS).HasColumnName_FB_PG("FECHAR_LINHA_MINUTOS");
            this.Property(t => t.FECHAR_LINHA_FORCADA_MINUTOS).HasColumnName_FB_PG("FECHAR_LINHA_FORCADA_MINUTOS");
        }
    }

}
