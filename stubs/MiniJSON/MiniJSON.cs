// Stands in for the MiniJSON plug-in class (jsonEncode / jsonDecode over Hashtable and ArrayList);
// hands the work to Newtonsoft.Json.
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
    /// <summary>
    /// Parses JSON text: objects become Hashtable, arrays ArrayList, numbers double, true/false
    /// bool, null null. Returns null when the text is not valid JSON.
    /// </summary>
    public static object jsonDecode(string json)
    {
        try
        {
            return FromToken(JsonConvert.DeserializeObject<JToken>(json ?? "", new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static string jsonEncode(object json)
    {
        return JsonConvert.SerializeObject(json);
    }

    private static object FromToken(JToken token)
    {
        if (token is JObject)
        {
            Hashtable table = new Hashtable();
            foreach (JProperty property in ((JObject)token).Properties())
            {
                table[property.Name] = FromToken(property.Value);
            }
            return table;
        }
        if (token is JArray)
        {
            ArrayList list = new ArrayList();
            foreach (JToken item in (JArray)token)
            {
                list.Add(FromToken(item));
            }
            return list;
        }
        return token == null ? null : token.Type == JTokenType.Integer || token.Type == JTokenType.Float ? (double)token : ((JValue)token).Value;
    }
}
