/*
 * Animates one mine seed. It stays hidden for placeDelay, then appears on the centre line and
 * eases out to its target x while its z moves to 0. It raises MinePlacedEvent once on arrival, and
 * its colour shimmers from the moment it appears.
 */
using UnityEngine;

public class MineSeed : MonoBehaviour
{
    public float placeDelay = 1;
    public float placeVelocity = 1;
    public float shimmerMinValue = 0.5f;
    public float shimmerMaxValue = 1f;
    public float shimmerSpeed = 1;

    bool delaying = true;
    float shimmerTimer;
    Renderer seedRenderer;
    Material material;
    Color minColor;
    Color maxColor;
    float placeDelayTimer;
    float placeTimer;
    bool placing;
    float placeDuration = 0;
    float targetXPosition = 0;
    float startZPosition = 0;

    public delegate void MinePlaced();
    public event MinePlaced MinePlacedEvent;

    void Start()
    {
        seedRenderer = GetComponent<Renderer>();
        seedRenderer.enabled = false;
        material = seedRenderer.material;
        minColor = material.color * shimmerMinValue;
        maxColor = material.color * shimmerMaxValue;
        shimmerTimer = UnityEngine.Random.value;
        targetXPosition = transform.position.x;
        startZPosition = transform.position.z;
        // The laid-out position is stored as the target, and the seed restarts from x = 0 at the
        // same y and z.
        transform.position = new Vector3(0, transform.position.y, transform.position.z);

        // Travel time is the horizontal distance divided by placeVelocity. With a target x of 0
        // the duration is 0, so q becomes infinite and placement finishes on the first frame.
        placeDuration = Mathf.Abs(targetXPosition);
    }

    // Update is called once per frame
    void Update()
    {
        if (delaying)
        {
            placeDelayTimer += Time.deltaTime;
            if (placeDelayTimer >= placeDelay)
            {
                delaying = false;
                placing = true;
                seedRenderer.enabled = true;
            }
        }
        else
        {
            if (placing)
            {
                placeTimer += Time.deltaTime * placeVelocity;
                float q = placeTimer / placeDuration;
                var p = this.transform.position;
                if (q < 1)
                {
                    // Quadratic ease-out: linear progress 0.5 becomes 1 - 0.5² = 0.75, so the seed
                    // slows as it nears its target.
                    q = 1f - q;
                    q = 1f - q * q;
                    p.x = targetXPosition * q;
                    p.z = startZPosition * (1 - q);
                }
                else
                {
                    p.x = targetXPosition;
                    p.z = 0;
                    // Clearing placing here ensures the event is raised only once per seed.
                    placing = false;
                    MinePlacedEvent();
                }
                transform.position = p;
            }

            shimmerTimer += Time.deltaTime * shimmerSpeed;

            if (shimmerTimer > 1)
                shimmerTimer -= Mathf.Floor(shimmerTimer);

            // Triangle wave like Flicker's: colour is maxColor at timer 0 and 1, and minColor at
            // 0.5.
            material.SetColor("_Color", Color.Lerp(minColor, maxColor, Mathf.Abs(shimmerTimer - 0.5f) * 2));
        }
    }
}
