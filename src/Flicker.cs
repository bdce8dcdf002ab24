/*
 * Drives a "_Firmness" float on the listed materials as a looping triangle wave between minValue
 * and maxValue.
 */
using UnityEngine;

public class Flicker : MonoBehaviour
{
    public float minValue = 1f;
    public float maxValue = 10f;
    public float speed = 1;
    public Material[] flickerMaterials;
    void Update()
    {
        value += Time.deltaTime * speed;

        if (value > 1)
            value -= Mathf.Floor(value);

        foreach (var pm in flickerMaterials)
        {
            // With value 0 the factor is 1 (maxValue), at 0.5 it is 0 (minValue), and at 1 it
            // returns to maxValue.
            pm.SetFloat("_Firmness", Mathf.Lerp(minValue, maxValue, Mathf.Abs(value - 0.5f) * 2));
        }
    }

    float value;
}
