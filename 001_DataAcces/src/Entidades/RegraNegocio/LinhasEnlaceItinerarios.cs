/*
 * Describes one itinerary link between two terminal codes. Mapped columns hold distance, tolerance
 * and compression settings, and NotMapped lists hold its LINHAS_ENLACES_PONTOS_ONIBUS points,
 * coordinates, exclusions and deviations. calcularPadroes fills the record with values copied from
 * a ConfiguracoesPadroesEmpresa. BuscaPontoOnibusProximo scans the point list for the entry whose
 * shape lies nearest a given location and reports that distance through an out parameter. Both
 * methods work on in-memory state only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.Auxiliares;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlaceItinerarios
    {
        /// <summary>
        /// All four lists start empty, so BuscaPontoOnibusProximo and loaders can iterate without
        /// null checks. ProximoTerminalVisivelIti_Posicao starts at -1, a value no list index can
        /// take.
        /// </summary>
        public LinhasEnlaceItinerarios()
        {            
            LINHAS_ENLACES_DESVIOS = new List<LinhasEnlacesDesvios>();
            LINHAS_ENLACES_EXCLUSAO = new List<LinhasEnlacesExclusao>();            
            LINHAS_ENLACES_PONTOS_ONIBUS = new List<LinhasEnlacesPontosOnibus>();
            linhasEnlaceItinerariosCoordenadas = new List<LinhasEnlaceItinerariosCoordenadas>();      

            PrevisaoCalculada = false;
            ProximoTerminalVisivelIti_Posicao = -1;
        }
        
        #region CalcularPadroesConfig
        /// <summary>
        /// Resets the record to a fresh link. CODIGO goes to 0, IDENTIFICADOR, DESCRICAO and
        /// DistanciaTotalMetros are blanked, and the line and terminal codes come from the
        /// arguments. Each distance, tolerance, compression and TERMINAL_SAIDA value is copied from
        /// the matching BUS_ field of config, while APAGADO, PLATAFORMA, ATIVO and the lists are
        /// left untouched.
        /// </summary>
        public void calcularPadroes(int codigoLinha, int codigoGrupoEntidadeIni, int codigoGrupoEntidadeFim, ConfiguracoesPadroesEmpresa config)
        {            
            this.CODIGO = 0;
            this.CODIGOLINHA = codigoLinha;
            this.CodigoTerminalInicio = codigoGrupoEntidadeIni;
            this.CodigoTerminalFim = codigoGrupoEntidadeFim;
            this.IDENTIFICADOR = string.Empty;
            this.DESCRICAO = string.Empty;            
            this.DistanciaTotalMetros = 0;            
            this.DISTANCIA_AFASTAMENTO = config.BUS_DISTANCIA_AFASTAMENTO;
            this.TOLERANCIA_CHEG_ADIANTADA = config.BUS_TOLERANCIA_CHEG_ADIANTADA;
            this.TOLERANCIA_CHEG_ATRASADA = config.BUS_TOLERANCIA_CHEG_ATRASADA;
            this.TOLERANCIA_SAIDA_ADIANTADA = config.BUS_TOLERANCIA_SAIDA_ADIANTADA;
            this.TOLERANCIA_SAIDA_ATRASADA = config.BUS_TOLERANCIA_SAIDA_ATRASADA;
            this.COMPRESSAO_ENTRADA_ATIVA = config.BUS_COMPRESSAO_ENTLINHA_ATIVA;
            this.COMPRESSAO_ENTRADA_INATIVA = config.BUS_COMPRESSAO_ENTLINHA_INATIVA;
            this.COMPRESSAO_SAIDA = config.BUS_COMPRESSAO_SAIDA;
            this.TERMINAL_SAIDA = config.BUS_TERMINAL_SAIDA;
        }
        #endregion
        public int CODIGO { get; set; }
        public int? CODIGOLINHA { get; set; }
        public int? CodigoTerminalInicio { get; set; }
        public int? CodigoTerminalFim { get; set; }        
        public string IDENTIFICADOR { get; set; }
        public string DESCRICAO { get; set; }
        public int? DistanciaTotalMetros { get; set; }        
        public string APAGADO { get; set; }
        public int? DISTANCIA_AFASTAMENTO { get; set; }
        public int? COMPRESSAO_ENTRADA_ATIVA { get; set; }
        public int? COMPRESSAO_ENTRADA_INATIVA { get; set; }
        public int? COMPRESSAO_SAIDA { get; set; }
        public int? TERMINAL_SAIDA { get; set; }
        public DateTime? TOLERANCIA_CHEG_ADIANTADA { get; set; }
        public DateTime? TOLERANCIA_CHEG_ATRASADA { get; set; }
        public DateTime? TOLERANCIA_SAIDA_ADIANTADA { get; set; }
        public DateTime? TOLERANCIA_SAIDA_ATRASADA { get; set; }
        public string PLATAFORMA { get; set; }
        public string ATIVO { get; set; }
        public int? NUM_PACOTES_ACUMULAR_TEMPO_R { get; set; }
        
        [NotMapped]
        public virtual List<LinhasEnlacesPontosOnibus> LINHAS_ENLACES_PONTOS_ONIBUS { get; set; }

        [NotMapped]
        public virtual List<LinhasEnlaceItinerariosCoordenadas> linhasEnlaceItinerariosCoordenadas { get; set; }

      
        [NotMapped]
        public virtual List<LinhasEnlacesExclusao> LINHAS_ENLACES_EXCLUSAO { get; set; }
        [NotMapped]
        public virtual List<LinhasEnlacesDesvios> LINHAS_ENLACES_DESVIOS { get; set; }

        [NotMapped]
        public bool PrevisaoCalculada { get; set; }

        [NotMapped]
        public int ProximoTerminalVisivelIti_Posicao { get; set; }

        /// <summary>
        /// Does a linear scan over every point and each of its shapes, skipping any shape whose
        /// wrapper, Forma or GForma is null. Distancia starts at -1 as a nothing-found marker, so
        /// the first measured shape always wins, and a later one replaces it only when strictly
        /// closer; ties keep the earlier point. For distances 120, 80 and 80, the result is the
        /// second point with Distancia 80. With no usable shape, the method returns null and
        /// Distancia stays -1.
        /// </summary>
        public LinhasEnlacesPontosOnibus BuscaPontoOnibusProximo(GLatLng PontoGLatLng, out int Distancia)
        {
            LinhasEnlacesPontosOnibus r = null;
            Distancia = -1;
            for (int i = 0; i < LINHAS_ENLACES_PONTOS_ONIBUS.Count; i++)
            {
                Entidade ent = LINHAS_ENLACES_PONTOS_ONIBUS[i].entidade;                
                for (int x = 0; x < ent.EntidadesFormas.Count; x++)
                {
                    if (ent.EntidadesFormas[x] != null && 
                        ent.EntidadesFormas[x].Forma != null && 
                        ent.EntidadesFormas[x].GForma != null)
                    {
                        GLatLng pontoParadaGLatLng = new GLatLng();
                        // Type 3 shapes are measured from the circle centre already held in
                        // GForma.
                        if (ent.EntidadesFormas[x].Forma.TIPO == 3)
                        {
                            pontoParadaGLatLng = ent.EntidadesFormas[x].GForma.Circulo.Centro;
                        }
                        else if (ent.EntidadesFormas[x].Forma.TIPO == 1 || ent.EntidadesFormas[x].Forma.TIPO == 2)
                        {
                            // Types 1 and 2 use only their first stored coordinate, held as
                            // integers in millionths of a degree: a LATITUDE of -23550520 becomes
                            // -23.55052.
                            if (ent.EntidadesFormas[x].Forma.FormasCoordenadas.Count > 0)
                            {
                                pontoParadaGLatLng.Lat = ent.EntidadesFormas[x].Forma.FormasCoordenadas[0].LATITUDE / 1000000.0;
                                pontoParadaGLatLng.Lng = ent.EntidadesFormas[x].Forma.FormasCoordenadas[0].LONGITUDE/ 1000000.0;
                            }
                        }
                        // The int cast drops the fractional part, so 80.9 is compared as 80.
                        int distancia = (int)Utils.DistanciaLatLng(PontoGLatLng, pontoParadaGLatLng);
                        if (distancia < Distancia || Distancia == -1)
                        {
                            Distancia = distancia;
                            r = LINHAS_ENLACES_PONTOS_ONIBUS[i];
                        }
                    }
                }
            }
            return r;
        }
        
    }
}
