// Stand-in for the maker's Common.JsonHelper, which can't be had: hands the work on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Common
{
    public class JsonHelper
    {
        public static T DeserializeObject<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
