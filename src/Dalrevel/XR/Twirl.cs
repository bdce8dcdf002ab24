using UnityEngine;

namespace Dalrevel.XR
{
	public class Twirl : MonoBehaviour 
	{
		/// <summary>
		/// Degrees per second around local z.
		/// </summary>
		public float speed = 1f; // rotation speed

		private void Update() 
		{
			// Rotate the object
			transform.Rotate(new Vector3(0, 0, Time.deltaTime * speed));
		}
	}
}
