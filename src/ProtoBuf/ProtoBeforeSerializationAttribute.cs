/*
 * Marker attribute for a method that protobuf-net calls on an object just before serializing it;
 * one per method, not inherited, carrying no data.
 */
namespace ProtoBuf
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    [AttributeUsage(AttributeTargets.Method, AllowMultiple=false, Inherited=false), SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments"), ImmutableObject(true)]
    public sealed class ProtoBeforeSerializationAttribute : Attribute
    {
        // Methods
        public ProtoBeforeSerializationAttribute()
        {
        }
    }
}
