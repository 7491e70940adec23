/*
 * Marker attribute for a method that protobuf-net runs before filling an object from data; it
 * takes no arguments and is not inherited.
 */
namespace ProtoBuf
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments"), ImmutableObject(true), AttributeUsage(AttributeTargets.Method, AllowMultiple=false, Inherited=false)]
    public sealed class ProtoBeforeDeserializationAttribute : Attribute
    {
        // Methods
        public ProtoBeforeDeserializationAttribute()
        {
        }
    }
}
