/*
 * These are the exception types the response reader raises for server error codes (unsupported
 * country, invalid token, any other coded error), each carrying the raw error body as its message.
 */
using System;

namespace Com.Quavilor.TV.CLServerConnection
{
	public class UnSupportedCountryException : Exception
	{
		public UnSupportedCountryException (string message) : 
			base(message)
		{
		}
	}

	public class TokenInvalidException : Exception
	{
		public TokenInvalidException (string message) : 
			base(message)
		{
		}
	}

	public class ErrorCodeException : Exception
	{
		public ErrorCodeException (string message) : 
			base(message)
		{
		}
	}
}
