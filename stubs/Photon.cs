// Stand-in for Photon PUN (Photon.Pun), the game's networking: only whether a view belongs to this machine.
namespace Photon.Pun
{
    public class PhotonView : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Settable here; read-only in PUN.
        /// </summary>
        public bool IsMine;
    }
}
