/*
 * Voucher claim and claim-history requests, both sent as a signed-in user; a claim appends the
 * voucher code after the auth fields, and the history request sends only those fields.
 */
using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Central.Core.Messages
{
    public class ClaimMessage : AuthMessage
    {
        public ClaimMessage() : base() { }

        public string VoucherCode { get; set; }

        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent() + "|" + VoucherCode;
        }
    }

    public class GetClaimHistoryMessage : AuthMessage
    {
        public GetClaimHistoryMessage() : base() { }
    }
}
