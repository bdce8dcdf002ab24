/*
 * Shows the first count child icons and hides the rest: count 2 with three children leaves the
 * third hidden.
 */
using UnityEngine;

public class PlayerLives : MonoBehaviour
{

    public void SetLives(int count)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(count > i);
        }
    }
}
