/*
 * Shows one mystery-box entry in the inventory grid. Refresh stores the box data and shows its
 * title, owned count and icon. Update polls for taps on the entry's own open button each frame.
 * Opening one removes a box, updates the count, then waits on the 3D reward display.
 */
using UnityEngine;
using System.Collections;

public class GUI_InventoryMysteryBox_Pack : MonoBehaviour
{
    public ZZSprite zzIcon;
    public TextMesh lbl_title;
    public TextMesh lbl_count;

    public Transform btnOpen;

    private GameDatas.MysteryBox_Data data;
    
    

    public void Refresh(GameDatas.MysteryBox_Data data)
    {
        this.data = data;
        if (data != null)
        {
            lbl_title.SetText("" + data.GetTitle());
            lbl_count.SetText("" + User.GetMysteryBox(data.mysteryID));
            zzIcon.Set(data.GetSpriteData());
        }
    }

    void Update()
    {
        // The tap check comes first, so data is only read on a tap; a zero count blocks opening.
        if (GUI_2D.Instance.tappedObject == btnOpen && User.GetMysteryBox(data.mysteryID) > 0)
        {
            GUI_2D.Instance.StartCoroutine(OnOpen());
        }
    }


    IEnumerator OnOpen()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

        // The count drops by one and the label updates before the reward display starts.
        User.AddMysteryBox(data.mysteryID, -1);
        lbl_count.SetText("" + User.GetMysteryBox(data.mysteryID));

        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward3D(data, true));
    }
}
