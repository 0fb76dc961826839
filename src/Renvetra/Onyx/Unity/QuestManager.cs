/*
 * Loads the quest panel prefab from Resources once, creates a new copy of it on ShowQuestUI and
 * destroys that copy on HideQuestUI.
 */
using Assets.Scripts.Renvetra.Onyx.Object;
using UnityEngine;

namespace Renvetra.Onyx.Unity
{
    /// <summary>
    /// Quests of the signed-in player and the quest list screen, shown like the other managers'
    /// screens.
    /// </summary>
    public class QuestManager
    {
        GameObject _questPanelPrefab;
        GameObject _questPanelInstance;

        public void ShowQuestUI()
        {
            if (_questPanelPrefab == null)
            {
                // Cached after the first load, so later calls skip Resources.
                _questPanelPrefab = Resources.Load<GameObject>("Quest/Quest UI");
            }

            // Each call makes a new panel and keeps only the latest, which is the one HideQuestUI
            // destroys.
            _questPanelInstance = MonoBehaviour.Instantiate(_questPanelPrefab);
        }

        public void HideQuestUI()
        {
            if (_questPanelInstance != null)
            {
                MonoBehaviour.Destroy(_questPanelInstance.gameObject);
                // Cleared so a second HideQuestUI call does nothing.
                _questPanelInstance = null;
            }
        }

        public QuestCollection GetQuest()
        {
            return new QuestCollection();
        }
    }
}
