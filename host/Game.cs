// Starts the game as Unity would: the engine reset onto a data folder, every scene registered, "boot" loaded.
using UnityEngine;

namespace Host
{
    public static class Game
    {
        public static void Start(string dataFolder, bool debug, int seed)
        {
            Scenes.RegisterAll();
            Engine.Reset(dataFolder, debug, seed);
            Application.LoadLevel("boot");
        }
    }
}
