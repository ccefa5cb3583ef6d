/*
 * Picks one random mesh for each body region on Awake and destroys the others. Gameplay can then
 * hide regions on a hit, cut the body through ZombieCutter, and restore everything with ReInit.
 * The three chosen renderers are the shared state: RandomHit and ReInit toggle only them and the
 * bone arrays. Both therefore depend on Randomize having run in Awake first.
 */
using UnityEngine;

public class ZombieRandomizer : MonoBehaviour {

    [System.Serializable]
    public class BodyPart {
        public SkinnedMeshRenderer[] skinnedMeshes;
    }

    public BodyPart head = new BodyPart();
    public BodyPart torso = new BodyPart();
    public BodyPart legs = new BodyPart();

    public Transform[] head_bones;
    public Transform[] torso_bones;
    public Transform[] leg_bones;

    private SkinnedMeshRenderer chosenHead;
    private SkinnedMeshRenderer chosenTorso;
    private SkinnedMeshRenderer chosenLegs;

    [HideInInspector]
    public ZombieCutter zc;

    void Awake()
    {
        Randomize();
    }

    void Start()
    {
    }

    void Randomize() {

        zc = GetComponent<ZombieCutter>();

        // A region with no meshes leaves its chosen renderer null. The null checks in RandomHit
        // and ReInit allow for this, and the destroy loop for that region then has nothing to
        // remove.
        if (head.skinnedMeshes.Length > 0)
        {
            // The int overload of Random.Range excludes its upper bound. With three head meshes,
            // for example, the index is 0, 1 or 2.
            chosenHead = head.skinnedMeshes[Random.Range(0, head.skinnedMeshes.Length)];
        }
        if (torso.skinnedMeshes.Length > 0)
        {
            chosenTorso = torso.skinnedMeshes[Random.Range(0, torso.skinnedMeshes.Length)];
        }
        if (legs.skinnedMeshes.Length > 0)
        {
            chosenLegs = legs.skinnedMeshes[Random.Range(0, legs.skinnedMeshes.Length)];
        }

        // Only the objects of the unchosen renderers are destroyed. Unity performs a Destroy at
        // the end of the frame, not at once.
        foreach (SkinnedMeshRenderer x in head.skinnedMeshes)
        {
            if (x != chosenHead)
                Destroy(x.gameObject);
        }

        foreach (SkinnedMeshRenderer x in torso.skinnedMeshes)
        {
            if (x != chosenTorso)
                Destroy(x.gameObject);
        }

        foreach (SkinnedMeshRenderer x in legs.skinnedMeshes)
        {
            if (x != chosenLegs)
                Destroy(x.gameObject);
        }
    }

    public void SliceHorizontal() {
        if (zc != null)
        {
            zc.Cut();
        }
    }

    public void RandomHit() {
        // Range(0, 4) yields 0 to 3 with equal chance. The four outcomes are no change, the head
        // hidden, the head and torso hidden, or the legs hidden. This method never disables
        // leg_bones.
        switch (Random.Range(0,4)) {
            case 0: //kill w/o modifying dead body
                break;
            case 1:
                if (chosenHead != null)
                    chosenHead.gameObject.SetActive(false);
                foreach (Transform x in head_bones)
                {
                    x.gameObject.SetActive(false);
                }
                break;
            case 2:
                if (chosenHead != null)
                    chosenHead.gameObject.SetActive(false);

                if (chosenTorso != null)
                    chosenTorso.gameObject.SetActive(false);

                foreach (Transform x in head_bones)
                {
                    x.gameObject.SetActive(false);
                }

                foreach (Transform x in torso_bones)
                {
                    x.gameObject.SetActive(false);
                }
                
                break;
            case 3:
                if (chosenLegs != null)
                    chosenLegs.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Reverses the cut first, then reactivates every chosen renderer and all three bone arrays, so
    /// a body hit by any RandomHit case comes back whole.
    /// </summary>
    public void ReInit()
    {
        if (zc != null)
            zc.Revert();

        if (chosenHead != null)
            chosenHead.gameObject.SetActive(true);

        if (chosenTorso != null)
            chosenTorso.gameObject.SetActive(true);

        if (chosenLegs != null)
            chosenLegs.gameObject.SetActive(true);

        foreach (Transform x in head_bones)
        {
            x.gameObject.SetActive(true);
        }

        foreach (Transform x in torso_bones)
        {
            x.gameObject.SetActive(true);
        }

        foreach (Transform x in leg_bones)
        {
            x.gameObject.SetActive(true);
        }
    }
}
