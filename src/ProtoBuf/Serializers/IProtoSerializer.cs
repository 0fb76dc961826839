using System;
using System.Runtime.CompilerServices;

// The tests reach the internal serializers.
[assembly: InternalsVisibleTo("Game.Tests")]

namespace ProtoBuf.Serializers
{
    /// <summary>
    /// Writes one member type to a ProtoWriter and reads it back from a ProtoReader. protobuf-net
    /// keeps this interface internal, so it is declared here for the serializers beside it.
    /// </summary>
    internal interface IProtoSerializer
    {
        Type ExpectedType { get; }

        bool RequiresOldValue { get; }

        bool ReturnsValue { get; }

        void Write(object value, ProtoWriter dest);

        object Read(object value, ProtoReader source);
    }
}
