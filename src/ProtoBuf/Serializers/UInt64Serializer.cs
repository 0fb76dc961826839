/*
 * Reads and writes ulong values, leaving the encoding to ProtoReader and ProtoWriter. Read ignores
 * the incoming value and returns a new boxed ulong, which matches ReturnsValue true and
 * RequiresOldValue false.
 */
using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    internal sealed class UInt64Serializer : IProtoSerializer
    {
        private static readonly Type expectedType = typeof(ulong);

        public UInt64Serializer(TypeModel model)
        {
        }

        public Type ExpectedType
        {
            get { return expectedType; }
        }

        bool IProtoSerializer.RequiresOldValue
        {
            get { return false; }
        }

        bool IProtoSerializer.ReturnsValue
        {
            get { return true; }
        }

        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt64();
        }

        public void Write(object value, ProtoWriter dest)
        {
            // The cast unboxes, so value must be a boxed ulong, not a boxed long.
            ProtoWriter.WriteUInt64((ulong)value, dest);
        }
    }
}
