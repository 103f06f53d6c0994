/*
 * Sealed GameException subtype carrying nothing but a message string.
 */
using System;

internal sealed class ContentException : GameException
{
    public ContentException(String message) : base(message) { }
}
