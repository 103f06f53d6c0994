/*
 * Exception raised when astronomical day data is stale or the date is invalid.
 */
using System;

namespace WS4000
{
    class AstException : ApplicationException
    {
        public AstException(string msg) 
            : base(msg)
        {

        }
    }
}
