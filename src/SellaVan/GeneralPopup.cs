/*
 * Scene-wide access point that shows one reusable general popup, created from a prefab on first
 * use and reconfigured on each call.
 */
using UnityEngine;
using SellaVan.UI;

namespace SellaVan
{
    public class GeneralPopup : SellaVan.Util.SceneSingleton<GeneralPopup>
    {
        public GameObject PopupPrefab;
        public GameObject PopupInstance;

        private UIGeneralPopup _generalPopup;

        // Use this for initialization
        void Start()
        {
            if (PopupInstance != null)
            {
                PopupInstance.SetActive(false);
            }
        }

        /// <summary>
        /// The first call needs a GameObject named exactly Canvas in the scene, or canvas.transform
        /// throws; later calls reuse the instance and replace both callbacks, so only the latest
        /// pair is kept.
        /// </summary>
        public void ShowPopup(string title, string content, System.Action callbackPositive, System.Action callbackNegative)
        {
            // Instantiate
            if (PopupInstance == null)
            {
                PopupInstance = Instantiate(PopupPrefab, Vector3.zero, Quaternion.identity);
                GameObject canvas = GameObject.Find("Canvas");
                PopupInstance.transform.SetParent(canvas.transform);
                PopupInstance.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            _generalPopup = PopupInstance.GetComponent<UIGeneralPopup>();
            _generalPopup.OnPositiveAction = callbackPositive;
            _generalPopup.OnNegativeAction = callbackNegative;
            _generalPopup.Show(title, content, "OK");
        }
    }
}
