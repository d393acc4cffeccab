using System;

namespace LogBusNet.log
{
    /// <summary>
    /// Implementa a exceção gerada pelo método Assert da classe Logger
    /// </summary>
    public class AssertException : Exception
    {
        /// <summary>
        /// Cria uma nova exceção com o texto indicado
        /// </summary>
        /// <param name="text">Texto contendo a mensagem de erro</param>
        public AssertException(string text) : base(text) { }
    }
}
