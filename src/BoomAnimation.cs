/*
 * Destroys its own GameObject, along with its components and children, when Delete is called.
 */
using UnityEngine;

public class BoomAnimation : MonoBehaviour
{
    public void Delete()
    {
        Destroy(gameObject);
    }
}
