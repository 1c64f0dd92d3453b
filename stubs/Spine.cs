// Stand-in for the Spine runtime's SkeletonGraphic (Spine.Unity): not Spine. It keeps the starting
// animation's name; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public string startingAnimation = "animation";

        public void Initialize(bool overwrite)
        {
        }
    }
}
