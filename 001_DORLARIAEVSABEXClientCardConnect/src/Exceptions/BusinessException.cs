/*
 * Base exception for the card and signing errors here; carries only a message.
 */
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions
{
    public class BusinessException : Exception
    {
        public BusinessException(string message) : base(message)
        {
        }
    }
}
