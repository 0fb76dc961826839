/*
 * Makes the Button on the same object hide a target when clicked. With no target assigned, the
 * button hides its own GameObject.
 */
namespace SellaVan.Util
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class CloseButton : MonoBehaviour 
    {
        public GameObject ObjectToClose;
        
        void Start () 
        {
            Button button = GetComponent<Button>();
            if (button == null)
            {
                Debug.LogError("CloseButton - Cannot find UnityEngine.UI.Button on " + name);
            }
            else {
                button.onClick.AddListener(OnCloseClick);
            }

            if (ObjectToClose == null) {
                ObjectToClose = gameObject;
            }
        }

        private void OnCloseClick()
        {
            ObjectToClose.SetActive(false);   
        }
    }
}
