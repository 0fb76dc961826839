using Assets.Scripts.Renvetra.Onyx.Object;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of QuestUi's list: title, description, end date and the events the quest needs. The
/// icon is not downloaded.
/// </summary>
public class QuestItem : MonoBehaviour {

	public Text Title;
	public Text Desc;
	public Text EndDate;
	public Text Events;

	public void SetQuestItem(string title, string desc, string endDate, string iconUrl, ReqEventObject[] requiredEvents){
		Title.text = title;
		Desc.text = desc;
		EndDate.text = "Berakhir " + endDate;
		Events.text = string.Empty;
		foreach (ReqEventObject reqEvent in requiredEvents) {
			Events.text += reqEvent.EventId + " x" + reqEvent.EventCount + "\n";
		}
	}
}
