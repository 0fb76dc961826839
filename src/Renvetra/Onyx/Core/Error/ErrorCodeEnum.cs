namespace Renvetra.Onyx.Core.Error
{
    /// <summary>
    /// Error codes the server answers in ServerResponseMessage.ErrorCode; zero is success.
    /// </summary>
    public static class ErrorCodeEnum
    {
        public const int SUCCESS = 0;
    }
}
