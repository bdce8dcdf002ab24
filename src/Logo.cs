/*
 * Pulses the logo material's colour by scaling its original colour with a sine wave between
 * minIntensity and maxIntensity.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
    public float minIntensity = 0.5f;
    public float maxIntensity = 5f;
    public float speed = 1;


    Material logoMaterial;
    Color originalColor;
    float timer;

    void Start()
    {
        logoMaterial = GetComponent<MeshRenderer>().material;
        originalColor = logoMaterial.color;
    }

    void Update()
    {
        timer += Time.deltaTime * speed;
        timer = timer % 1;

        // Maps the looping timer to 0 to 1, starting at 0.5: timer 0.25 gives 1 (maxIntensity) and
        // timer 0.75 gives 0 (minIntensity).
        float y = Mathf.Sin(timer * Mathf.PI * 2) * 0.5f + 0.5f;
        y = Mathf.Lerp(minIntensity, maxIntensity, y);
        logoMaterial.color = originalColor * y;
    }
}
