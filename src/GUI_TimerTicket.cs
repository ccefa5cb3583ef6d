/// <summary>
/// Shows one timer-ticket type, chosen by id, with its title and the player's count from
/// User.Params, and switches between the have and don't-have objects. Refresh runs in Awake and has
/// to be called again whenever the count changes.
/// </summary>
public class GUI_TimerTicket : UnityEngine.MonoBehaviour
{
	public RewardType id;

	public UnityEngine.TextMesh lbl_title;

	public UnityEngine.TextMesh lbl_count;

	public UnityEngine.Transform btn_use;

	public UnityEngine.GameObject go_have;

	public UnityEngine.GameObject go_donthave;

	public UnityEngine.ParticleSystem ps_use;

	private void Awake()
	{
		Refresh();
	}

	public void Refresh()
	{
		GameDatas.TimerTicket_Data timerTicket_Data = GameDatas.TimerTicket_Datas[id];
		int ticketCount = User.Params[id];
		lbl_title.SetText(timerTicket_Data.GetTitle());
		lbl_count.SetText(Util.FormatCash(ticketCount));
		go_have.SetActive(ticketCount > 0);
		go_donthave.SetActive(ticketCount == 0);
	}

	public void Use()
	{
		// ps_use may be left unset, in which case Use does nothing.
		if (ps_use != null)
		{
			ps_use.Play();
		}
	}
}
