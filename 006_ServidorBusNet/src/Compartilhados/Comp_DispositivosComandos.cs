namespace ServidorBusNet.Compartilhados
{
    public class Comp_DispositivosComandos
    {
        public static DataAcces.Entidades.Comando.DispositivosComandos DispositivoComandoPleds { get; set; }
    }
}
