/*
 * Two Burn overloads, taking a velocity or a Rigidbody, plus an OnFire query.
 */
using UnityEngine;

public interface Burnable
{
    void Burn(Vector3 velocity);
    void Burn(Rigidbody blurgRigibody);
    bool OnFire();
}
