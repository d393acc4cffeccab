/*
 * Plain data pair of a vehicle code and an operation code.
 */
namespace ServicoLinhasTempoReal.Entidade.Carga
{
	public class VeiculosOpRealizadasCarga
	{
		public int CodigoVeiculo { get; set; }

		public int CodigoOperacao { get; set; }
	}                
}
