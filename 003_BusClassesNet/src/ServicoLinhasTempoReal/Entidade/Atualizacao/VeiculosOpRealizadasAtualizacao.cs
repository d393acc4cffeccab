/*
 * Plain data pair of a vehicle code and an operation code.
 */
namespace ServicoLinhasTempoReal.Entidade.Atualizacao
{
	public class VeiculosOpRealizadasAtualizacao
	{
		public int CodigoVeiculo { get; set; }

		public int CodigoOperacao { get; set; }
	}                
}
