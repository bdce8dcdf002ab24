/*
 * Spawns bullets at this object's position, moving along its forward axis, under a parent
 * transform whose child count limits how many exist at once.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public float bulletSpeed = 1;
    public GameObject bulletPrefab;
    public int maxBullets = 10;
    public float bulletLifetime = 1;
    public Transform bulletParent;

    public void Shoot()
    {
        // Live bullets are counted as children of bulletParent, so with maxBullets 10 an eleventh
        // call does nothing until one of them is gone.
        if (bulletParent.childCount < maxBullets)
        {
            var go = Instantiate(bulletPrefab, transform.position, Quaternion.identity, bulletParent);
            var b = go.GetComponent<SimpleBullet>();

            b.speedVector = this.transform.forward * bulletSpeed;
            b.lifeTime = bulletLifetime;
        }
    }
}
