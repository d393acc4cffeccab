/*
 * Declares loading operations whose output shape the caller picks: each method takes a delegate
 * that turns a business-rule entity into an arbitrary object.
 */
using DataAcces;
using DataAcces.Entidades;

namespace ServicoLinhasTempoReal.Host
{
	/// <summary>
	/// Interface para implementação da criação do Service.
	/// </summary>
	public interface IHostLinhas
	{
		object[] CarregarLinhas(TransformLinha transform);

		object CarregarLinha(int codigo, TransformLinha transform);

		object[] CarregarVeiOpRealizadasDesloc(TransformVeiOpeRealizada transform);
		
		object[] CarregarVeiOpRealizadasLinha(TransformVeiOpeRealizada transform);
	}

	/// <summary>
	/// Returns object, so callers can map a line into any type they choose.
	/// </summary>
	public delegate object TransformLinha(DataAcces.Entidades.RegraNegocio.LinhaTabela source);

	public delegate object TransformVeiOpeRealizada(DataAcces.Entidades.RegraNegocio.VeiculosOperacaoRealizada source);
}
