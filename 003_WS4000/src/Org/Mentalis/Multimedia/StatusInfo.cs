/*
 * Four states a player can report: playing, paused, stopped, or unknown.
 */
namespace WS4000.Org.Mentalis.Multimedia
{
    public enum StatusInfo
    {
        Playing,
        Paused,
        Stopped,
        Unknown
    }
}
