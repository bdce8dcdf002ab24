/*
 * Each frame sets the light's color to a random mix, choosing every channel on its own between the
 * matching channels of colors A and B.
 */
using UnityEngine;

namespace LookingGlass.Extras
{
    public class lightFlicker : MonoBehaviour
    {
        [SerializeField]
        public Color A;
        [SerializeField]
        public Color B;
        [SerializeField]
        public Light flickerLight;

        void Start()
        {
            if (!flickerLight)
            {
                flickerLight = GetComponent<Light>();
            }
        }

        void Update()
        {
            if (!flickerLight)
            {
                // With no light found, the component switches itself off.
                enabled = false;
                return;
            }
            flickerLight.color = new Color(Random.Range(A.r, B.r), Random.Range(A.g, B.g), Random.Range(A.b, B.b));
        }
    }
}
