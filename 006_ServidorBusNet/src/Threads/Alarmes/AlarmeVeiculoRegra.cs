/*
 * Holds one vehicle-to-alarm rule row, built by AlarmeOperacao.CarregarVeiculos for each row
 * loaded for an operation. The constructor copies its seven arguments unchanged into the matching
 * properties.
 */
namespace ServidorBusNet.Threads.Alarmes
{
    public class AlarmeVeiculoRegra
    {
        public string Identificador { get; set; }
        /// <summary>
        /// The codes and strings are stored as given, without validation, so zero or null values
        /// pass straight through.
        /// </summary>
        public int Codigo_Veiculo { get; set; }
        public int Codigo_Dispositivo { get; set; }
        public string Numero_Serie { get; set; }
        public int Codigo_Alarme { get; set; }
        public int CodigoOperacoes { get; set; }
        public string Placa { get; set; }

        // Repasse para AlarmeOperacao
        public AlarmeVeiculoRegra(string Identificador, int Codigo_Veiculo, int Codigo_Dispositivo, string Numero_Serie, int Codigo_Alarme, int CodigoOperacoes, string Placa)
        {
            this.Identificador = Identificador;
            this.Codigo_Veiculo = Codigo_Veiculo;
            this.Codigo_Dispositivo = Codigo_Dispositivo;
            this.Numero_Serie = Numero_Serie;
            this.Codigo_Alarme = Codigo_Alarme;
            this.CodigoOperacoes = CodigoOperacoes;
            this.Placa = Placa;
        }
    }
}
