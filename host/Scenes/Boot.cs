// "boot", the first scene: the persistent GUIController with GameGUI and the NGUI "UI Root" that the menus,
// the map and the in-game screens live in; "Empty", the scene the menus are shown over.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Boot()
        {
        }

        static void Empty()
        {
        }
    }
}
