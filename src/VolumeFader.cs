/*
 * Fades a material's _Color alpha by the camera's z distance to this object, offset by zPosCorr.
 * The alpha is zero once the camera is past, ramps up within nearFadeout, stays full out to
 * farFadeIn, then fades out over another nearFadeout. In loaded level 3 the component removes
 * itself in Start, and the alpha recorded there is the maximum.
 */
using UnityEngine;

public class VolumeFader : MonoBehaviour
{
    private Color color;
    private float defaultAlpha = 1f;
    private float fadeing;
    public float farFadeIn = 300f;
    private Material mat;
    public float nearFadeout = 10f;
    public float zPosCorr;

    private void Start()
    {
        if (Application.loadedLevel == 3)
        {
            Object.Destroy(this);
        }
        else
        {
            this.mat = base.GetComponent<MeshRenderer>().material;
            this.color = this.mat.GetColor("_Color");
            this.defaultAlpha = this.color.a;
        }
    }

    /// <summary>
    /// Example with nearFadeout 10 and farFadeIn 300, camera at lower z: a distance of 5 gives 0.5,
    /// 150 gives 1, 305 gives 0.5 and 310 or more gives 0. A camera at higher z gives 0.
    /// </summary>
    private void Update()
    {
        if (Camera.main != null)
        {
            float cameraZ = Camera.main.transform.position.z;
            if (cameraZ > (base.transform.position.z + this.zPosCorr))
            {
                this.fadeing = 0f;
            }
            else if (Mathf.Abs(cameraZ - (base.transform.position.z + this.zPosCorr)) <= this.nearFadeout)
            {
                this.fadeing = Mathf.Abs(cameraZ - (base.transform.position.z + this.zPosCorr)) / this.nearFadeout;
            }
            else if (Mathf.Abs(cameraZ - (base.transform.position.z + this.zPosCorr)) <= this.farFadeIn)
            {
                this.fadeing = 1f;
            }
            else
            {
                this.fadeing = Mathf.Clamp01(1f - (Mathf.Min(Mathf.Abs(cameraZ - (base.transform.position.z + this.zPosCorr)) - this.farFadeIn, this.nearFadeout) / this.nearFadeout));
            }
            this.color.a = this.defaultAlpha * this.fadeing;
            this.mat.SetColor("_Color", this.color);
        }
    }
}
