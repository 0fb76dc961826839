namespace Renvetra.Onyx.Core.Messages
{
    /// <summary>
    /// A message sent on behalf of a signed-in user: the session from login and the token from
    /// GetToken.
    /// </summary>
    public class AuthMessage : GameMessage
    {
        public AuthMessage() : base() { }

        public long UserId { get; set; }

        public string ApiKey { get; set; }

        public string SessionId { get; set; }

        public string Token { get; set; }

        public override string GetConcatenatedContent()
        {
            return string.Format("{0}|{1}|{2}|{3}|{4}", base.GetConcatenatedContent(), UserId, ApiKey, SessionId, Token);
        }
    }
}
