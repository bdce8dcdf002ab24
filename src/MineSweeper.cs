/*
 * Each time the object is enabled, flies it linearly from startPosition to endPosition over
 * duration in a coroutine, then deactivates it and invokes MineSweeperDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MineSweeper : MonoBehaviour
{
    public float duration = 0;
    public Vector3 startPosition;
    public Vector3 endPosition;
    public UnityEvent MineSweeperDone;
    float timer;

    private void OnEnable()
    {
        timer = 0;
        StartCoroutine(Fly());
    }

    IEnumerator Fly()
    {
        // With duration 0 the loop is skipped, so the sweeper finishes as soon as it is enabled.
        while(timer < duration)
        {
            transform.position = Vector3.Lerp(startPosition, endPosition, timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }

        gameObject.SetActive(false);
        MineSweeperDone.Invoke();
    }
}
