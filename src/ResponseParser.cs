/*
 * Unwraps a server reply: it drops text outside the outer braces, checks the envelope hash against
 * its json string, and returns the inner data or throws.
 */
using System;
using System.Collections.Generic;

public static class ResponseParser {
    public static string Cleanup(string data)
    {
        // For xx{"a":1}yy, startIndex is 2 and endIndex 8, so the 7 characters {"a":1} are kept;
        // with no brace, Substring throws.
        int startIndex = data.IndexOf('{');
        int endIndex = data.LastIndexOf('}');
        return data.Substring(startIndex, endIndex - startIndex + 1);
    }

    public static Dictionary<string, object> Parse(string response)
    {
        response = ResponseParser.Cleanup(response);
        Dictionary<string, object> body = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
        if (body == null)
            throw new Exception("Malformed body");
        if (!Hasher.IsHashOf(body["json"] as string, body["hash"] as string))
            throw new Exception("Malformed data");
        Dictionary<string, object> json = MiniJSON.Json.Deserialize(body["json"] as string) as Dictionary<string, object>;
        int status = Convert.ToInt32(json["status"]);
        string message = string.Empty;
        if (json.ContainsKey("message"))
            message = (string) json["message"];
        // Status 0 throws with the server message. Any other status returns data, which is null
        // when data is not an object.
        if (status == 0)
            throw new Exception("Error status:" + message);
        return json["data"] as Dictionary<string, object>;
    }
}
