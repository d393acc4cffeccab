/*
 * Loads a route line, a shape's coordinate list and the full vehicle and device tables through
 * daoCarregamento, and prepares them for the server's shared state in Comp_ConfiguracoesPadroes.
 * Line timing settings that are empty or zero are filled from server config or from the company's
 * default settings, so ConfiguracoesPadroesEmpresa must be loaded before these loaders run.
 * Vehicle loading reads every list first, then under the line-table lock replaces the shared lists
 * and links company to vehicle, device to vehicle-device, and vehicle-devices to vehicle. The
 * three loaders catch and log their errors instead of throwing; the distance helper does not.
 */
using DataAcces.DAO;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using LogBusNet.log;
using Newtonsoft.Json;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using AutoMapper;

namespace ServidorBusNet.Threads.Carregamento
{
    public partial class Thread_Carregamento
    {                
        private static object s_LockInstancia = new Object();

        #region [ Carregar Linha]
            /// <summary>
            /// Returns the line with defaults applied. If GetLinha throws, the empty Linha created
            /// below is returned. If GetLinha returns null, null is returned. A throw after loading
            /// returns the line with only the defaults applied so far.
            /// </summary>
            private DataAcces.Entidades.RegraNegocio.Linha CarregarLinha(int pCodigoLinha, int pCodigoEmpresa) 
        {
            var linhaEntidade = new DataAcces.Entidades.RegraNegocio.Linha();
            try 
	        {
                linhaEntidade = daoCarregamento.GetLinha(pCodigoLinha);

                // A missing company match leaves conf null, and then only the server-config
                // defaults below are applied.
                var conf = ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.Where(conf2 => conf2.CODIGO == pCodigoEmpresa).FirstOrDefault();                

                if (linhaEntidade != null)
                {
                    // Time settings are DateTime values whose time of day is the real value, so a
                    // 00:00 time counts as unset.
                    if (linhaEntidade.MAXIMO_ADIANTADO_INICIA_FCV == null ||
                        linhaEntidade.MAXIMO_ADIANTADO_INICIA_FCV.Value.TimeOfDay == (new TimeSpan(0, 0, 0)))
                    {
                        // DateTime.MinValue plus 30 minutes gives a time of day of 00:30, meaning
                        // 30 minutes early.
                        linhaEntidade.MAXIMO_ADIANTADO_INICIA_FCV = DateTime.MinValue.AddMinutes(30);
                    }
                    if (linhaEntidade.FECHAR_LINHA_MINUTOS == null)
                    {
                        linhaEntidade.FECHAR_LINHA_MINUTOS = ServidorBusNet.Config.Cfg.FecharLinhaMinutos;
                    }
                    if (linhaEntidade.FECHAR_LINHA_FORCADA_MINUTOS == null)
                    {
                        linhaEntidade.FECHAR_LINHA_FORCADA_MINUTOS = ServidorBusNet.Config.Cfg.FecharLinhaForcadaMinutos;
                    }
                    if (conf != null)
                    {
                        // GetValueOrDefault turns null into DateTime's default, whose time of day
                        // is 00:00, so both null and 00:00 take the company value.
                        if (linhaEntidade.TEMPO_INICIA_FCV_SEGUNDO_RT.GetValueOrDefault().TimeOfDay == (new TimeSpan(0, 0, 0)))
                            linhaEntidade.TEMPO_INICIA_FCV_SEGUNDO_RT = conf.BUS_TEMPO_INICIA_FCV_SEGUNDO_RT;

                        if (linhaEntidade.MAXIMO_ATRASADO_ATIVA_FCV.GetValueOrDefault().TimeOfDay == (new TimeSpan(0, 0, 0)))
                            linhaEntidade.MAXIMO_ATRASADO_ATIVA_FCV = conf.BUS_MAXIMO_ATRASADO_ATIVA_FCV;

                        if (linhaEntidade.TEMPO_LIMITE_AD.GetValueOrDefault().TimeOfDay == (new TimeSpan(0, 0, 0)))
                            linhaEntidade.TEMPO_LIMITE_AD = conf.BUS_TEMPO_LIMITE_AD;

                        if (linhaEntidade.TEMPO_LIMITE_AT.GetValueOrDefault().TimeOfDay == (new TimeSpan(0, 0, 0)))
                            linhaEntidade.TEMPO_LIMITE_AT = conf.BUS_TEMPO_LIMITE_AT;

                        // Unlike the fields above, this one is replaced only when null; a 00:00
                        // value is kept.
                        if (linhaEntidade.TEMPO_SET_RG_SEGUINTE_HIST == null)
                            linhaEntidade.TEMPO_SET_RG_SEGUINTE_HIST = conf.BUS_TEMPO_SET_RG_SEGUINTE_HIST;
                    }

                }


	        }
	        catch (Exception ex)
	        {
                LogCarregamento.Error(ex);
	        }
            return linhaEntidade;
        }
        #endregion
        
