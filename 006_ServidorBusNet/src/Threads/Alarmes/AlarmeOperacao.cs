/*
 * Groups the vehicles and alarm configurations that belong to one operation code, loading both
 * from the shared Comp_DaoCarregamento.daoCarregamento object as soon as an instance is built. The
 * constructor stores the identifying values, creates two empty lists, and then calls
 * CarregarVeiculos and CarregarConfigAlarmes. Each of those queries by Codigo, converts every
 * returned row into an AlarmeVeiculoRegra or an AlarmeConfigAlarme, and appends it to its list.
 * Building an instance therefore performs data access, and any exception from those queries
 * propagates out of the constructor, since nothing here catches it.
 */
using DataAcces.Entidades.Alarme;
using Dalnolia.Core.Utils.Extensions;
using ServidorBusNet.Compartilhados;
using System.Collections.Generic;

namespace ServidorBusNet.Threads.Alarmes
{
    public class AlarmeOperacao
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Stored only: neither load method uses it, because both queries are filtered by Codigo
        /// alone.
        /// </summary>
        public int CodigoEmpresa { get; set; }

        /// <summary>
        /// Filled by CarregarVeiculos with one entry per returned row, in the order the query
        /// returns them.
        /// </summary>
        public List<AlarmeVeiculoRegra> ListaVeiculoRegra { get; set; }
        /// <summary>
        /// Filled by CarregarConfigAlarmes with one AlarmeConfigAlarme per returned configuration
        /// row.
        /// </summary>
        public List<AlarmeConfigAlarme> ListaConfigAlarmes { get; set; }

        /// <summary>
        /// The order of steps matters. Codigo must be assigned before the loads because both
        /// queries use it, and the lists must be created first, or the Add calls would throw
        /// NullReferenceException.
        /// </summary>
        public AlarmeOperacao(int Codigo, string Descricao, int CodigoEmpresa)
        {
            this.Codigo = Codigo;
            this.Descricao = Descricao;
            this.CodigoEmpresa = CodigoEmpresa;

            ListaVeiculoRegra = new List<AlarmeVeiculoRegra>();
            ListaConfigAlarmes = new List<AlarmeConfigAlarme>();
            
            CarregarVeiculos();
            CarregarConfigAlarmes();
        }

        /// <summary>
        /// Appends without clearing, so calling it again after construction adds every row a second
        /// time. If the query returns an empty list, ListaVeiculoRegra stays empty.
        /// </summary>
        public void CarregarVeiculos()
        {
            List<VeiculoRegra> veiculoRegra = Comp_DaoCarregamento.daoCarregamento.GetAlarmeVeiculoRegra(Codigo);

            foreach (VeiculoRegra veiRegra in veiculoRegra)
            {
                AlarmeVeiculoRegra avr = new AlarmeVeiculoRegra(veiRegra.IDENTIFICADOR
                                                                    , veiRegra.CODIGO_VEICULO
                                                                    , veiRegra.CODIGO_DISPOSITIVO
                                                                    , veiRegra.NUMERO_SERIE
                                                                    , veiRegra.CODIGO_ALARME
                                                                    , veiRegra.CODIGOOPERACOES
                                                                    , veiRegra.PLACA);

                ListaVeiculoRegra.Add(avr);
            }
        }

        /// <summary>
        /// Like CarregarVeiculos, it appends without clearing, so a repeat call duplicates every
        /// configuration. Most string and int fields pass through unchanged, while several fields
        /// are converted to bool on the way in.
        /// </summary>
        public void CarregarConfigAlarmes()
        {
            List<ConfigAlarme> lstCfgAlarme = Comp_DaoCarregamento.daoCarregamento.GetAlarmeConfig(Codigo);

            foreach (ConfigAlarme cfgEventos in lstCfgAlarme)
            {
                // Arguments are positional and must follow the AlarmeConfigAlarme constructor's
                // order exactly; swapping neighbouring bool arguments would still compile and
                // silently change behaviour.
                AlarmeConfigAlarme aca = new AlarmeConfigAlarme(cfgEventos.CODIGO
                                                              , cfgEventos.CODIGOALARME
                                                              , cfgEventos.ID_EVENTO
                                                              , cfgEventos.EVENTO
                                                              , cfgEventos.DESCRICAO_USUARIO
                                                              , cfgEventos.PADRAO_ALARME
                                                              , cfgEventos.ID_DISPOSITIVO
                                                              , cfgEventos.DISPOSITIVO
                                                              , cfgEventos.INSTANCIAEXECUCAO
                                                              , cfgEventos.ORIGEM_EVENTO
                                                              , cfgEventos.TEXTO_AOVALIDAR
                                                              , cfgEventos.TEXTO_AONAOVALIDAR
                                                              , (cfgEventos.PRIORIDADE > 0)
                                                              , cfgEventos.ALARME_RELATORIO == "H"
                                                              , cfgEventos.ATIVAR_STATUS.ToSBool()
                                                              , cfgEventos.PERSISTENTE.ToSBool()
                                                              , cfgEventos.VALIDAR_TODAS.ToSBool()
                                                              , cfgEventos.NOTIFICARVEICULO_AOVALIDAR.ToSBool()
                                                              , cfgEventos.NOTIFICARVEICULO_AONAOVALIDAR.ToSBool()
                                                              , cfgEventos.NIVEL_ACESSO
                                                              , cfgEventos.CODIGOSTATUS
                                                              , cfgEventos.QUEBRA_ITINERARIO_BUS.ToSBool()
                                                              , cfgEventos.QUEBRA_SEQUENCIA_BUS.ToSBool()
                                                              , cfgEventos.CHEGADA_ADIANTADA_BUS.ToSBool()
                                                              , cfgEventos.CHEGADA_ATRASADA_BUS.ToSBool()
                                                              , cfgEventos.SAIDA_ADIANTADA_BUS.ToSBool()
                                                              , cfgEventos.SAIDA_ATRASADA_BUS.ToSBool()
                                                              , cfgEventos.PERMANENCIA_MENOR_BUS.ToSBool()
                                                              , cfgEventos.PERMANENCIA_MAIOR_BUS.ToSBool()
                                                              , cfgEventos.COMBOIO_BUS.ToSBool()
                                                              , cfgEventos.PREVISAO_CHEGADA_ATRASADA.ToSBool()
                                                              , cfgEventos.SUPRESSAO_VIAGEM.ToSBool()
                                                              , cfgEventos.ROTO_EXCESSO_VEL_COM_CHUVA.ToSBool()
                                                              , cfgEventos.ROTO_EXCESSO_VEL_SEM_CHUVA.ToSBool()
                                                              , cfgEventos.ROTO_PARADA_INDEVIDA.ToSBool()
                                                              , cfgEventos.ROTO_RESTRICAO_HORARIO.ToSBool()
                                                              , cfgEventos.QUEBRA_PLANEJAMENTO.ToSBool()
                                                              , cfgEventos.ATRASO_OPERACAO.ToSBool()
                                                              , cfgEventos.SAIDA_NAO_REALIZADA.ToSBool()
                                                              , cfgEventos.TRATAMENTO_AUTOMATICO.ToSBool());

                ListaConfigAlarmes.Add(aca);
            }
        }
    }
}
