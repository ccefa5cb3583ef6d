/*
 * Shows a reward's quantity and icon, then makes each listed particle system draw the same sprite.
 * Each particle renderer takes the icon's material, switches to an additive shader, and copies the
 * icon's texture offset and tiling so the particles show only the icon's sprite region.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI_Reward_Item : MonoBehaviour
{
    #region Visual Components
    public TextMesh lbl_qty;
    public ZZSprite icon;
    public List<ParticleSystem> particles;
    #endregion

    #region Methods
    public void Init(RewardType rType, int qty)
    {
        lbl_qty.SetText("x" + qty);
        icon.Set(CGame.Instance.storage.GetRewardIcon(rType));
        foreach (ParticleSystem par in particles)
        {
            par.GetComponent<Renderer>().material = icon.gameObject.GetComponent<Renderer>().material;
            Material mat = par.GetComponent<Renderer>().material;
            mat.shader = Shader.Find("ZZSprite/VertexColored-Additive");
            mat.mainTextureOffset = icon.offset;
            mat.mainTextureScale = icon.tiling;
        }
    }
    #endregion
}
