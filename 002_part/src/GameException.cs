/*
 * Base exception that the message-only exception subtypes here derive from.
 */
using System;

internal class GameException : Exception
{
    public GameException(String message)
        : base(message) { }
}
