namespace ServidorBusNet.Compartilhados
{
    public class Comp_DispositivosComandos
    {
        public static DataAcces.Entidades.Comando.DispositivosComandos DispositivoComandoPleds { get; set; }
        /// <summary>Conexão com o ActiveMQ pela qual saem os comandos PLEDS, feita uma vez na partida do servidor.</summary>
        public static Dalnolia.Core.ConnectionMQ.ConnectionGuard ConexaoComandosPleds { get; set; }
    }
}
