using UnityEngine;

namespace BM { }

public class SpriteOutline : MonoBehaviour
{
}
