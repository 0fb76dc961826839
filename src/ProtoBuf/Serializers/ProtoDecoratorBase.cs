using System;

namespace ProtoBuf.Serializers
{
    /// <summary>
    /// A serializer that converts its type and hands the value on to the wrapped Tail serializer.
    /// protobuf-net keeps this class internal, so it is declared here for UriDecorator.
    /// </summary>
    internal abstract class ProtoDecoratorBase : IProtoSerializer
    {
        protected readonly IProtoSerializer Tail;

        protected ProtoDecoratorBase(IProtoSerializer tail)
        {
            Tail = tail;
        }

        public abstract Type ExpectedType { get; }

        public abstract bool RequiresOldValue { get; }

        public abstract bool ReturnsValue { get; }

        public abstract void Write(object value, ProtoWriter dest);

        public abstract object Read(object value, ProtoReader source);
    }
}
