/*
 * Moves a bullet by speedVector each frame inside a wrapping box boxWidth wide and 4/3 of that
 * tall, and destroys it after lifeTime seconds or on touching an object tagged tagToHit.
 */
using UnityEngine;

public class SimpleBullet : MonoBehaviour
{
    public Vector3 speedVector;

    public float boxWidth = 6;
    float boxHeight = 6 * 4 / 3;

    public float lifeTime = 1;
    private float lifeCounter;

    /// <summary>
    /// Protected, so subclasses can set a different tag.
    /// </summary>
    protected string tagToHit = "Mine";

    protected virtual void Update()
    {
        boxHeight = boxWidth * 4 / 3;

        var pos = transform.position;
        pos += speedVector * Time.deltaTime;
        if (pos.x < -boxWidth / 2)
            pos.x += boxWidth;
        if (pos.x > boxWidth / 2)
            pos.x -= boxWidth;
        if (pos.y < -boxHeight / 2)
            pos.y += boxHeight;
        if (pos.y > boxHeight / 2)
            pos.y -= boxHeight;
        transform.position = pos;

        lifeCounter += Time.deltaTime;
        if (lifeCounter > lifeTime)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only contact with an object tagged tagToHit removes the bullet.
        if (other.gameObject.CompareTag(tagToHit)) Destroy(gameObject);
    }
}
