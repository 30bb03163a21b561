/*
 * Extension methods that route Hashtable and string-dictionary encoding, and JSON decoding,
 * through MiniJSON; a decode helper returns null when the decoded root is not the requested
 * collection type.
 */
using System.Collections;
using System.Collections.Generic;

public static class MiniJsonExtensions {
    public static string toJson(this Hashtable obj) {
        return MiniJSON.jsonEncode(obj);
    }
    public static string toJson(this Dictionary<string, string> obj) {
        return MiniJSON.jsonEncode(obj);
    }

    public static ArrayList arrayListFromJson(this string json) {
        return MiniJSON.jsonDecode(json) as ArrayList;
    }
    public static Hashtable hashtableFromJson(this string json) {
        return MiniJSON.jsonDecode(json) as Hashtable;
    }
}
