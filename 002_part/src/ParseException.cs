/*
 * Sealed GameException subtype that forwards its message to the base.
 */
using System;

internal sealed class ParseException : GameException
{
    public ParseException(String message) : base(message) { }
}
