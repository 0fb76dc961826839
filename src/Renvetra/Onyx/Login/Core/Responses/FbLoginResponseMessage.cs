/*
 * The login reply for Facebook sign-in, adding the user id, Facebook id, email, session id and
 * session expiry to the standard server response fields.
 */
using System;
using Renvetra.Onyx.Core.Messages.Responses;
using UnityEngine;

namespace Renvetra.Onyx.Login.Core.Responses
{
    public class FbLoginResponseMessage : ServerResponseMessage
    {
        public FbLoginResponseMessage() : base() { }

        public long UserId { get; set; }

        public string FbId { get; set; }

        public string Email { get; set; }

        public string SessionId { get; set; }

        public DateTime ExpiredDt { get; set; }
    }
}
