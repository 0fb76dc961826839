/*
 * Hands out a fresh VoucherHistory or VoucherClaimObject on every call; the constructor and
 * ShowClaimUI have empty bodies.
 */
using Newtonsoft.Json;
using Renvetra.Onyx.Core;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Unity.Object;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Renvetra.Onyx.Unity
{
    public class VoucherManager
    {
        public VoucherManager()
        {
			
        }

		public void ShowClaimUI()
        {
            
		}

		public VoucherHistory CreateHistory(){
			return new VoucherHistory();
		}

		public VoucherClaimObject CreateClaim(){
			return new VoucherClaimObject();
		}
    }
}
