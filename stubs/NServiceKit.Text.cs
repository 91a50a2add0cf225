// Stand-in for NServiceKit.Text's TypeSerializer, handing on to Newtonsoft.Json. A value declared as an
// interface or base class keeps its own class.
using Newtonsoft.Json;

namespace NServiceKit.Text
{
    public static class TypeSerializer
    {
        private static readonly JsonSerializerSettings Settings =
            new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public static string SerializeToString<T>(T value)
        {
            return JsonConvert.SerializeObject(value, typeof(T), Settings);
        }

        public static T DeserializeFromString<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, Settings);
        }
    }
}
