using System;
using System.Collections.Generic;

/// <summary>
/// Unwraps and verifies the signed server envelope shared by every endpoint.
/// </summary>
public static class ResponseParser {
    /// <summary>
    /// Trims any text before the first '{' and after the last '}'. If the body has no braces,
    /// Substring throws, and callers treat that as a failed request.
    /// </summary>
    public static string Cleanup(string data)
    {
        int startIndex = data.IndexOf('{');
        int num = data.LastIndexOf('}');
        return data.Substring(startIndex, num - startIndex + 1);
    }

    public static Dictionary<string, object> Parse(string response)
    {
        response = ResponseParser.Cleanup(response);
        Dictionary<string, object> dictionary1 = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
        if (dictionary1 == null)
            throw new Exception("Malformed body");
        // The outer body must hold "json" (a string) and "hash". The hash must match the json, or
        // the response is rejected.
        if (!Hasher.IsHashOf(dictionary1["json"] as string, dictionary1["hash"] as string))
            throw new Exception("Malformed data");
        Dictionary<string, object> dictionary2 = MiniJSON.Json.Deserialize(dictionary1["json"] as string) as Dictionary<string, object>;
        int status = Convert.ToInt32(dictionary2["status"]);
        string message = string.Empty;
        if (dictionary2.ContainsKey("message"))
            message = (string) dictionary2["message"];
        // A status of 0 is a server-side failure. Any other value counts as success.
        if (status == 0)
            throw new Exception("Error status:" + message);
        // The result can be null when "data" is missing or is not an object.
        return dictionary2["data"] as Dictionary<string, object>;
    }
}
