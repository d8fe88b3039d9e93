// The scene builders, registered by name in build order: each creates only the objects and inspector
// values that the scripts look up, with blank placeholder art.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            Engine.RegisterScene("boot", Boot);
            Engine.RegisterScene("Empty", Empty);
            RegisterShop();
            RegisterSites();
            RegisterHome();
            RegisterSamples();
        }

        static partial void RegisterShop();

        static partial void RegisterSites();

        static partial void RegisterHome();

        static partial void RegisterSamples();
    }
}
