using UnityEngine;

namespace Obsara
{
    /// <summary>
    /// Opens the address set in the scene.
    /// </summary>
    public class SmartUrlLauncher : MonoBehaviour
    {
        [SerializeField]
        private string url = string.Empty;

        public void Launch()
        {
            Application.OpenURL(url);
        }
    }
}
