using System;
using Newtonsoft.Json;

namespace Renvetra.Onyx.Core.Utils
{
    public static class JsonUtility
    {
        /// <summary>
        /// Reads a reply body into T, matching names case-insensitively; null when the body cannot
        /// be read.
        /// </summary>
        public static T Decode<T>(string json) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
