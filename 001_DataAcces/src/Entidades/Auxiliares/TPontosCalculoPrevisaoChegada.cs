using System;

namespace DataAcces.Entidades.Auxiliares
{
    public struct TPontosCalculoPrevisaoChegada
    {
        /// <summary>
        /// Data e Hora
        /// </summary>
        public DateTime DataHora;

        /// <summary>
        /// Distancia percentual da perna na qual se encotra o veículo do início ao fim da perna
        /// </summary>
        public double DistanticaPercentual;

        /// <summary>
        /// Distância do ponto de inicio e fim da perna ao percentual no qual se encontra o veículo
        /// </summary>
        public int DistanciaMetros;
    }
}
