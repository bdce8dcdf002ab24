/*
 * A Mine that starts moving at the base speed along a random diagonal.
 */
using UnityEngine;

public class TetraMine : Mine
{
    public override int MineType => 0;

    protected override void Awake()
    {
        base.Awake();
        // Floor yields 0 to 3, giving 45, 135, 225 or 315 degrees.
        float angle = (Mathf.PI / 2f) / 2 + Mathf.Floor(Random.value * (4 - Mathf.Epsilon)) * Mathf.PI / 2f;
        speedVector = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * speed;
    }

    protected override void Update()
    {
        base.Update();
    }
}
