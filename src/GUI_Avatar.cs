/*
 * Shows a player avatar by loading its material by ID, and toggles a blood overlay by damage
 * level.
 */
using UnityEngine;

public class GUI_Avatar : MonoBehaviour {

	public MeshRenderer renderer;


    public GameObject blood_go;
    public MeshRenderer blood_mesh;

    [System.NonSerialized]
	public int avatarID = -1;

	private int playingAnim = 0;
	private bool isBeastMode = false;


	public void Init(int avatarID)
	{
		// Materials are loaded only when the ID changes.
		if(this.avatarID != avatarID)
		{
			this.avatarID = avatarID;

			Material m = Resources.Load<Material>("avatar"+avatarID.ToString() + "_basic");

			// Falls back to a generic material when no material exists for this ID.
			if(m==null)
			{
				m = Resources.Load<Material>("avatar_no_mat");
			}

			renderer.material = m;
            blood_mesh.material = Resources.Load<Material>("avatar_blood");

            blood_go.SetActive(false);
		}
	}

    public void SetDamageLevel(float d)
    {
        // The blood overlay shows when the value is below 0.5 and hides at 0.5 or above.
        if(d>=0.5f)
        {
            blood_go.SetActive(false);
        }
        else
        {
            blood_go.SetActive(true);
        }
    }
}
