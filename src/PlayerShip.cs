/*
 * Moves a ship across a play area that wraps at its edges: input rotates it, a throttle adds
 * thrust along its up axis, and speed is capped, applied and damped each frame. Hitting an object
 * tagged Mine spawns effects, hides the first child, stops input and raises DestroyedEvent; Reset,
 * also run on enable, undoes this.
 */
using UnityEngine;

public class PlayerShip : MonoBehaviour
{
	public ParticleSystem exhaustParticles;
	public float acceleration = 0.1f;
	public float maxSpeed = 5;
	public float friction = 0.9f;
	public float turnSpeed = 5;

	public Cannon cannon;

	public delegate void ShipDestroyed();
	public event ShipDestroyed DestroyedEvent;

	public GameObject explosionPrefab;
	public GameObject fragmentsPrefab;

	public AudioSource shootingSound;
	public AudioSource flyingSound;

	private Vector3 speedVector;

	/// <summary>
	/// False after a mine hit; Update then skips input and motion until Reset sets it again.
	/// </summary>
	private bool active;

	public bool LockControls { get; set; }

	private void OnEnable()
	{
		Reset();
	}

	public float boxWidth = 6;
	float boxHeight = 6 * 4 / 3;

	void Update()
	{
		if (!active || LockControls)
			return;

		float horiz = Input.GetAxis ("Horizontal");
		transform.Rotate(new Vector3(0, 0, -horiz * turnSpeed));

		if (Controllers.Instance.ControllerType == Controllers.ControllerTypeID.DualShock) {
			// R2 reads -1 released to 1 pressed, mapped here to 0..1: -1 gives 0, 0 gives 0.5.
			horiz = Input.GetAxis ("R2") * 0.5f + 0.5f;
		} else if (Controllers.Instance.ControllerType == Controllers.ControllerTypeID.XBox) {
			horiz = Input.GetAxis ("Triggers");
			if (horiz < 0)
				horiz = 0;
		}

		if (horiz > 0) {
			speedVector += transform.up * horiz * acceleration;
			if (!flyingSound.isPlaying)
				flyingSound.Play ();
			flyingSound.volume = horiz;
		} else {
			flyingSound.Stop ();
		}

		if (Input.GetButtonDown ("Fire1")) {
			cannon.Shoot ();
			shootingSound.Play ();
		}

		// Update particles.
		var main = exhaustParticles.main;
		main.startSpeedMultiplier = horiz * 5;

		var emission = exhaustParticles.emission;
		emission.rateOverTimeMultiplier = horiz * 30;



		float size = speedVector.magnitude;
		if (size > maxSpeed) {
			// Rescales to exactly maxSpeed and keeps the direction: magnitude 10 with maxSpeed 5
			// is halved.
			speedVector = speedVector * maxSpeed / size;
		}


		// Height follows width at 4:3, so a width of 6 gives an area 8 units tall.
		boxHeight = boxWidth * 4 / 3;

		var pos = transform.position;
		pos += speedVector  * Time.deltaTime; 
		// Crossing an edge shifts the position by a whole box size, so with width 6 an x of 3.2
		// becomes -2.8.
		if (pos.x < -boxWidth / 2)
			pos.x += boxWidth;
		if (pos.x > boxWidth / 2)
			pos.x -= boxWidth;
		if (pos.y < -boxHeight / 2)
			pos.y += boxHeight;
		if (pos.y > boxHeight / 2)
			pos.y -= boxHeight;
		transform.position = pos;

		speedVector = speedVector * friction;
	}

	public void Reset()
	{
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		speedVector = Vector3.zero;
		active = true;
		transform.GetChild(0).gameObject.SetActive(true);
		flyingSound.Stop ();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Mine"))
		{
			flyingSound.Stop ();
			if (explosionPrefab != null)
				Instantiate(explosionPrefab, transform.position, Quaternion.identity);

			if (fragmentsPrefab != null)
			{
				var explosion = Instantiate(fragmentsPrefab, transform.position, transform.rotation).GetComponent<FragmentExplosion>();
				// Fragments inherit a tenth of the ship's velocity.
				explosion.parentMotionVector = speedVector * 0.1f;
			}

			transform.GetChild(0).gameObject.SetActive(false);
			active = false;
			DestroyedEvent?.Invoke();
		}
	}
}
