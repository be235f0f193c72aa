/*
 * Animates a material color back and forth between fromColor and toColor, one leg every lerpTime
 * seconds, and puts originalColor back when disabled.
 */
using UnityEngine;

/// <summary>
/// <para>Attach this script to a GameObject to make its material ping-pongs its color.</para>
/// </summary>

public class PingPongColor : MonoBehaviour
{
    public Material material;
    public string colorNameInShader;
    private float initTime;

    public Color fromColor = Color.white;
    public Color toColor = Color.blue;
    public float lerpTime = 1f;
    public Color originalColor = Color.white;
    private bool goingToColor = true;

    private void Awake()
    {
        // An empty property name falls back to "_Color", and without an assigned material the
        // renderer's own material is used.
        if (colorNameInShader.Equals(string.Empty))
        {
            colorNameInShader = "_Color";
        }

        if (!material && GetComponent<Renderer>())
        {
            material = GetComponent<Renderer>().material;
        }
    }

    private void Update()
    {
        // Fraction of the current leg; with lerpTime 2, one second in gives 0.5. Color.Lerp clamps
        // it, so a frame past the end still gives the end color, and the leg then flips direction
        // and restarts.
        float lerpValue = (Time.time - initTime) / lerpTime;
        Color newColor = (goingToColor) ? Color.Lerp(fromColor, toColor, lerpValue) : Color.Lerp(toColor, fromColor, lerpValue);
        material.SetColor(colorNameInShader, newColor);

        if (lerpValue >= 1)
        {
            goingToColor = !goingToColor;
            initTime = Time.time;
        }
    }

    private void OnEnable()
    {
        goingToColor = true;
        initTime = Time.time;
    }

    private void OnDisable()
    {
        material.SetColor(colorNameInShader, originalColor);
    }
}
