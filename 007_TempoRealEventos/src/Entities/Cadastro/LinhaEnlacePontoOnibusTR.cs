/*
 * Records one bus stop of an enlace with its entity group code, description, sequence, and both
 * absolute and percentage distance values.
 */
namespace TempoRealEventos.Entities.Cadastro
{
    public class LinhaEnlacePontoOnibusTR
    {
        public int Codigo { get; set; }
        public int CodigoEnlace { get; set; }
        public int CodigoGrupoEntidade { get; set; }
        public string Descricao { get; set; }
        public int Sequencia { get; set; }
        public int Distancia { get; set; }
        public double DistanciaPercentual { get; set; }
    }
}
