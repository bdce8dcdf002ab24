/*
 * Mine variant with type 1 that, after the inherited hit handling, fires a bullet from its
 * position toward the player when a player bullet or the player touches it.
 */
using UnityEngine;

public class Fireball : MagneticFireball
{
    /// <summary>
    /// The type is reported on destruction and selects a row of GameManager's score table, here
    /// 325, 360 or 425 points by scale.
    /// </summary>
    public override int MineType => 1;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (bulletPrefab != null)
        {
            if (other.gameObject.CompareTag("PlayerBullet") || other.gameObject.CompareTag("Player"))
            {
                // Make the bullet that will fly towards the ship when 
                // a player bullet hits.
                var b = Instantiate(bulletPrefab, this.transform.position, Quaternion.identity);
                var script = b.GetComponent<FireballBullet>();
                // The direction is normalized so the bullet's speed is bulletSpeed whatever the
                // distance to the player.
                script.speedVector = (PlayerPosition.position - this.transform.position).normalized * bulletSpeed;
            }
        }
    }
}
