// Stand-in for the third-party plugins the scripts use: Bone2D (Armature), the sprite-mask plugin (SpriteMask) and the 2D-particle plugin (Particle2DSystem); state only.
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}

public class SpriteMask : MonoBehaviour
{
    public Vector2 maskSize;
}

public class Particle2DSystem : MonoBehaviour
{
    public int sortingOrder { get; set; }
}
