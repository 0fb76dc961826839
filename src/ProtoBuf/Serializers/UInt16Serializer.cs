/*
 * Reads and writes ushort values, leaving the encoding to ProtoReader and ProtoWriter. Read
 * ignores the incoming value and returns a new boxed ushort, as ReturnsValue true and
 * RequiresOldValue false declare.
 */
using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    internal class UInt16Serializer : IProtoSerializer
    {
        private static readonly Type expectedType = typeof(ushort);

        public UInt16Serializer(TypeModel model)
        {
        }

        public virtual Type ExpectedType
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

        public virtual object Read(object value, ProtoReader source)
        {
            return source.ReadUInt16();
        }

        public virtual void Write(object value, ProtoWriter dest)
        {
            // The cast unboxes, so value must be a boxed ushort.
            ProtoWriter.WriteUInt16((ushort)value, dest);
        }
    }
}
