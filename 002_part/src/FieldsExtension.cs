/*
 * Adds a Range extension that returns a Unity random float between min and max.
 */
using UnityEngine;

public static class FieldsExtension
{
    public static float Random(this Range self)
    {
        return UnityEngine.Random.Range(self.min, self.max);
    }
}
