/*
 * Marker attribute for a method that protobuf-net runs once an object has been deserialized;
 * usable once per method, not inherited, without arguments.
 */
namespace ProtoBuf
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments"), ImmutableObject(true), AttributeUsage(AttributeTargets.Method, AllowMultiple=false, Inherited=false)]
    public sealed class ProtoAfterDeserializationAttribute : Attribute
    {
        // Methods
        public ProtoAfterDeserializationAttribute()
        {
        }
    }
}
