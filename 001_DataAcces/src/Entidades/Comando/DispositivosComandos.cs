/*
 * Describes a device command by key, text fields and string flags, and owns the collection of its
 * DispositivosComandosParam entries.
 */
using System.Collections.Generic;

namespace DataAcces.Entidades.Comando
{
    public class DispositivosComandos
    {
        public int CODIGO { get; set; } // CODIGO (Primary key)
        public string DESCRICAO { get; set; } // DESCRICAO
        public string IDENTIFICADOR { get; set; } // IDENTIFICADOR
        public string RESPOSTACOMANDO { get; set; } // RESPOSTACOMANDO
        public string AGUARDAR_RECONEXAO { get; set; } // AGUARDAR_RECONEXAO
        public string TIMEOUT_RECONEXAO { get; set; } // TIMEOUT_RECONEXAO
        public string APAGADO { get; set; } // APAGADO

        public virtual ICollection<DispositivosComandosParam> DISPOSITIVOS_COMANDOS_PARAM { get; set; }

        public DispositivosComandos()
        {
            // Starts the parameter collection as an empty list, so code can add to it or iterate
            // over it on a new instance without a null check.
            DISPOSITIVOS_COMANDOS_PARAM = new List<DispositivosComandosParam>();
        }
    }
}
