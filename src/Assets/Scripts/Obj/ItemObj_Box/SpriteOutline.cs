/*
 * An empty MonoBehaviour component, with no fields and no behaviour of its own.
 */
using UnityEngine;

public class SpriteOutline : MonoBehaviour
{
}
