/*
 * Animates a prefab of fragment children after a mine breaks. Each child flies outward from the
 * centre, carrying the parent's motion and a random spin, and slows under per-frame friction. All
 * fragments share one material whose brightness fades until the object destroys itself after
 * duration.
 */
using UnityEngine;

public class FragmentExplosion : MonoBehaviour
{
    public float duration = 1;
    public float velocity = 1;
    public float rotationSpeed = 1;
    public float friction = 0.1f;
    public Vector3 parentMotionVector;
    public Vector3 parentRotation;


    Vector3[] speedVectors;
    Vector3[] rotations;
    Material fragmentMaterial;
    Color originalColor;
    float timer;


    void Start()
    {
        // Takes the first child's material instance and assigns it to every child, so one colour
        // change in Update recolours all fragments. At least one child is required.
        fragmentMaterial = transform.GetChild(0).GetComponent<Renderer>().material;
        originalColor = fragmentMaterial.color;
        speedVectors = new Vector3[transform.childCount];
        rotations = new Vector3[transform.childCount];
        for (int i = 0; i < speedVectors.Length; i++)
        {
            var t = transform.GetChild(i);
            // Outward direction comes from each child's offset from the centre, scaled by
            // velocity, plus the mine's own speed vector.
            speedVectors[i] = (t.position - this.transform.position).normalized * velocity + parentMotionVector;
            rotations[i] = Random.onUnitSphere * rotationSpeed;
            t.GetComponent<Renderer>().sharedMaterial = fragmentMaterial;
        }
    }


    // The material instance made in Start goes with the explosion.
    void OnDestroy()
    {
        Destroy(fragmentMaterial);
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer > duration)
        {
            Destroy(this.gameObject);
            return;
        }

        for (int i = 0; i < speedVectors.Length; i++)
        {
            var t = transform.GetChild(i);
            var p = t.position;
            p += speedVectors[i] * Time.deltaTime;
            t.position = p;

            // Friction is applied per frame, not per second: with 0.1 each frame keeps 90 percent
            // of the speed.
            speedVectors[i] *= (1 - friction);
            rotations[i] *= (1 - friction);
            t.Rotate(rotations[i] * Time.deltaTime);
        }

        // Brightness multiplier runs from 2^5 = 32 at the start down to 2^0 = 1 when timer reaches
        // duration.
        var mul = Mathf.Pow(2.0f, ((1 - timer / duration) * 5.0f));

        fragmentMaterial.color = originalColor * mul;
    }
}
