/*
 * Tests helper libraries by their outputs: NumberModifier's short number text, GamePrice's upgrade
 * price, SecurityLib's Rijndael-256 string encryption, JSONObject.ToHashtable, and protobuf-net
 * serializers. RoundTrip writes one value under field number 1 and reads it back with a given
 * serializer. StringTail lets a test write a raw string that a Uri-reading decorator then reads.
 */
using System;
using System.Collections;
using System.IO;
using LansaRen.Core.Util;
using ProtoBuf;
using ProtoBuf.Meta;
using ProtoBuf.Serializers;
using SellaVan.Extension;
using Xunit;

namespace Game.Tests
{
    /// <summary>The first library jobs: number format, prices, Rijndael-256, JSON to Hashtable, protobuf serializers.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// Under a million, thousands are grouped with dots and the fraction is cut to two places
        /// even without isFloor (1234.567 gives 1.234,56). From a million up, the value is scaled
        /// to JT, M (1234567890) or T (10^12) with up to two decimals and no trailing zeros.
        /// isFloor cuts instead of rounding up, so 12345678 gives 12,35JT or 12,34JT.
        /// </summary>
        [Theory]
        [InlineData("1234.567", false, "1.234,56")]
        [InlineData("12345678", false, "12,35JT")]
        [InlineData("12345678", true, "12,34JT")]
        [InlineData("12300000", false, "12,3JT")]
        [InlineData("12000999", false, "12JT")]
        [InlineData("1234567890", false, "1,24M")]
        [InlineData("1000000000000", false, "1T")]
        [InlineData("-1500", true, "-1.500")]
        [InlineData("-2500000", true, "-2,5JT")]
        [InlineData("12.3", true, "12,3")]
        public void ModifyNumberGivesTheIndonesianShortFormat(string input, bool isFloor, string expected)
        {
            Assert.Equal(expected, NumberModifier.ModifyNumber(input, isFloor));
        }

        /// <summary>
        /// Level 2 gives 31250, which is 5000 × 2.5². Level 20 gives 5000 × 2.5^20 ≈
        /// 454747350886.46, shown without its fraction.
        /// </summary>
        [Fact]
        public void CalculatePriceMultipliesPerLevelAndDividesOnce()
        {
            var price = new GamePrice();
            price.CalculatePrice(2);
            Assert.Equal("31250", price.UpgradePrice.ToString());
            // 2.5 to the 20th leaves a fraction that only the one division at the end cuts.
            price.CalculatePrice(20);
            Assert.Equal("454747350886", price.UpgradePrice.ToString());
        }

        [Fact]
        public void Rijndael256RoundTripsWithZeroPaddingAndARandomIv()
        {
            const string key = "0123456789abcdef0123456789abcdef", text = "{\"kupon_id\":\"K-1\"}";
            string first = SecurityLib.EncryptRJ256(key, text), second = SecurityLib.EncryptRJ256(key, text);
            // A random IV makes two encryptions of the same text differ. Each result ends in 32
            // lowercase letters or digits.
            Assert.NotEqual(first, second);
            Assert.Matches("^[a-z0-9]{32}$", first.Substring(first.Length - 32));
            string plain = SecurityLib.DecryptRJ256(key, first);
            // The 18-character text comes back padded with NUL characters to 32, one 256-bit
            // block.
            Assert.Equal(text.PadRight(32, '\0'), plain);
            // The reply side may use URL-safe Base64.
            Assert.Equal(plain, SecurityLib.DecryptRJ256(key, second.Replace('+', '-').Replace('/', '_')));
        }

