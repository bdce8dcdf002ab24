/*
 * Shows a TextMeshPro message that fades in while sliding to z 0, holds for duration seconds, then
 * fades out sliding back and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextMessage : MonoBehaviour
{
	TextMeshPro message;

	public float duration = 2;
	public float fadeDuration = 0.5f;
	public float flyDistance = -2;

	// Use this for initialization
	void Start ()
	{
		message = GetComponent<TextMeshPro> ();
	}

	public void ShowMessage(bool flag, string text = "")
	{
		// The text is enabled even when flag is false, but only a true flag sets the text and
		// animates it.
		message.enabled = true;
		if (flag) {
			message.text = text;
			// Stopping first lets a new message restart the animation mid-play.
			StopAllCoroutines ();
			StartCoroutine (AnimateText ());
		}
	}

	IEnumerator AnimateText()
	{
		float fade = 0;
		while (fade < 1) {
			fade += Time.deltaTime / fadeDuration;
			if (fade > 1)
				fade = 1;
			message.alpha = fade;
			var remap = 1 - fade;
			// Cubic ease: fade 0.5 gives 0.125, so with flyDistance -2 the text sits at z -0.25.
			remap = remap * remap * remap;
			var pos = transform.position;
			pos.z = remap * flyDistance;
			transform.position = pos;
			yield return null;
		}

		yield return new WaitForSeconds (duration);

		while (fade > 0) {
			fade -= Time.deltaTime / fadeDuration;
			if (fade < 0)
				fade = 0;
			message.alpha = fade;
			var remap = 1 - fade;
			remap = remap * remap * remap;
			var pos = transform.position;
			pos.z = remap * flyDistance;
			transform.position = pos;
			yield return null;
		}

		message.enabled = false;
	}



}
