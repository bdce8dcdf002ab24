/*
 * Wraps one PlayerShip: it relays the ship's destruction as PlayerDestroyedEvent, resets the ship
 * each time this object is enabled, and exposes hiding and control locking.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public delegate void PlayerDestroyed();
    public event PlayerDestroyed PlayerDestroyedEvent;

    public float respawnDelay = 2.0f;
    public PlayerShip playerShip;

    public Transform bulletParent;

    private void OnEnable()
    {
        playerShip.DestroyedEvent += PlayerShip_DestroyedEvent;
        // Init state
        ResetShip();
    }

    private void OnDisable()
    {
        playerShip.DestroyedEvent -= PlayerShip_DestroyedEvent;
    }

    private void PlayerShip_DestroyedEvent()
    {
        PlayerDestroyedEvent();
    }

    internal void Show(bool show)
    {
        // Toggling active runs OnEnable or OnDisable, so showing again re-subscribes and resets
        // the ship.
        gameObject.SetActive(show);
    }

    public void ResetShip()
    {
        playerShip.Reset();
    }

    public void LockShipControls(bool locked)
    {
        playerShip.LockControls = locked;
    }
}