        #region [ Carregar Formas Coordenadas]

        /// <summary>
        /// Returns the shape's coordinates, or null when the DAO call throws, so callers must
        /// handle null.
        /// </summary>
        private List<DataAcces.Entidades.RegraNegocio.FormaCoordenadas> CarregarFormasCoordenadas(int CodigoForma) 
        {
            List<FormaCoordenadas> formasCoordenadas = null;
            try 
	        { 
                formasCoordenadas = daoCarregamento.GetFormaCoordenadas(CodigoForma);
	        }
	        catch (Exception ex)
	        {                
                LogCarregamento.Error(ex);
	        }
            return formasCoordenadas;
        }
        #endregion

        /// <summary>
        /// Returns the truncated straight-line GPS distance from the start terminal to the terminal
        /// after it in pLinhaTabela.LinhasTerminais. It returns 0 when either terminal has no
        /// position (Lat 0), when the start is the last terminal, or when the distance is not
        /// positive.
        /// </summary>
        private int GetDistanciaTerminais(DataAcces.Entidades.RegraNegocio.LinhaTabela pLinhaTabela, DataAcces.Entidades.RegraNegocio.LinhaTerminal pLinhaTerminalEntidadeIni, int pCodigoGrupoEntidadeIni, int pCodigoGrupoEntidadeFim)
        {
            int retorno = 0;

            var terminalLinha = Compartilhados.Metodos.Comp_Metodos.GetLatLngTerminalLinha(pLinhaTerminalEntidadeIni.LINHA, pCodigoGrupoEntidadeIni);
            if (terminalLinha.Lat != 0)
            {
                // Indice is used as the terminal's position in LinhasTerminais; the next entry
                // must exist. With 3 terminals, Indice 2 gives 3 < 3, which is false, so the
                // result is 0.
                if (pLinhaTerminalEntidadeIni.Indice + 1 < pLinhaTabela.LinhasTerminais.Count)
                {
                    var terminalLinhaFim = Compartilhados.Metodos.Comp_Metodos.GetLatLngTerminalLinha(pLinhaTabela.LinhasTerminais[pLinhaTerminalEntidadeIni.Indice + 1].LINHA, pCodigoGrupoEntidadeFim);
                    if (terminalLinhaFim.Lat != 0)
                    {
                        // Longitude is passed before latitude for each point.
                        double distancia = DistanciaGPS.DistanciaPontosGPS(terminalLinha.Lng, terminalLinha.Lat, terminalLinhaFim.Lng, terminalLinhaFim.Lat);
                        if (distancia > 0)
                        {
                            // The cast truncates toward zero, so 1234.9 becomes 1234.
                            retorno = (int)distancia;
                        }
                    }
                }
            }
            return retorno;
        }

