/*
 * Shows a recommended vehicle or weapon and jumps to the matching screen when tapped.
 */
using UnityEngine;

public class GUI_Recommendation_Component : MonoBehaviour
{
    #region VARIABLES

    public GameObject goIcon;
    public TextMesh   lblName;
    public Transform  btnSelect;

    private WeaponDatas  weaponData;
    private VehicleDatas vehicleData;

    #endregion


    #region MONOBEHAVIORS

    public void Init(VehicleDatas vd, WeaponDatas wd)
    {
        vehicleData = vd;
        weaponData  = wd;

        if (vehicleData != null)
        {
            lblName.SetText(vehicleData.vehicleName);

            Sprite s = CGame.Instance.storage.GetVehicleSprite(vehicleData.vType, false);

            // Sizes the icon to a width of 180 while keeping its aspect ratio: for a sprite scaled
            // 360 by 180, the factor is 0.5, giving 180 by 90.
            float scale = 180.0f / s.scale.x;

            goIcon.GetComponent<Renderer>().material.mainTexture = s.GetTexture();
            goIcon.transform.localScale = new Vector3(s.scale.x, s.scale.y, 1.0f) * scale;
        }
        else if (weaponData != null)
        {
            lblName.SetText(weaponData.Name);

            Sprite s = CGame.Instance.storage.GetWeaponSprite(weaponData.partType, false);

            float scale = 180.0f / s.scale.x;

            goIcon.GetComponent<Renderer>().material.mainTexture = s.GetTexture();
            goIcon.transform.localScale = new Vector3(s.scale.x, s.scale.y, goIcon.transform.localPosition.z) * scale;
        }
    }


    private void Update()
    {
        // Runs on every frame without an input-enabled check; only a tap on btnSelect starts the
        // selection.
        if (GUI_2D.Instance.tappedObject != null)
        {
            if (GUI_2D.Instance.tappedObject == btnSelect)
            {
                GUI_2D.Instance.StartCoroutine(OnSelect());
            }
        }
    }

    private System.Collections.IEnumerator OnSelect()
    {
        // The weapon is checked first here, while Init shows the vehicle first. A vehicle choice
        // reloads the garage model when a GarageLogic instance exists, before the garage screen
        // opens.
        if (weaponData != null)
        {
            User.SelectedWeaponType = weaponData.partType;
            yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnWeapons());
        }
        else if (vehicleData != null)
        {
            User.SelectedVehicle = vehicleData.vType;

            if (GarageLogic.Instance != null)
            {
                GarageLogic.Instance.LoadVehicle(User.SelectedVehicle);
            }

            yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnGarage());
        }
    }

    #endregion
}
