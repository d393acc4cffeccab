/*
 * A flat, logic-free carrier that pairs a vehicle and device, given by codes, serial number, plate
 * and identifier, with an alarm code and an operation code.
 */
namespace DataAcces.Entidades.Alarme
{
    public class VeiculoRegra
    {
        public string IDENTIFICADOR { get; set; }
        public int CODIGO_VEICULO { get; set; }
        public int CODIGO_DISPOSITIVO { get; set; }
        public string NUMERO_SERIE { get; set; }
        public int CODIGO_ALARME { get; set; }
        public int CODIGOOPERACOES { get; set; }
        public string PLACA { get; set; }

    }
}
