/*
 * Exception types that HttpRequestExtension raises for server error codes; CLHttpRequest uses them
 * to decide whether to stop, renew the token and retry, or simply retry.
 */
using System;

namespace Com.Quavilor.TV.CLServerConnectionLCC
{
    public class UnSupportedCountryException : Exception
    {
        public UnSupportedCountryException(string msg) : base(msg)
        {
        }
    }

    public class TokenInvalidException : Exception
    {
        public TokenInvalidException(string msg) : base(msg)
        {
        }
    }

    public class ErrorCodeException : Exception
    {
        public ErrorCodeException(string msg) : base(msg)
        {
        }
    }
}
