using System;

/// <summary>
/// Raised for resource errors.
/// </summary>
internal sealed class ResourceException : GameException
{
    public ResourceException(String message) : base(message) { }
}
