// Stand-in for NServiceKit.Text's TypeSerializer, handing on to Newtonsoft.Json. A value declared as an
// interface or base class keeps its own class; a type that parses from a string (a static Parse(string))
// is written as its ToString(), as NServiceKit writes it.
using System.Reflection;
using Newtonsoft.Json;

namespace NServiceKit.Text
{
    public static class TypeSerializer
    {
        private static readonly JsonSerializerSettings Settings =
            new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public static string SerializeToString<T>(T value)
        {
            var type = value?.GetType();
            if (type != null && !type.IsValueType && type.GetMethod("Parse",
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, new[] { typeof(string) }) != null)
                return value.ToString();

            return JsonConvert.SerializeObject(value, typeof(T), Settings);
        }

        public static T DeserializeFromString<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, Settings);
        }
    }
}
