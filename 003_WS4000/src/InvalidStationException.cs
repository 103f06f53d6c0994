/*
 * Exception for a rejected station; the string overload puts the station id into its message.
 */
using System;

namespace WS4000
{
    class InvalidStationException : ApplicationException
    {
        public InvalidStationException() : base("The specified station is invalid") { }
        public InvalidStationException(string station) : base("The station " + station + " is invalid") { }
    }
}