        #region [ CarregarVeiculosTodos ]
        /*************************************************************************
         * Função : Carrega todos os Veiculos do Banco de Dados
         *  
         * Data de criação  : 18/11/2014
         *             
        *************************************************************************/
        #endregion
        private void CarregarVeiculosDispositivosTodos()
        {
            LogCarregamento.Log("CarregarVeiculosDispositivosTodos");
            try
            {
                // All four queries run before the lock is taken, so database time is not spent
                // holding the line-table lock.
                List<DataAcces.Entidades.RegraNegocio.Veiculo> listaVeiculos = daoCarregamento.GetAllVeiculo();
                LogCarregamento.Log("CarregarVeiculosDispositivosTodos - GetAllVeiculo() = " + listaVeiculos.Count.ToString());
                List<DataAcces.Entidades.RegraNegocio.VeiculoDispositivo> listaVeiculoDispositivos = daoCarregamento.GetAllVeiculoDispositivo();
                LogCarregamento.Log("CarregarVeiculosDispositivosTodos - GetAllVeiculoDispositivo() = " + listaVeiculoDispositivos.Count.ToString());
                List<DataAcces.Entidades.RegraNegocio.Dispositivo> listaDispositivos = daoCarregamento.GetAllDispositivo();
                LogCarregamento.Log("CarregarVeiculosDispositivosTodos - GetAllDispositivo() = " + listaDispositivos.Count.ToString());
                List<DataAcces.Entidades.RegraNegocio.VeiculosOperacaoRealizada> listaVeiculosOperacaoRealizada = daoCarregamento.GetVeiculosOperacaoRealizadaDeslocamento();
                LogCarregamento.Log("CarregarVeiculosDispositivosTodos - GetVeiculosOperacaoRealizadaDeslocamento() = " + listaVeiculosOperacaoRealizada.Count.ToString());

                LogCarregamento.Log("CarregarVeiculosDispositivosTodos - Carregou do banco");
                // The shared lists are rebuilt under the same lock that guards the line tables, so
                // holders of that lock see either the old set or the complete new one. If a step
                // throws here, the lists stay as far as they were rebuilt.
                lock(ServidorBusNet.Compartilhados.Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {
                    ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculos = new List<DataAcces.Entidades.RegraNegocio.Veiculo>();
                    ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculoDispositivo = new List<DataAcces.Entidades.RegraNegocio.VeiculoDispositivo>();
                    ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaDispositivo = new List<DataAcces.Entidades.RegraNegocio.Dispositivo>();
                    ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada = new List<DataAcces.Entidades.RegraNegocio.VeiculosOperacaoRealizada>();

                    // Empresa is null for a vehicle whose company code has no loaded default
                    // settings; such vehicles are later skipped for displacement operations.
                    foreach (var vei in listaVeiculos)
                        vei.Empresa = ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.Where(x => x.CODIGO == vei.CODIGOEMPRESA).FirstOrDefault();

                    if (listaVeiculos != null)
                        ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculos = listaVeiculos;

                    if (listaVeiculoDispositivos != null)
                        ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculoDispositivo = listaVeiculoDispositivos;

                    if (listaDispositivos != null)
                        ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaDispositivo = listaDispositivos;

                    // Monta lista de Dispositivos dentro do VeiculoDispositivo
                    foreach (var vd in ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculoDispositivo)
                    {
                        var dispositivo = ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaDispositivo.Where(x => x.CODIGO == vd.CODIGODISPOSITIVO).FirstOrDefault();
                        // An unmatched device code gets an empty Dispositivo, so vd.Dispositivo is
                        // never null after this loop.
                        if (dispositivo == null)
                            dispositivo = new Dispositivo();
                        vd.Dispositivo = dispositivo;
                    }

                    // Monta lista de VeiculoDispositivos dentro do Veiculo
                    foreach (var vei in ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculos)
                    {
                        // ToList never returns null; a vehicle with no devices adds nothing.
                        var listaDeVeiculosDispositivos = ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculoDispositivo.Where(x => x.CODIGOVEICULO == vei.CODIGO).ToList();
                        if (listaDeVeiculosDispositivos != null)
                            vei.VeiculosDispositivos.AddRange(listaDeVeiculosDispositivos);
                    }

                    LogCarregamento.Log("CarregarVeiculosDispositivosTodos - Operacao realizada");
                    if (listaVeiculosOperacaoRealizada != null)
                    {
                        foreach (var op in listaVeiculosOperacaoRealizada)
                        {
                            // The vehicle is looked up in the freshly loaded list, which is the
                            // same list now published as ListaVeiculos.
                            var vei = listaVeiculos.FirstOrDefault(x => x.CODIGO == op.CODIGO_VEICULO);
                            // An operation is kept only if its vehicle exists, has company
                            // settings, and its operation code equals that company's displacement
                            // operation code. Example: company code 7 keeps operations with
                            // CODIGO_OPERACAO 7 and drops the rest.
                            if (vei != null && vei.Empresa != null && vei.Empresa.CODIGO_OPERACAO_DESLOCAMENTO == op.CODIGO_OPERACAO)
                                ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada.Add(op);
                        }
                    }
                }            
            }
            catch (Exception er)
            {
                LogCarregamento.Error(er);
            }
        }

    }

    public static class MyExtensions
    {
        public static T CloneObject<T>(this object source)
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on T and throws
            // MissingMethodException otherwise; the returned object is a new default instance.
            T TargetObject = Activator.CreateInstance<T>();

            return TargetObject;
        }
    }  
}
