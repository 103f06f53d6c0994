/*
 * Sealed GameException subtype with a message-only constructor.
 */
using System;

internal sealed class NetworkException : GameException
{
    public NetworkException(String message) : base(message) { }
}
