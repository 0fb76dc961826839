/*
 * Profile replies carrying a first and last name; the self-profile reply adds no fields and
 * differs only by type.
 */
using Renvetra.Onyx.Core.Messages.Responses;

namespace Renvetra.Onyx.Login.Core.Responses
{
    public class GetUserProfileResponse : ServerResponseMessage
    {
        public GetUserProfileResponse() : base() { }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }

    public class GetSelfProfileResponse : GetUserProfileResponse
    {
        public GetSelfProfileResponse() : base() { }
    }
}
