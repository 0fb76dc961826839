/*
 * A login message carrying a Facebook id and token, appended to the base content as pipes: base
 * "A", id "1", token "t" give "A|1|t".
 */
using Renvetra.Onyx.Core.Messages;
using UnityEngine;

namespace Renvetra.Onyx.Login.Core.Messages
{
    public class FbLoginMessage : GameMessage
    {
        public FbLoginMessage() : base() { }

        public string FbId { get; set; }

        public string FbToken { get; set; }

        public override string GetConcatenatedContent()
        {
            return string.Format("{0}|{1}|{2}", base.GetConcatenatedContent(), FbId, FbToken);
        }
    }
}
