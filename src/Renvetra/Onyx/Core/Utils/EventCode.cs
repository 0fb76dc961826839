namespace Renvetra.Onyx.Core.Utils
{
    /// <summary>
    /// Error codes the requests set themselves when no server answer can be used.
    /// </summary>
    public enum EventCode
    {
        ErrorNoConnection = 9000,
        ErrorUnknownResponse = 9001
    }
}
