/*
 * Carries one LinhaTabela record. Its mapped columns hold execution and end dates, trip counts,
 * status texts and integration codes. A large NotMapped group holds runtime state: vehicle and
 * device identifiers, LinhaTerminal, LinhaMotorista and LinhaCobrador lists, stored
 * HistoricoBusNet packets, and the GLinha geometry used for spatial tests. The constructor creates
 * the lists and a few defaults, so processing code can append at once; LINHA, ConfiguracoesPadroes
 * and both GLinha fields are left for callers to assign. PontoDentroEntidadeTerminalFCV reads
 * LinhasEntidadesGLinhaTodas, so that field must be set before the method is called.
 */
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Mapa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhaTabela
    {
        /// <summary>
        /// Every list, the ControladorLinha and VeiculoProc are created here, while
        /// VeiculoProcParadaAbertura stays null. FcvGmt starts true and CarregaListaPrincipal and
        /// AlarmeSaidaNaoRealizada start false. Bool members not set here default to false, and int
        /// members default to 0.
        /// </summary>
        public LinhaTabela()
        {
            LINHAS_TABELAS_VEICULOS = new List<LinhaTabelaVeiculo>();
            LinhasTerminais = new List<LinhaTerminal>();

            CarregaListaPrincipal = false;            
            ControladorLinha = new ControladorLinha();
            HistoricosArmazenados = new List<HistoricoBusNet>();
            LinhasEntidades = new List<LinhasEntidades>();
            ListaLinhas = new List<Linha>();         

            LinhaMotorista = new List<LinhaMotorista>();
            LinhaCobrador = new List<LinhaCobrador>();
            FormouComboio = new List<string>();
            VeiculoProc = new VeiculoBusNet();

            FcvGmt = true;
            AlarmeSaidaNaoRealizada = false;
        }
        public int CODIGO { get; set; }
        public string IDENTIFICADOR_LINHA { get; set; }
        public string IDENTIFICADOR_TABELA { get; set; }
        public string IDENTIFICADOR_JORNADA { get; set; }
        public string DESCRICAO_LINHA { get; set; }
        public DateTime? DATA_EXECUCAO { get; set; }
        public DateTime? DATA_HORA_ATIVACAO { get; set; }
        public double? VIAGENS { get; set; }
        public string TIPO_VEICULO { get; set; }
        public DateTime? DATA_HORA_INICIO { get; set; }
        public DateTime? DATA_HORA_INICIO_GMT { get; set; }
        public int? CODIGO_LINHA { get; set; }
        public string CARREGADO { get; set; }
        public string STATUS_REMOCAO { get; set; }
        public DateTime? DATA_HORA_FIM_REALIZADO { get; set; }
        public DateTime? DATA_HORA_FIM_PREVISTO { get; set; }
        public DateTime? DATA_HORA_FIM_PREVISTO_GMT { get; set; }
        public int? TIPO_FIM_REALIZADO { get; set; }
        public string ATUALIZADO { get; set; }
        public DateTime DATA_HORA_INSERCAO { get; set; }
        public DateTime? DATAHORA_ULTIMO_HISTORICO { get; set; }
        public DateTime? DATAHORA_ULTIMO_HISTORICO_GMT { get; set; }
        public DateTime? DATAHORA_ULTIMO_HISTORICO_ENVIO { get; set; }
        public double? VIAGENS_PREVISTAS_REAL { get; set; }
        public double? VIAGENS_REALIZADAS { get; set; }
        public int? ALARME_RG_DELETAR { get; set; }
        public int? CODIGO_OPERACAO { get; set; }
        public int? STATUS_INTEGRACAO { get; set; }
        public string INSTANCIA_EXECUCAO { get; set; }
        public string REPROCESSAMENTO { get; set; }
        public int? PERC_PRECISAO_CALCULADO { get; set; }
        public int? CODIGO_EMPRESA { get; set; }
        public string GERAR_OP_REAL_FIMFCV { get; set; }
        public string TROCA { get; set; }
        public string CANCELADO { get; set; }
        public DateTime? OP_REAL_FIMFCV_DATALIMITE { get; set; }

        /// <summary>
        /// Members marked NotMapped are ignored by Entity Framework, so their values live only on
        /// the loaded instance and are never read from or written to the table. This counter starts
        /// at 0 rather than null.
        /// </summary>
        [NotMapped]
        public int? ReprocessamentoContador { get; set; } = 0;
        [NotMapped]
        public bool FcvGmt { get; set; }
        [NotMapped]
        public Linha LINHA { get; set; }
        [NotMapped]
        public List<Linha> ListaLinhas { get; set; }
        [NotMapped]
        public GLinha LinhasEntidadesGLinhaTodas { get; set; }

        [NotMapped]        
        public Guid LinhaTabelaGuid { get; set; }
     
        /// <summary>
        /// Mapped collection of vehicle assignments. Being virtual lets Entity Framework supply a
        /// lazy-loading proxy, and LinhaTabelaVeiculo.LINHAS_TABELAS points back to this record.
        /// </summary>
        public virtual List<LinhaTabelaVeiculo> LINHAS_TABELAS_VEICULOS { get; set; }
        
        [NotMapped]
        public List<LinhasEntidades> LinhasEntidades { get; set; }
       
        [NotMapped]
        public List<LinhaTerminal> LinhasTerminais { get; set; }
        [NotMapped]
        public List<LinhaMotorista> LinhaMotorista { get; set; }
        [NotMapped]
        public List<LinhaCobrador> LinhaCobrador { get; set; }
        [NotMapped]
        public int CodigoVeiculo { get; set; }
        [NotMapped]
        public string IdentificadorVeiculo { get; set; }
        [NotMapped]
        public int CodigoEmpresa { get; set; }
        [NotMapped]
        public int CodigoDispositivo { get; set; }
        [NotMapped]
        public string NumeroSerie { get; set; }
        [NotMapped]
        public string Imei { get; set; }
        [NotMapped]
        public bool Envia_Comando_Pleds { get; set; }
        [NotMapped]
        public bool CarregaListaPrincipal { get; set; }
        [NotMapped]
        public ControladorLinha ControladorLinha { get; set; }
        [NotMapped]
        public int PercentualEntradaProximoRG { get; set; }
        [NotMapped]
        public List<HistoricoBusNet> HistoricosArmazenados { get; set; }
        [NotMapped]
        public int NumeroPacotesAcumular { get; set; }
        [NotMapped]
        public bool PainelInfoDentroTerminal { get; set; }
        [NotMapped]
        public int PainelInfoDentroTerminalCodigoGrupoEntidade { get; set; }
        [NotMapped]
        public int PainelInfoDentroTerminalCodigo { get; set; }
        [NotMapped]
        public int PainelInfoDentroTerminalCodigoProximo { get; set; }        
        [NotMapped]
        public bool ProcessarTempoReal { get; set; }
        [NotMapped]
        public bool LinhaJaFoiAtivada { get; set; }
        [NotMapped]
        public ConfiguracoesPadroesEmpresa ConfiguracoesPadroes { get; set; }
        [NotMapped]
        public GLinha LinhasEntidadesGLinha { get; set; }
        [NotMapped]
        public List<string> FormouComboio { get; set; }
        [NotMapped]
        public bool LinhaAtivaQuadroSinotico { get; set; }
        [NotMapped]
        public VeiculoBusNet VeiculoProc { get; set; }
        [NotMapped]
        public VeiculoBusNet VeiculoProcParadaAbertura { get; set; }
        [NotMapped]
        public bool AlarmeSaidaNaoRealizada { get; set; }

        /// <summary>
        /// Returns true as soon as any entity in LinhasEntidadesGLinhaTodas reports the point
        /// inside through Contem(...).Entidade, stopping at the first hit. A null or empty
        /// Entidades list returns false without testing anything. For example, with three entities
        /// where only the second contains the point, the loop checks two of them and returns true.
        /// </summary>
        public bool PontoDentroEntidadeTerminalFCV(GLatLng PontoGLatLng)
        {
            bool lDentro = false;
            if (LinhasEntidadesGLinhaTodas.Entidades != null && LinhasEntidadesGLinhaTodas.Entidades.Count > 0)
            {
                foreach (GEntidade g in LinhasEntidadesGLinhaTodas.Entidades)
                {
                    if (g.Contem(PontoGLatLng).Entidade)
                    {
                        lDentro = true;
                        break;
                    }
                }
            }
            return lDentro;
        }
    }
}
