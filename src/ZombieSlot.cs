/*
 * Holds at most one zombie by reparenting it under this slot, and keeps its earlier parent so the
 * parent can be restored when the zombie is released.
 */
using UnityEngine;

public class ZombieSlot : MonoBehaviour
{
    private RoadObject_ZombieJumper zombie;
    private Transform preParent;

    /// <summary>
    /// Returns false and changes nothing when the slot is already occupied.
    /// </summary>
    public bool Attach(RoadObject_ZombieJumper _zombie)
    {
        if (this.zombie != null)
        {
            return false;
        }
        this.zombie = _zombie;
        this.preParent = this.zombie.transform.parent;
        this.zombie.transform.parent = base.transform;
        return true;
    }

    /// <summary>
    /// Only the zombie currently held is released; any other argument is ignored.
    /// </summary>
    public void DeAttach(RoadObject_ZombieJumper _zombie)
    {
        if (this.zombie == _zombie)
        {
            this.zombie.transform.parent = this.preParent;
            this.zombie = null;
        }
    }

    public RoadObject_ZombieJumper GetZombie()
    {
        return this.zombie;
    }

    public bool IsEmpty()
    {
        return this.zombie == null;
    }

    /// <summary>
    /// On a hit, it sets health to 0 and calls OnHit, but the zombie stays attached. Otherwise the
    /// earlier parent is restored, the zombie is moved 100 units back along z, and the slot is
    /// cleared.
    /// </summary>
    public void RemoveZombie(bool onHit = false)
    {
        if (this.zombie != null)
        {
            if (onHit)
            {
                this.zombie.health = 0f;
                this.zombie.OnHit(RoadObject.eCollisionObject.standingObject, this.zombie.tr.position);
            }
            else
            {
                this.zombie.transform.parent = this.preParent;
                this.zombie.transform.position += new Vector3(0f, 0f, -100f);
                this.zombie = null;
            }
        }
    }
}
