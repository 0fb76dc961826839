/*
 * Messages that open or create a session, built on the bare game message without auth fields:
 * email login and register share Email and Password, Google login carries a token, and GetToken
 * sends a login's session id to get a token. Each appends its fields after GameId; for example,
 * GameId 5 with "a@b" and "pw" gives "5|a@b|pw".
 */
using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Central.Core.Messages
{
    public class LoginMessage : GameMessage
    {
        public LoginMessage() : base() { }

        public string Email { get; set; }

        public string Password { get; set; }

        public override string GetConcatenatedContent()
        {
            return string.Format("{0}|{1}|{2}", base.GetConcatenatedContent(), Email, Password);
        }
    }

    /// <summary>
    /// Same fields as a login; the server creates the account instead of opening a session.
    /// </summary>
    public class RegisterMessage : LoginMessage
    {
        public RegisterMessage() : base() { }
    }

    public class GoogleLoginMessage : GameMessage
    {
        public GoogleLoginMessage() : base() { }

        public string GoogleToken { get; set; }

        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent() + "|" + GoogleToken;
        }
    }

    public class GetTokenMessage : GameMessage
    {
        public GetTokenMessage() : base() { }

        public string SessionId { get; set; }

        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent() + "|" + SessionId;
        }
    }
}
