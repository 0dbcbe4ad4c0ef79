/*
 * Exception with a fixed Spanish message that asks the user to try again later.
 */
using System;

namespace Privotor.Services.Exceptions
{
    public class UnknownAException : Exception
    {
        public UnknownAException()
            : base("Ha ocurrido un error desconocido. Por favor, intente nuevamente más tarde.")
        {
        }
    }
}
