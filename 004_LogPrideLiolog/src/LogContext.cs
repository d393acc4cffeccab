using System;
using System.Collections.Generic;

namespace LogBusNet.log
{
    /// <summary>
    /// Representa a pilha de chamadas de método do programa durante a execução
    /// 
    /// Permite que se saiba que método está sendo executado em qualquer momento
    /// do processo
    /// </summary>
    internal class LogContext
    {
        /// <summary>
        /// Mantém um lock que impede que a pilha 
        /// seja manipulado por várias threads ao mesmo tempo
        /// </summary>
        protected object contextLock = new object();

        /// <summary>
        /// There is one instance per thread name, created on demand by Logger.Context.
        /// </summary>
        public LogContext(String thread)
        {
            threadID = thread;
        }

        /// <summary>
        /// Mantém a pilha de operações que estão sendo
        /// executadas no sistema no momento
        /// </summary>
        protected Stack<String> methodStack =
            new Stack<string>();

        /// <summary>
        /// Registra uma nova execução de um determinado método

        /// Mantém na memória a pilha de nomes de métodos que estão
        /// sendo executados atualmente pelo sistema, em forma de
        /// estrutura de dados Stack (empurrar e puxar valores de uma
        /// lista) no geral, colocando no topo da pilha os nomes dos
        /// métodos que foram executados posteriormente.
        /// </summary>
        /// <param name="operation">Nome do método a ser associado com o log</param>
        /// <returns>String de log a ser gravada no log</returns>
        public String Start(String operation)
        {
            // The stack, depth and prefix change together under the lock, so no reader sees them
            // out of step.
            lock (contextLock)
            {
                this.methodStack.Push(operation);
                // The "-> " line uses the prefix before it grows, so it sits at the caller's
                // indentation and later messages sit two spaces deeper.
                operation = GetMessage("-> " + operation);
                this.logDepth++;
                this.logPrefix = "  " + this.logPrefix;
            }
            return operation;
        }

        /// <summary>
        /// Registra o término da execução de um método que
        /// foi executado durante o programa.
        /// </summary>
        /// <remarks>
        /// Puxa da pilha de execução de métodos o último método iniciado.
        /// </remarks>
        /// <returns>String de log a ser gravada para indicar o término do método</returns>
        public String End()
        {
            String operation;
            lock (contextLock)
            {
                // An End without a matching Start returns an empty string instead of popping an
                // empty stack, which would throw.
                if (this.logDepth == 0)
                {
                    return "";
                }
                // logDepth rises and falls with the stack count, so when it is positive Pop has an
                // entry to take.
                operation = this.methodStack.Pop();
                this.logDepth--;
                // The message is built before the prefix shrinks, so after Start("X") at depth 0,
                // End gives "  <- X", two spaces deeper than "-> X".
                operation = GetMessage("<- " + operation);
                // Every Start adds exactly two spaces, so removing two is valid whenever logDepth
                // was positive.
                this.logPrefix = this.logPrefix.Substring(2);
            }
            return operation;
        }

        /// <summary>
        /// Prefixa uma mensagem com marcadores que mostrem onde
        /// o programa está executando no momento.
        /// 
        /// O marcador é uma indentação de dois espaços por nível
        /// de métodos em execução.
        /// </summary>
        /// <remarks>
        /// O Texto será apenas emendado ao texto da mensagem.
        /// Não será colocada nenhuma informação, como data.
        /// </remarks>
        /// <param name="message">mensagem qualquer a ser gravada no log</param>
        /// <returns>String de log a ser gerada</returns>
        public String GetMessage(String message)
        {
            // Monitor locks are reentrant, so Start and End can call this while already holding
            // contextLock.
            lock (contextLock)
            {
                message = this.logPrefix + message;
            }
            return message;
        }

        /// <summary>
        /// Configura o texto que será gravado caso ocorra um assert.
        /// 
        /// Uma exceção é gerada sempre que o método Assert da
        /// classe de Logger recebe uma condição falsa.  
        /// </summary>
        /// <remarks>
        /// Utilize em catch's para prevenir uma exceção com
        /// causa desconhecida de problema.
        /// </remarks>
        /// <param name="text"></param>
        /// <returns></returns>
        public String BeginAssert(String text)
        {
            // The previous text is returned so the caller can restore it after a nested section.
            String ret = this.Assert;
            this.Assert = text;
            return ret;
        }
        /// <summary>
        /// Texto que é gravado no log caso ocorra uma exceção do tipo
        /// Assert.
        /// 
        /// Para gerar um exceção de Assert, chame o método Assert
        /// do Logger com valor Falso.
        /// </summary>
        public String Assert { get; private set; }

        /// <summary>
        /// Apaga o texto que será gravado quando ocorrer um erro de assert
        /// </summary>
        public void ClearAssert() { this.Assert = null; }


        /// <summary>
        /// Texto preparado para gravar como log caso cause erro na execução
        /// </summary>
        public String Prepared { get; private set; }

        /// <summary>
        /// Atribui o texto preparado para gravar no log
        /// no caso de um erro no processo.
        /// </summary>
        /// <param name="text"></param>
        public void Prepare(String text) { this.Prepared = text; }

        /// <summary>
        /// Limpa o texto preparado para gravar em caso de erro
        /// </summary>
        public void ClearPrepared()
        {
            this.Prepared = null;
        }

        protected string threadID;
        protected int logDepth = 0;
        protected string logPrefix = "";
        protected string logSuffix = "";
    }
}
