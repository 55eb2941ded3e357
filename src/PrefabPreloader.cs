/*
 * Destroys its own game object in the first LateUpdate it gets.
 */
using UnityEngine;

public class PrefabPreloader : MonoBehaviour
{
    private void LateUpdate()
    {
        Destroy(base.gameObject);
        base.enabled = false;
    }
}
