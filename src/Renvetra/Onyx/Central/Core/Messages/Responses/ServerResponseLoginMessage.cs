/*
 * Replies to the account messages: a login reply's LoginData gives the user id, email, Google id
 * and the session id that GetToken and signed-in messages send; the token reply wraps a
 * TokenMessage, and a session check returns only ErrorCode.
 */
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Messages.Responses;

namespace Renvetra.Onyx.Central.Core.Messages.Responses
{
    /// <summary>
    /// Reply to Login, Register and GoogleLogin.
    /// </summary>
    public class ServerResponseLoginMessage : ServerResponseMessage
    {
        public ServerResponseLoginMessage() : base() { }

        public LoginData SingleData { get; set; }
    }

    public class LoginData
    {
        public long UserId { get; set; }

        public string Email { get; set; }

        public string GoogleId { get; set; }

        public string SessionId { get; set; }
    }

    public class ServerResponseGetTokenMessage : ServerResponseMessage
    {
        public ServerResponseGetTokenMessage() : base() { }

        public TokenMessage SingleData { get; set; }
    }

    public class ServerResponseCheckSessionMessage : ServerResponseMessage
    {
        public ServerResponseCheckSessionMessage() : base() { }
    }
}
