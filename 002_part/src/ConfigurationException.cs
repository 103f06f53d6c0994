/*
 * Sealed GameException subtype that only passes its message on.
 */
using System;

internal sealed class ConfigurationException : GameException
{
    public ConfigurationException(String message) : base(message) { }
}
