using System.ServiceModel;
using System.Collections.Generic;
using BusClassesNet.Entidades.Carga;
using BusClassesNet.Entidades.Atualizacao;
using ServicoLinhasTempoReal.Entidade.Carga;

namespace ServicoLinhasTempoReal.Contrato
{
	[ServiceContract(Namespace = "http://grupoinlog.example")]
	public interface IServicoLinhas
	{
		/// <summary>
		/// Retorna detalhamento de linhas
		/// </summary>
		[OperationContract]
		LinhaTabelaCarga CarregarLinha(int codigo);

		/// <summary>
		/// Retorna detalhamento de linhas
		/// </summary>
		[OperationContract]
		List<LinhaTabelaCarga> CarregarLinhas();

		/// <summary>
		/// Retorna as chaves das linhas
		/// </summary>
		[OperationContract]
		List<LinhaTabelaGuid> CarregarChaves();
		
		/// <summary>
		/// Retorna veículos com operações realizadas
		/// </summary>
		[OperationContract]
		List<VeiculosOpRealizadasCarga> CarregarVeiOpRealizada();
		
			
		/// <summary>
		/// Retorna eventos que ocorreram no serviço.
		/// </summary>
		[OperationContract]
		AcumulaAtualizacoes CarregarEventos();

		/// <summary>
		/// Usado para saber se o Host está vivo, caso contrário, ocorre erro.
		/// </summary>
		[OperationContract]
		bool IsAlive();
	}
}
