/*
 * Deep-copies an object by writing it to JSON with Newtonsoft.Json and reading the text back as T.
 * The shared settings use a resolver that serializes fields instead of properties. It takes every
 * instance field, public or private, and marks each readable and writable, so private and readonly
 * fields are copied too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Battle_Royale
{
    public static class ObjectCopier
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static T Clone<T>(T source)
        {
            if (source == null)
                return default(T);
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, settings), settings);
        }

        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                // DeclaredOnly, together with the walk up BaseType, lists each field once under
                // the type that declares it; GetFields on the derived type alone would miss
                // private fields of base classes.
                for (var type = objectType; type != null; type = type.BaseType)
                    members.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
