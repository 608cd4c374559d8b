/*
 * Shared LitJson types: a member-metadata struct, a Condition enum, and exporter, importer and
 * wrapper-factory delegates; internal object-typed delegates mirror the public generic ones for
 * untyped use.
 */
using System;
using System.Reflection;


namespace LitJson
{
    internal struct PropertyMetadata
    {

        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    internal enum Condition
    {

        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    public delegate IJsonWrapper WrapperFactory();

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
}
