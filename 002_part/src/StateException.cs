using System;

/// <summary>
/// Raised for state errors.
/// </summary>
internal sealed class StateException : GameException
{
    public StateException(String message) : base(message) { }
}
