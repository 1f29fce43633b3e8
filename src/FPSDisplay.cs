/*
 * Draws a frames-per-second label in the top-left corner and smooths the frame time so the number
 * stays readable.
 */
using UnityEngine;

/**
* A fun-related utility that displays the current FPS of the game. :D
*/
public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Update()
    {
        // Moves the average a tenth of the way toward each new unscaled frame time: starting at
        // 0.016 s, a 0.026 s frame gives 0.017 s.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width;
        int h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // This uses integer math: on a screen 1080 pixels high the font size is 36 and the label
        // rect is 21 pixels high.
        style.fontSize = h * 2 / 60;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.} fps", fps);
        GUI.Label(rect, text, style);
    }
}
