/*
 * Converts a TokenMessage to and from JSON. Serialize writes a fixed layout by hand, and
 * Deserialize parses with Json.NET and copies Data and Signature into the caller's token.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Unity.Utils
{
	public static class TokenMessageExt
	{
		public static string Serialize (this TokenMessage token)
		{
			// Doubled braces are literal. Permission is always written as an empty object, and the
			// expiry keeps its fraction of a second and its UTC offset.
			string json = string.Format (
				"{{\"data\":{{\"encrypteddeviceid\":\"{0}\",\"expireddt\":\"{1}\",\"gameid\":{2},\"permission\":{3},\"userid\":{4}}},\"signature\":\"{5}\"}}",
				token.Data.EncryptedDeviceId,
				token.Data.ExpiredDt.ToString ("yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz"),
				token.Data.GameId,
				"{}",
				token.Data.UserId,
				token.Signature);
			return json;
		}

		public static void Deserialize (this TokenMessage token, string json)
		{
			TokenMessage deserializedToken = JsonConvert.DeserializeObject<TokenMessage> (json);
			token.Data = deserializedToken.Data;
			token.Signature = deserializedToken.Signature;
		}
	}
}