        [Fact]
        public void ToHashtableConvertsEachJsonType()
        {
            var json = new JSONObject("{\"error\":\"false\",\"year\":2024,\"rate\":1.5,\"big\":3000000000,\"user\":{\"id\":7}," +
                "\"data\":[{\"name\":\"a\",\"n\":2},\"s\",3,2.5,true,null],\"ok\":true,\"none\":null}");
            Hashtable h = json.ToHashtable();
            // Eight keys go in but six come out: the top-level true and null are dropped. Inside
            // an array they become the strings "true" and "null" instead.
            Assert.Equal(6, h.Count);
            Assert.Equal("false", h["error"]);
            Assert.Equal(2024, (int)h["year"]);
            // A top-level fraction and 3000000000, which is too large for an int, both come back
            // as float. Inside the array, 2.5 stays a double.
            Assert.Equal(1.5f, h["rate"]);
            Assert.Equal(3e9f, h["big"]);
            // An object value stays a JSONObject. Objects inside an array become Hashtables.
            Assert.Equal(7, ((JSONObject)h["user"])["id"].iVal);
            var data = (ArrayList)h["data"];
            Assert.Equal("a", ((Hashtable)data[0])["name"]);
            Assert.Equal(2, ((Hashtable)data[0])["n"]);
            Assert.Equal(new object[] { "s", 3, 2.5, "true", "null" }, data.GetRange(1, 5).ToArray());
            var nested = (ArrayList)new JSONObject("{\"grid\":[[1,2],[3]]}").ToHashtable()["grid"];
            Assert.Equal(new object[] { 3 }, ((ArrayList)((Hashtable)nested[1])[1]).ToArray());
        }

        [Fact]
        public void ProtoSerializersRoundTripTheirTypes()
        {
            TypeModel model = RuntimeTypeModel.Default;
            Assert.Equal(ushort.MaxValue, RoundTrip(new UInt16Serializer(model), ushort.MaxValue, WireType.Variant));
            Assert.Equal(uint.MaxValue, RoundTrip(new UInt32Serializer(model), uint.MaxValue, WireType.Variant));
            Assert.Equal(ulong.MaxValue, RoundTrip(new UInt64Serializer(model), ulong.MaxValue, WireType.Variant));
            var uri = new UriDecorator(model, new StringTail());
            var back = (Uri)RoundTrip(uri, new Uri("http://studio.example/a b?x=1"), WireType.String);
            // The space in the path comes back escaped as %20.
            Assert.Equal("http://studio.example/a%20b?x=1", back.AbsoluteUri);
            // StringTail writes an empty string past the decorator, and the decorator reads that
            // empty value as null rather than a Uri. A relative Uri is refused with
            // InvalidOperationException.
            Assert.Null(RoundTrip(uri, "", WireType.String, new StringTail()));
            Assert.Throws<InvalidOperationException>(() => RoundTrip(uri, new Uri("a/b", UriKind.Relative), WireType.String));
        }

        /// <summary>
        /// The writer serializer, or the reader if no writer is given, writes after the field-1
        /// header. The reader must then find field 1 first and reads with no old value.
        /// </summary>
        static object RoundTrip(IProtoSerializer reader, object value, WireType wireType, IProtoSerializer writer = null)
        {
            var stream = new MemoryStream();
            var dest = ProtoWriter.Create(stream, RuntimeTypeModel.Default, null);
            ProtoWriter.WriteFieldHeader(1, wireType, dest);
            (writer ?? reader).Write(value, dest);
            // Closing pushes the writer's buffered bytes into the stream before the stream is
            // rewound for reading.
            dest.Close();
            stream.Position = 0;
            using (var source = ProtoReader.Create(stream, RuntimeTypeModel.Default, null, -1))
            {
                Assert.Equal(1, source.ReadFieldHeader());
                return reader.Read(null, source);
            }
        }

        /// <summary>
        /// Writes and reads a plain string. A test can use it to put a raw string into a field that
        /// another serializer then reads.
        /// </summary>
        sealed class StringTail : IProtoSerializer
        {
            public Type ExpectedType { get { return typeof(string); } }
            public bool RequiresOldValue { get { return false; } }
            public bool ReturnsValue { get { return true; } }
            public void Write(object value, ProtoWriter dest) { ProtoWriter.WriteString((string)value, dest); }
            public object Read(object value, ProtoReader source) { return source.ReadString(); }
        }
    }
}
