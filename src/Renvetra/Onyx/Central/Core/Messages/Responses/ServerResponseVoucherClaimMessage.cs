/*
 * Voucher replies matching ClaimMessage and GetClaimHistoryMessage: a claim answers only with
 * ErrorCode, and the history reply lists each claimed voucher's code in MultiData.
 */
using System.Collections.Generic;
using Renvetra.Onyx.Core.Messages.Responses;

namespace Renvetra.Onyx.Central.Core.Messages.Responses
{
    public class ServerResponseVoucherClaimMessage : ServerResponseMessage
    {
        public ServerResponseVoucherClaimMessage() : base() { }
    }

    public class ServerResponseVoucherClaimHistoryMessage : ServerResponseMessage
    {
        public ServerResponseVoucherClaimHistoryMessage() : base() { }

        public List<VoucherClaimData> MultiData { get; set; }
    }

    public class VoucherClaimData
    {
        public string VoucherCode { get; set; }
    }
}
