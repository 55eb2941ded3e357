/*
 * Builds a fresh base request dictionary with user id, platform and version; each caller adds its
 * own fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class Request : MonoBehaviour
{
  public static Dictionary<string, object> CreateStandard()
  {
    Dictionary<string, object> fields = new Dictionary<string, object>();
    fields.Add("user_id", User.ID);
    fields.Add("platform", "AND");
    fields.Add("version", 3);
    return fields;
  }
}
