using System;

/// <summary>
/// Raised when validation fails.
/// </summary>
internal sealed class ValidationException : GameException
{
    public ValidationException(String message) : base(message) { }
}
