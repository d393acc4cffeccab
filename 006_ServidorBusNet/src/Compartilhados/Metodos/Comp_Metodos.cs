using System.Linq;
using LogBusNet.log;

namespace ServidorBusNet.Compartilhados.Metodos
{
    /// <summary>
    /// Métodos de regra de negócio compartilhados pelas threads do servidor.
    /// </summary>
    public static class Comp_Metodos
    {
        #region Veículos
        /// <summary>
        /// IMEI do dispositivo do veículo, pelos veículos e dispositivos carregados; "" se não há.
        /// </summary>
        public static string GetImei(int codigoVeiculo, Logger log)
        {
            var veiculo = Comp_ConfiguracoesPadroes.ListaVeiculos.FirstOrDefault(v => v.CODIGO == codigoVeiculo);
            var dispositivo = veiculo == null ? null : veiculo.VeiculosDispositivos
                .Select(vd => vd.Dispositivo).FirstOrDefault(d => d != null && !string.IsNullOrEmpty(d.IMEI));
            if (dispositivo != null) return dispositivo.IMEI;

            log.Debug("GetImei - veículo " + codigoVeiculo + " sem dispositivo carregado");
            return "";
        }
        #endregion
    }
}
