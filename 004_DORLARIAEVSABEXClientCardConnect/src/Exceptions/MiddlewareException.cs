/*
 * Base of the middleware errors; only subclasses can construct it.
 */
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
	public class MiddlewareException : Exception
	{
		protected MiddlewareException(string message) : base(message)
		{
		}
	}
}
