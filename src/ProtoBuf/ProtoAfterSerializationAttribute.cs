/*
 * Marker attribute for a method that protobuf-net calls right after an object has been serialized;
 * allowed once per method and not inherited.
 */
namespace ProtoBuf
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    [AttributeUsage(AttributeTargets.Method, AllowMultiple=false, Inherited=false), ImmutableObject(true), SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments")]
    public sealed class ProtoAfterSerializationAttribute : Attribute
    {
        // Methods
        public ProtoAfterSerializationAttribute()
        {
        }
    }
}
