/*
 * Chooses once, at start, whether the CanvasScaler on this object matches the screen's width or
 * its height, measured against a 1920x1080 reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScale : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float baseWidth = 1920;
        float baseHeight = 1080;

        float currentWidth = 0;
        float currentHeight = 0;
        float radio = 0;

        currentWidth = Screen.width;
        currentHeight = Screen.height;

        float baseRadio = baseWidth / baseHeight;
        float currentRadio = currentWidth / currentHeight;

        // Only screens narrower than 16:9 set radio. For example, 1024x768 gives 1.333 < 1.778, so
        // radio becomes 1.333 and the scaler matches width; 2560x1080 gives 2.37, radio stays 0,
        // and it matches height.
        if (currentRadio < baseRadio)
        {
            radio = baseRadio / currentRadio;
        }

        // Requires a CanvasScaler on the same GameObject; the choice is not revisited if the
        // screen size changes later.
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();

        if (radio == 0)
        {
            canvasScaler.matchWidthOrHeight = 1;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0;
        }

    }
}
