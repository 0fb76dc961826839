namespace SellaVan.Util
{
    using UnityEngine;

    /// <summary>
    /// A script with one instance per scene: Instance is set in Awake and cleared when the
    /// instance goes with its scene. Nothing keeps it across scene loads.
    /// </summary>
    public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = this as T;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
