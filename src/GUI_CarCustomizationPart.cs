/*
 * Shows one selectable part slot in the car customization screen and lets a tap equip that part.
 * Init stores the vehicle, placement and part, writes the slot label and calls Refresh. Refresh
 * toggles the no-part, owned, equipped, timer and badge objects from user ownership and the
 * vehicle's added parts. Update polls the shared tapped object each frame and routes taps on the
 * background to OnBgr. OnBgr sets the part up on the vehicle model, then asks the garage screen to
 * reselect, refresh and update its vehicle info.
 */
using UnityEngine;

public class GUI_CarCustomizationPart : MonoBehaviour {

	[Space(10)]
	public Transform btn_bgr;
	public TextMesh	lbl_title;

	[Space(10)]
	public GameObject go_noPart;
	public GameObject go_hasPart;
	public GameObject go_equippedPart;
	public GameObject go_selected;
	
	public GameObject go_timerPart;
	
	public Progressbar	go_noPart_progressbar;
	public GameObject	go_badge;

	
	
	private Vehicle		_vehicle;

	private ePartPlacement	_placement;
	private Part			_part;

	public	Part	GetPart()	{	return	_part;	}
	
	public void Init (int index, Vehicle vehicle, ePartPlacement placement, Part p) {
		_vehicle = vehicle;
		_placement = placement;
		_part = p;
		string ind_str = string.Empty;
		// Index 0 shows the stock label. Other indexes get a leading zero below 10, so 7 becomes
		// "07" and 12 stays "12".
		if (index == 0)	ind_str = "STOCK";
		else
		{
			if (index < 10) ind_str += "0";
			ind_str += index + string.Empty;
		}
		lbl_title.SetText(ind_str, eFont.Font1);
		Refresh();
	}

	void Update()
	{
		if(GUI_2D.Instance.tappedObject != null && GUI_2D.Instance.tappedObject == btn_bgr) OnBgr();
	}

	public void Refresh()
	{
		bool isStockPart = _vehicle.vehicleModel.IsStockPart(_part.partType);
		bool userHasPart = User.HasPart(_vehicle.vType, _part, true);
		// A part counts as equipped only if the user owns it and the vehicle's added parts list
		// contains it.
		bool isAdded = userHasPart && _vehicle.addedParts.Contains(_part);

		go_noPart.SetActive(!userHasPart && !isStockPart);
		go_hasPart.SetActive((userHasPart || isStockPart) && !isAdded);
		go_equippedPart.SetActive(isAdded);

		go_selected.SetActive(false);
		TimerSaveData timerData = GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.GetTimerSaveData();
		go_timerPart.SetActive(timerData != null && timerData.id == (int) _part.vehicleId && timerData.id2 == (int) _part.partType);
		go_noPart_progressbar.SetProgress(_part.GetProgress());

		Part bestPart = _vehicle.vehicleModel.GetBestPartAtPlacement(_part.partPlacement);
		// The badge appears only for a part that is neither owned nor stock, whose progress is
		// complete, and whose sort value ranks above the best part at its placement, meaning
		// CompareTo returns below zero.
		go_badge.SetActive(!userHasPart && !isStockPart && _part.IsProgressCompleted() && bestPart.GetSortValue().CompareTo(_part.GetSortValue())< 0);
	}

	public void SetSelected(bool selected) {
		go_selected.SetActive(selected);
	}

	public void SetEquipped(bool selected) {
		go_equippedPart.SetActive(selected);
	}

	public	void	OnBgr()
	{
		// The tap is ignored for a locked part, and for a part type that already has an added part
		// on the model.
		if(!_part.IsUnlocked(_vehicle.vType)) return;
		
		Part p = _vehicle.vehicleModel.GetAddedPart(_part.partType);
		if (p != null) {
			return;
		}

		_vehicle.vehicleModel.SetUpPart(_part, true);
		p = _vehicle.vehicleModel.GetAddedPartAtPlacement(_placement);
		// The part handed to the garage is the vehicle's own instance for the type now added at
		// this slot's placement, or null if there is none.
		Part addedPart = p != null ? _vehicle.GetPart(p.partType) : null;
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		
		if (GUI_2D.Instance.Get<GUI_Garage>() != null) {
			GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.OnPartSelected(addedPart);
			GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.Refresh();
			GUI_2D.Instance.Get<GUI_Garage>().RefreshVehicleInfos();
		}
	}
}
