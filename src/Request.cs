using System.Collections.Generic;
using UnityEngine;

public class Request : MonoBehaviour
{
  /// <summary>
  /// These are the common fields put on every request. Callers add their own keys to the returned
  /// dictionary.
  /// </summary>
  public static Dictionary<string, object> CreateStandard()
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("user_id", (object) User.ID);
    dictionary.Add("platform", (object) "AND");
    dictionary.Add("version", (object) 3);
    return dictionary;
  }
}
