using UnityEngine;

/// <summary>
/// Base of a consumable pickup's settings.
/// </summary>
public class ConsumableItem : MonoBehaviour
{
}
