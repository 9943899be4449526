// Stand-in for Koreographer (SonicBloom.Koreo): the scene's music-event hub and the event type handlers take.
using UnityEngine;

namespace SonicBloom.Koreo
{
    public class Koreographer : MonoBehaviour
    {
        /// <summary>The one in the scene; null (a destroyed object compares equal to null) when there is none.</summary>
        public static Koreographer Instance { get; private set; }

        void Awake() => Instance = this;

        // Nothing in the game registers for events, so there is nothing to drop.
        public void UnregisterForAllEvents(object listener) { }
    }

    public class KoreographyEvent { }
}

namespace SonicBloom.Koreo.Players
{
    // Only here so that EqualizerDecor.cs's `using SonicBloom.Koreo.Players;` resolves: a namespace
    // needs a type to exist. The game uses nothing from it; a music player is what it would hold.
    public class MusicPlayer : MonoBehaviour { }
}
