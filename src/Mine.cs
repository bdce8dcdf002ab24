/*
 * Base mine behaviour. Spawn grows the mine to a size set by its scale with a damped spring; after
 * that it drifts, wrapping inside a box, and spins. When a player bullet or the player touches it,
 * it spawns an explosion and fragments, reports its type and scale through DestroyedEvent, and
 * destroys itself.
 */
using UnityEngine;

public class Mine : MonoBehaviour
{
    public float speed = 0.1f;
    public float rotationSpeed = 0.1f;
    public float boxWidth = 6;
    public float spawnDamping = 0.1f;
    public float spawnAcceleration = 1;
    public float spawnVelocity = 2;
    /// <summary>
    /// Recomputed in Update from boxWidth at a 4:3 ratio, so this initial value is overwritten
    /// before it is used.
    /// </summary>
    float boxHeight = 8;
    public int mineScale;
    float targetSpawnScale = 1;
    public GameObject explosionPrefab;
    public GameObject fragmentsPrefab;

    public Transform PlayerPosition { get; set; }

    protected Vector3 speedVector;
    Vector3 rotation;

    protected bool spawning;
    float currentSpawnScale;
    float currentSpawnVelocity;
    Color myColor;
    AudioSource spawnSound;

    public virtual int MineType => -1;


    public delegate void MineDestroyed(int type, int size);
    public event MineDestroyed DestroyedEvent;

    protected virtual void Awake()
    {
        rotation = Random.onUnitSphere * rotationSpeed;
        // The mine starts at zero scale and stays invisible until Spawn starts the grow animation.
        SetScale(0.0f);
        currentSpawnVelocity = spawnVelocity;
        myColor = this.GetComponent<Renderer>().material.color;
        spawnSound = GetComponent<AudioSource>();
    }

    public void Spawn(int scale)
    {
        mineScale = scale;
        // Scale 0 targets 0.75, scale 1 targets 0.5 and scale 2 targets 0.25.
        targetSpawnScale = 1 - (scale + 1) * 0.25f;
        spawning = true;
        // Only the largest, first-generation mines play the spawn sound.
        if (scale == 0)
            spawnSound.Play();
    }

    protected virtual void Update()
    {
        if(spawning)
        {
            // Spring step: each frame velocity gains the distance to the target times
            // spawnAcceleration, then is damped by (1 - spawnDamping). Spawning ends once both
            // distance and velocity are under 0.05.
            float dist = (targetSpawnScale - currentSpawnScale) * spawnAcceleration;
            currentSpawnVelocity = currentSpawnVelocity + dist;
            currentSpawnScale = currentSpawnScale + currentSpawnVelocity * Time.deltaTime;
            currentSpawnVelocity = currentSpawnVelocity * (1.0f - spawnDamping);

            SetScale(currentSpawnScale);


            if(Mathf.Abs(targetSpawnScale - currentSpawnScale) < 0.05f && 
                Mathf.Abs(currentSpawnVelocity) < 0.05f)
            {
                spawning = false;
            }
        }
        else
        {
            boxHeight = boxWidth * 4.0f / 3.0f;
            var p = transform.position;
            p += speedVector * Time.deltaTime;
            // Each axis wraps at most once per frame: with boxWidth 6, x = 3.2 becomes -2.8.
            if (p.x < -boxWidth / 2) p.x += boxWidth;
            if (p.x > boxWidth / 2) p.x -= boxWidth;
            if (p.y < -boxHeight / 2) p.y += boxHeight;
            if (p.y > boxHeight / 2) p.y -= boxHeight;
            transform.position = p;

            this.transform.Rotate(rotation * Time.deltaTime);
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerBullet") || other.gameObject.CompareTag("Player"))
        {
            // Create an explosion
            if (explosionPrefab != null)
            {
                var expl = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
                var script = expl.GetComponent<KillParticleSystemWhenDone>();

                // Dividing by the largest component makes the brightest channel 1, so (0.5, 0.25,
                // 0) becomes (1, 0.5, 0).
                script.explosionColor = myColor / myColor.maxColorComponent;
            }

            // create fragments
            if (fragmentsPrefab != null)
            {
                var frags = Instantiate(fragmentsPrefab, transform.position, transform.rotation);
                var script = frags.GetComponent<FragmentExplosion>();

                script.parentRotation = rotation;
                script.parentMotionVector = speedVector;
                // Fragments use the target size rather than the current one, so a mine hit
                // mid-grow still breaks into full-size pieces.
                frags.transform.localScale = new Vector3(targetSpawnScale, targetSpawnScale, targetSpawnScale);
            }

            // Destroy self
            DestroyedEvent.Invoke(MineType, mineScale);
            Destroy(this.gameObject);
        }

    }

    private void SetScale(float scale)
    {
        this.transform.localScale = new Vector3(scale, scale, scale);
    }
}
