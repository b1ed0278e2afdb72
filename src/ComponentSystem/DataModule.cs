/*
 * Defines an empty ScriptableObject asset type that can be created from the Assets menu.
 */
using UnityEngine;

namespace ComponentSystem
{
    [CreateAssetMenu(fileName = "FILENAME", menuName = "MENUNAME", order = 0)]
    public class DataModule : ScriptableObject
    {

    }
}
