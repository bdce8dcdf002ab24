// Stand-in for TextMeshPro, the engine's text package: no part of the game. It holds what a text shows.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public float alpha = 1;
    }
}
