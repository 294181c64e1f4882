/*
 * Named AI actions, numbered implicitly from zero: Seek is 0, Taunt is 12.
 */
using UnityEngine;

public enum AiAction
{
    Seek,
    Wait,
    Alive,
    BlurgPickedUp,
    BlurgDropped,
    WaitToAttack,
    WaitToChase,
    Attack,
    Chase,
    KnockDown,
    Burning,
    Dead,
    Taunt
}
