/*
 * Holds one terminal record of a line. Most properties are string and nullable columns loaded by
 * persistence; the ones marked NotMapped are filled by callers at run time. calcular turns the
 * "T"/other string flags into bools, so it must run after the columns are loaded and before the
 * bools are read. The point lookups test a GLatLng against shapes: PontoDentroEntidadeTerminalFCV
 * uses LINHA's entities, and the enlace methods go through the private BuscaPontoOnibusEnlace over
 * LinhasEnlaceItinerarios.
 */
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhaTerminal
    {
        /// <summary>
        /// Only OPERACAO and the stop list are created here; LINHA, LinhasEnlaceItinerarios and the
        /// other references stay null until a caller assigns them.
        /// </summary>
        public LinhaTerminal()
        {
            this.OPERACAO = new Operacao();
            this.ListaLinhasTerminaisPontoOnibus = new List<LinhaTerminalPontoOnibus>();
            ProximoTerminalVisivelIti_Permitido = false;
        }

        public int CODIGO { get; set; }
        public int CODIGO_LINHAS_TABELAS { get; set; }
        public DateTime? HORA_PREVISTA_CHEGADA { get; set; }
        public DateTime? HORA_PREVISTA_CHEGADA_GMT { get; set; }
        public DateTime? HORA_PREVISTA_SAIDA { get; set; }
        public DateTime? HORA_PREVISTA_SAIDA_GMT { get; set; }
        public DateTime? HORA_REALIZADA_CHEGADA { get; set; }
        public DateTime? HORA_REALIZADA_SAIDA { get; set; }
        public string EXCLUIDO_OPERADOR { get; set; }
        public string DESCRICAO_TERMINAL { get; set; }
        public string TERMINAL_VIGENTE { get; set; }
        public string IDENTIFICADOR_TERMINAL { get; set; }
        public string IDENTIFICADOR_PROXIMO_TERMINAL { get; set; }
        public int CODIGO_GRUPO_ENTIDADE { get; set; }
        public string IDENTIFICADOR_ITINERARIO { get; set; }
        /// <summary>
        /// Status flag columns like this one are strings; calcular sets the matching bool to true
        /// only for the exact value "T".
        /// </summary>
        public string CHEGADA_ATRASADA { get; set; }
        public string CHEGADA_ADIANTADA { get; set; }
        public string SAIDA_ATRASADA { get; set; }
        public string SAIDA_ADIANTADA { get; set; }
        public string CHEGADA_ANULADA { get; set; }
        public string SAIDA_ANULADA { get; set; }
        public string CHEGADA_VEICULO { get; set; }
        public string SAIDA_VEICULO { get; set; }
        public string CHEGADA_REPROCESSO { get; set; }
        public string SAIDA_REPROCESSO { get; set; }
        public string CHEGADA_SUPRIMIDA { get; set; }
        public string SAIDA_SUPRIMIDA { get; set; }
        public string CHEGADA_QUEBRA_PLANEJAMENTO { get; set; }
        public string SAIDA_QUEBRA_PLANEJAMENTO { get; set; }
        public string DESCRICAO_LINHA { get; set; }
        public string DESVIO { get; set; }
        public int? CODIGO_LINHA { get; set; }
        public string IDENTIFICADOR_LINHA { get; set; }
        public String TERMINAL_AVULSO { get; set; }
        public int? CODIGO_OPERACAO { get; set; }
        public int? DISTANCIA_ENLACE { get; set; }
        public double? VELOCIDADE_MEDIA { get; set; }
        public int? HODOMETRO { get; set; }
        public int? HORIMETRO { get; set; }
        public int? HODOMETRO_SOBRA { get; set; }
        public int? HODOMETRO_SAIDA { get; set; }
        public int? HORIMETRO_SAIDA { get; set; }
        public int? HODOMETRO_SOBRA_SAIDA { get; set; }
        public int? CODIGO_VEICULO_SAIDA { get; set; }
        public int? CONSUMO { get; set; }
        public int? CONSUMO_PARCIAL { get; set; }
        public int? CONSUMO_ABSOLUTO { get; set; }
        public string SENTIDO { get; set; }
        public string GARAGEM { get; set; }
        public int? CODIGO_VEICULO_CHEGADA { get; set; }

        /// <summary>
        /// This list has no NotMapped attribute, so unlike the references below it takes part in
        /// persistence mapping; it starts empty.
        /// </summary>
        public List<LinhaTerminalPontoOnibus> ListaLinhasTerminaisPontoOnibus { get; set; }

        [NotMapped]
        public Operacao OPERACAO { get; set; }
        [NotMapped]
        public Linha LINHA { get; set; }

        #region atributos para javascript 
        /// <summary>
        /// The bools in this region are derived by calcular from the string columns and read false
        /// until it runs; the other members here are set by callers.
        /// </summary>
        [NotMapped]
        public bool ChegadaAdiantada { get; set; }
        [NotMapped]
        public bool ChegadaAtrasada { get; set; }
        [NotMapped]
        public bool SaidaAdiantada { get; set; }
        [NotMapped]
        public bool SaidaAtrasada { get; set; }
        [NotMapped]
        public bool ChegadaAnulada { get; set; }
        [NotMapped]
        public bool SaidaAnulada { get; set; }
        [NotMapped]
        public bool ChegadaSuprimida { get; set; }
        [NotMapped]
        public bool SaidaSuprimida { get; set; }
        [NotMapped]
        public bool ChegadaQuebraPlanejamento { get; set; }
        [NotMapped]
        public bool SaidaQuebraPlanejamento { get; set; }
        [NotMapped]
        public int CodigoGrupoEntidadeProximo { get; set; }
        [NotMapped]
        public int CodigoGrupoEntidadeAnterior { get; set; }
        [NotMapped]
        public int Indice { get; set; }
        [NotMapped]
        public int CodigoGrupoEntidadeSentidoProximo { get; set; }
        [NotMapped]
        public double DistanciaTotalProximoEspacial { get; set; }
        [NotMapped]
        public int PosicaoItinerarioUltima { get; set; }
        /// <summary>
        /// Must be set before any enlace lookup, with a non-null entidade on each entry of
        /// LINHAS_ENLACES_PONTOS_ONIBUS, because BuscaPontoOnibusEnlace dereferences both directly.
        /// </summary>
        [NotMapped]
        public LinhasEnlaceItinerarios LinhasEnlaceItinerarios { get; set; }

        [NotMapped]
        public LinhasEntidades LinhaEntidade { get; set; }
        [NotMapped]
        public LinhasEntidades LinhaEntidadeProximo { get; set; }
        [NotMapped]
        public LinhasFcvsPercentualPrevisao FcvPercentualPrevisao { get; set; }
        [NotMapped]
        public bool ProximoTerminalVisivelIti_Permitido { get; set; }
        [NotMapped]
        public bool PermiteEntradaTerminal { get; set; }
        #endregion

        /// <summary>
        /// Resets PosicaoItinerarioUltima to 0 and rebuilds each status bool from its string
        /// column, so it can be rerun after the strings change.
        /// </summary>
        public void calcular()
        {
            PosicaoItinerarioUltima = 0;
            
            // The comparison is ordinal and case-sensitive: "T" gives true, while "t", "F", "" or
            // null all give false.
            ChegadaAnulada = CHEGADA_ANULADA == "T";
            SaidaAnulada = SAIDA_ANULADA == "T";
            ChegadaSuprimida = CHEGADA_SUPRIMIDA == "T";
            SaidaSuprimida = SAIDA_SUPRIMIDA == "T";
            ChegadaQuebraPlanejamento = CHEGADA_QUEBRA_PLANEJAMENTO == "T";
            SaidaQuebraPlanejamento = SAIDA_QUEBRA_PLANEJAMENTO == "T";

            ChegadaAdiantada = CHEGADA_ADIANTADA == "T";
            ChegadaAtrasada = CHEGADA_ATRASADA == "T";
            SaidaAdiantada = SAIDA_ADIANTADA == "T";
            SaidaAtrasada = SAIDA_ATRASADA == "T";

            // Replaces null with "" so later code can use IDENTIFICADOR_LINHA without a null
            // check; a non-empty value is kept as is.
            IDENTIFICADOR_LINHA = string.IsNullOrEmpty(IDENTIFICADOR_LINHA) ? "" : IDENTIFICADOR_LINHA;
        }

        /// <summary>
        /// Returns true as soon as one entity of LINHA.LinhaEntidadesGLinha with Codigo equal to
        /// CODIGO_GRUPO_ENTIDADE contains the point, and LINHA itself must be non-null. A missing
        /// or empty entity list, or no matching code, gives false.
        /// </summary>
        public bool PontoDentroEntidadeTerminalFCV(GLatLng PontoGLatLng)
        {
            bool bDentro = false;
            if (LINHA.LinhaEntidadesGLinha != null && LINHA.LinhaEntidadesGLinha.Entidades.Count > 0)
            {
                // Several entities can share the code, so all of them are tested in order; with
                // CODIGO_GRUPO_ENTIDADE 7, only entities whose Codigo is 7 are kept.
                List<GEntidade> LGEntidade = LINHA.LinhaEntidadesGLinha.Entidades.Where(l => l.Codigo == CODIGO_GRUPO_ENTIDADE).ToList();
                foreach (GEntidade EntGrupo in LGEntidade)
                {
                    if (EntGrupo.Contem(PontoGLatLng).Entidade)
                    {
                        bDentro = true;
                        break;
                    }
                }
            }
            return bDentro;
        }

        /// <summary>
        /// Returns the CODIGO of the first enlace stop whose shape contains the point, or 0 when
        /// none does, so 0 also means not found.
        /// </summary>
        public int GetCodigoPontoOnibusEnlace(GLatLng PontoGLatLng)
        {
            int codigo = 0;
            LinhasEnlacesPontosOnibus PtoOnibus = BuscaPontoOnibusEnlace(PontoGLatLng);
            if (PtoOnibus != null && PtoOnibus.entidade != null)
                codigo = PtoOnibus.CODIGO;
            return codigo;
        }

        /// <summary>
        /// Uses the same lookup but returns the stop entity's CODIGO_GRUPO, again 0 when no stop
        /// contains the point.
        /// </summary>
        public int GetCodigoEntidadePontoOnibusEnlace(GLatLng PontoGLatLng)
        {
            int codigo = 0;
            LinhasEnlacesPontosOnibus PtoOnibus = BuscaPontoOnibusEnlace(PontoGLatLng);
            if (PtoOnibus != null && PtoOnibus.entidade != null)
                codigo = PtoOnibus.entidade.CODIGO_GRUPO;
            return codigo;
        }

        /// <summary>
        /// Never returns null. When no stop contains the point, a new instance comes back with
        /// CODIGO 0 and entidade null, so callers must test those fields instead of null.
        /// </summary>
        public LinhasEnlacesPontosOnibus GetEntidadePontoOnibusEnlace(GLatLng PontoGLatLng)
        {
            LinhasEnlacesPontosOnibus PtoOnibus = BuscaPontoOnibusEnlace(PontoGLatLng);
            return PtoOnibus == null ? new LinhasEnlacesPontosOnibus() : PtoOnibus;
        }
        
        /// <summary>
        /// Walks the stops in list order and each stop's EntidadesFormas in order. It returns the
        /// first stop with a shape containing the point, or null, so earlier entries win when
        /// shapes overlap.
        /// </summary>
        private LinhasEnlacesPontosOnibus BuscaPontoOnibusEnlace(GLatLng PontoGLatLng)
        {
            LinhasEnlacesPontosOnibus PontoOnibus = null;
            for (int i = 0; i < this.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS.Count; i++)
            {
                bool Dentro = false;
                for (int j = 0; j < this.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS[i].entidade.EntidadesFormas.Count; j++)
                {
                    // A null shape or null GForma is skipped. Dentro then keeps its previous
                    // value, which is false, because a true value would already have broken out.
                    if (this.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS[i].entidade.EntidadesFormas[j] != null && this.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS[i].entidade.EntidadesFormas[j].GForma != null)
                        Dentro = this.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS[i].entidade.EntidadesFormas[j].GForma.Contem(PontoGLatLng);
                    if (Dentro)
                    {
                        PontoOnibus = this.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS[i];
                        break;
                    }
                }
                // This break leaves the outer loop once the inner loop has found a match.
                if (Dentro)
                {
                    break;
                }
            }
            return PontoOnibus;
        }

        /// <summary>
        /// Delegates to LinhasEnlaceItinerarios, which supplies both the stop and the out
        /// Distancia.
        /// </summary>
        public LinhasEnlacesPontosOnibus BuscaPontoOnibusProximo(GLatLng PontoGLatLng, out int Distancia)
        {
            return this.LinhasEnlaceItinerarios.BuscaPontoOnibusProximo(PontoGLatLng, out Distancia);
        }
    }
}
