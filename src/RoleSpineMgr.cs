using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.Common
{
    /// <summary>
    /// Sits on the cat object and restarts the starting animation of the spine under it.
    /// </summary>
    public class RoleSpineMgr : MonoBehaviour
    {
        public void StartSpine()
        {
            var skeletonGraphic = GetComponentInChildren<SkeletonGraphic>();
            skeletonGraphic.Initialize(true);
        }
    }
}
