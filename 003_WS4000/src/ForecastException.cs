/*
 * Application exception carrying only a message, for forecast errors.
 */
using System;

namespace WS4000
{
    class ForecastException : ApplicationException
    {
        public ForecastException(string msg) : base(msg)
        {

        }
    }
}
