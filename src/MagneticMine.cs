/*
 * Mine type 2 that steers straight at the player every frame, even if the inherited magnetic flag
 * is off.
 */
using UnityEngine;

public class MagneticMine : MagneticFireball
{
    public override int MineType => 2;
    protected override void Update()
    {
        base.Update();
        speedVector = (PlayerPosition.position - this.transform.position).normalized * speed;
    }
}
