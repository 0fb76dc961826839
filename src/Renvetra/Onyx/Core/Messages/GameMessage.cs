namespace Renvetra.Onyx.Core.Messages
{
    /// <summary>
    /// Base of every posted message. Hash is stamped by MessageHelper.WrapMessage from
    /// GetConcatenatedContent, so it covers every field set before wrapping.
    /// </summary>
    public class GameMessage
    {
        public GameMessage() { }

        public long GameId { get; set; }

        public string Hash { get; set; }

        /// <summary>
        /// The fields joined with '|' in a fixed order; subclasses append their own.
        /// </summary>
        public virtual string GetConcatenatedContent()
        {
            return GameId.ToString();
        }
    }
}
