/*
 * Derives directly from Exception, and has a default message when none is given.
 */
using System;

sealed class MediaException : Exception
{
    public MediaException(String message) : base(message) { }
    public MediaException() : base("An error occured while accessing the media file.") { }
    public override string ToString()
    {
        // The prefix, message and stack trace, with no inner exception text.
        return "MediaException: " + Message + " " + StackTrace;
    }
}
