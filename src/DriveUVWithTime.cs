/*
 * Scrolls a texture's offset on the target renderer's shared material each frame. Game time or
 * real time is multiplied, wrapped and mapped into a min-max range, then scaled and shifted by the
 * material's original scale and offset.
 */
using UnityEngine;

public class DriveUVWithTime: MonoBehaviour
{
    public bool realTime = false;

    public Renderer targetRenderer;
    public string propertyName = "_MainTex";
    public float xMin = 0f;
    public float xTimeScale = 1f;
    public float xWrapTime = 1f;
    public float xMax = 1f;
    public float yMin = 0f;
    public float yTimeScale = 1f;
    public float yWrapTime = 1f;
    public float yMax = 1f;

    Vector2 _scale;
    Vector2 _offset;
    Vector2 uvs = Vector2.zero;

    void Awake()
    {
        if (targetRenderer == null)
        {
            targetRenderer = renderer;
        }

        // The base offset and scale are read once, so later outside changes to them are not picked
        // up.
        _offset = targetRenderer.sharedMaterial.GetTextureOffset(propertyName);
        _scale = targetRenderer.sharedMaterial.GetTextureScale(propertyName);
    }

    void Update()
    {
        if (targetRenderer == null || propertyName == string.Empty)
        {
            // Turns the component off for good when there is no renderer or property name.
            enabled = false;
            return;
        }

        float time = Time.time;

        if (realTime)
        {
            time = Time.realtimeSinceStartup;
        }

        // Example: time 2.5 with scale 1 and wrap 1 gives 0.5, so x is Lerp(0, 1, 0.5) = 0.5,
        // times scale plus offset. Lerp clamps its factor, so with a wrap time above 1 the value
        // stays at max for the rest of each wrap.
        float xCoef = (time * xTimeScale) % xWrapTime;
        float yCoef = (time * yTimeScale) % yWrapTime;
        uvs.x = Mathf.Lerp(xMin, xMax, xCoef) * _scale.x + _offset.x;
        uvs.y = Mathf.Lerp(yMin, yMax, yCoef) * _scale.y + _offset.y;

        // Writing to sharedMaterial changes every renderer that uses this material.
        targetRenderer.sharedMaterial.SetTextureOffset(propertyName, uvs);
    }
}
