// Stand-in for NGUI's UIFont (outside code): a bitmap font object, found by its name. Holds no glyphs.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
