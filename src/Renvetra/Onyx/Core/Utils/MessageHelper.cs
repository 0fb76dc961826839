using System;
using System.Security.Cryptography;
using System.Text;
using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Core.Utils
{
    public static class MessageHelper
    {
        /// <summary>
        /// Stamps the message with the SHA-256 of its concatenated content and returns the same
        /// message, so every field must be set before this call.
        /// </summary>
        public static GameMessage WrapMessage(GameMessage message)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(message.GetConcatenatedContent()));
                message.Hash = BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
            return message;
        }
    }
}
