/*
 * Serializes Uri values by wrapping a tail serializer that handles strings. Write hands the
 * AbsoluteUri text to the tail, and Read turns the tail's string back into a Uri.
 */
using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    internal sealed class UriDecorator : ProtoDecoratorBase
    {
        private static readonly Type expectedType = typeof(Uri);

        public UriDecorator(TypeModel model, IProtoSerializer tail) : base(tail)
        {
        }

        public override Type ExpectedType
        {
            get { return expectedType; }
        }

        public override bool RequiresOldValue
        {
            get { return false; }
        }

        public override bool ReturnsValue
        {
            get { return true; }
        }

        public override void Write(object value, ProtoWriter dest)
        {
            Tail.Write(((Uri)value).AbsoluteUri, dest);
        }

        public override object Read(object value, ProtoReader source)
        {
            // Null is passed as the old value, so the tail reads a new string.
            string text = (string)Tail.Read(null, source);
            // An empty string becomes null instead of being passed to the Uri constructor.
            return text.Length != 0 ? new Uri(text) : null;
        }
    }
}
