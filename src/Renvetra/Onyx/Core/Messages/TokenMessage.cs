using System;

namespace Renvetra.Onyx.Core.Messages
{
    /// <summary>
    /// The signed token GetToken answers; UserManager keeps it and refreshes it before ExpiredDt.
    /// </summary>
    public class TokenMessage
    {
        public TokenMessage() { }

        public TokenData Data { get; set; }

        public string Signature { get; set; }
    }

    public class TokenData
    {
        public TokenData() { }

        public string EncryptedDeviceId { get; set; }

        public DateTime ExpiredDt { get; set; }

        public long GameId { get; set; }

        public long UserId { get; set; }
    }
}
