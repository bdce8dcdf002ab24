/*
 * Configurable mine that can steer toward the player, fire a bullet at the player when hit, or
 * both, depending on its two flags. Its reported type comes from a serialized field rather than a
 * constant.
 */
using UnityEngine;

public class MagneticFireball : TetraMine
{
    public GameObject bulletPrefab;
    public bool magnetic = true;
    public bool fireball = true;

    public float bulletSpeed = 5;
    /// <summary>
    /// The default of 3 selects the last score row, 750, 785 or 850 points by scale.
    /// </summary>
    public override int MineType => minetype;
    public int minetype = 3;

    protected override void Update()
    {
        base.Update();
        if (magnetic)
        {
            // The heading is recomputed after the base update each frame, so the new direction
            // takes effect in the next frame's movement.
            speedVector = (PlayerPosition.position - this.transform.position).normalized * speed;
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (fireball)
        {
            if (bulletPrefab != null)
            {
                if (other.gameObject.CompareTag("PlayerBullet") || other.gameObject.CompareTag("Player"))
                {
                    // Make the bullet that will fly towards the ship when 
                    // a player bullet hits.
                    var b = Instantiate(bulletPrefab, transform.position, Quaternion.identity).GetComponent<FireballBullet>();

                    // Put it on the scene level
                    b.transform.SetParent(transform.parent.parent);
                    b.speedVector = (PlayerPosition.position - transform.position).normalized * bulletSpeed;

                }
            }
        }
    }
}
