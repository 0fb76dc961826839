/*
 * Fills a quest list panel with one row per quest. Start asks the quest module of OnyxManager for
 * a QuestCollection. When its LoadData callback fires and quests are present, SetQuests creates a
 * PrefabQuestItem under ParentEvents for each quest and passes that quest's fields to its
 * QuestItem. The close button hides the quest UI through the same module.
 */
using Assets.Scripts.Renvetra.Onyx.Object;
using Renvetra.Onyx.Unity;
using Renvetra.Onyx.Core.Messages.Responses;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;

public class QuestUi : MonoBehaviour {

    [Header("Panel Quest List")]
    public RectTransform ParentEvents;
    public GameObject PrefabQuestItem;

    [Header("Buttons")]
    public Button BtnClose;

    // Use this for initialization
    void Start () {

        QuestCollection questData = OnyxManager.Instance.Quest.GetQuest ();
        questData.LoadData (response => {
            // The response is not inspected; rows are built only when Quests is non-null.
            if( questData.Quests != null ) {
                SetQuests(questData.Quests);
            }
        });

        BtnClose.onClick.AddListener (CloseUI);
    }

    // Update is called once per frame
    void Update () {
    }

    public void CloseUI(){
        OnyxManager.Instance.Quest.HideQuestUI();
    }

    public void SetQuests( List<QuestObject> quests ) {
        foreach( QuestObject quest in quests ) {
            GameObject row = GameObject.Instantiate(PrefabQuestItem,Vector2.zero,Quaternion.identity);
            row.transform.SetParent(ParentEvents.transform);
            // SetParent keeps world scale by default, so the local scale is reset to keep the
            // prefab at its own size under the panel.
            row.transform.localScale = Vector3.one;

            QuestItem qItem = row.GetComponent<QuestItem>();
            // The first argument is always an empty string, and the end date uses its default
            // ToString format.
            qItem.SetQuestItem(string.Empty,quest.Desc,quest.EndDate.ToString(),quest.IconUrl,quest.RequiredEvents.ToArray());
        }
    }
}
