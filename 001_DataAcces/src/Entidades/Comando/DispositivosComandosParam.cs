/*
 * Describes one parameter of a DispositivosComandos entry: its position, fixed value, mask, scale,
 * rounding, optional size and interval limits, and field type.
 */
namespace DataAcces.Entidades.Comando
{
    public class DispositivosComandosParam
    {
        public int CODIGO { get; set; } // CODIGO (Primary key)
        public string DESCRICAO { get; set; } // DESCRICAO
        /// <summary>
        /// Key of the owning command; it pairs with the DISPOSITIVOS_COMANDOS reference below, and
        /// nothing here keeps the two in step.
        /// </summary>
        public int CODIGODISPOSITIVOCOMANDO { get; set; } // CODIGODISPOSITIVOCOMANDO
        public int POSICAO { get; set; } // POSICAO
        public string VALORFIXO { get; set; } // VALORFIXO
        public string MASCARA { get; set; } // MASCARA
        public string APAGADO { get; set; } // APAGADO
        public string INVISIVEL_PLANOVIAGEM { get; set; } // INVISIVEL_PLANOVIAGEM
        public string ESCALA { get; set; } // ESCALA
        public string ARREDONDAMENTO { get; set; } // ARREDONDAMENTO
        /// <summary>
        /// Nullable, so a missing size or interval limit stays null instead of reading as zero.
        /// </summary>
        public int? TAMANHOBYTES { get; set; } // TAMANHOBYTES
        public int? INTERVALOMINIMO { get; set; } // INTERVALOMINIMO
        public int? INTERVALOMAXIMO { get; set; } // INTERVALOMAXIMO
        public string TIPO_CAMPO { get; set; } // TIPO_CAMPO

        public virtual DispositivosComandos DISPOSITIVOS_COMANDOS { get; set; } // FK_DISPOSITIVOS_COMANDOS_1

        public DispositivosComandosParam()
        {
        }
    }
}
