using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// The player's control; it is enabled on the active player.
    /// </summary>
    public class ThirdPersonUserControl : MonoBehaviour
    {
        public GameObject gun;

        // Shows the gun when hidden and hides it when shown.
        public void TakeGun()
        {
            gun.SetActive(!gun.activeSelf);
        }
    }
}
