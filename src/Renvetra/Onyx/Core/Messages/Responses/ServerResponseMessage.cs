using Renvetra.Onyx.Core.Error;

namespace Renvetra.Onyx.Core.Messages.Responses
{
    /// <summary>
    /// Base of every reply. ErrorCode is zero on success, the server's code on a refusal, or 9000 /
    /// 9001 set by the request for no connection / an unreadable body.
    /// </summary>
    public class ServerResponseMessage
    {
        public ServerResponseMessage() { }

        public int ErrorCode { get; set; }

        public bool IsSuccess
        {
            get { return ErrorCode == ErrorCodeEnum.SUCCESS; }
        }
    }
}
