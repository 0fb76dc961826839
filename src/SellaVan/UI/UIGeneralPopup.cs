namespace SellaVan.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A dialog with a title, a content text and a positive button; the negative button closes it
    /// the other way. Either button hides the popup, then runs its action.
    /// </summary>
    public class UIGeneralPopup : MonoBehaviour
    {
        public Text Title;
        public Text Content;
        public Text PositiveLabel;
        public Button PositiveButton;
        public Button NegativeButton;

        public Action OnPositiveAction = () => { };
        public Action OnNegativeAction = () => { };

        void Awake()
        {
            PositiveButton.onClick.AddListener(() => Close(OnPositiveAction));
            NegativeButton.onClick.AddListener(() => Close(OnNegativeAction));
        }

        public void Show(string title, string content, string positiveButtonLabel)
        {
            Title.text = title;
            Content.text = content;
            PositiveLabel.text = positiveButtonLabel;
            gameObject.SetActive(true);
        }

        private void Close(Action action)
        {
            gameObject.SetActive(false);
            if (action != null)
            {
                action();
            }
        }
    }
}
