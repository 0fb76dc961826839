/*
 * Reads and writes uint values, leaving the encoding to ProtoReader and ProtoWriter. Read ignores
 * the incoming value and returns a new boxed uint, which matches ReturnsValue true and
 * RequiresOldValue false.
 */
using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    internal sealed class UInt32Serializer : IProtoSerializer
    {
        private static readonly Type expectedType = typeof(uint);

        public UInt32Serializer(TypeModel model)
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
            return source.ReadUInt32();
        }

        public void Write(object value, ProtoWriter dest)
        {
            // The cast unboxes, so value must be a boxed uint, not a boxed int.
            ProtoWriter.WriteUInt32((uint)value, dest);
        }
    }
}
