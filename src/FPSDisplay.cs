/*
 * Shows admins an on-screen frame-rate label. Update keeps a smoothed frame time and a
 * per-interval average of per-frame rates, and OnGUI draws both on every GUI pass.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private float deltaTime;
    private float accum = 0f;
    private int frames = 0;
    private float timeleft;
    private float fps_ave;
    private float updateInterval = 3f;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        // Moves the stored frame time 10% toward the newest one each frame, so single spikes fade
        // out over a few dozen frames.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update average and start new interval
        if (timeleft <= 0.0)
        {
            // This is the mean of the per-frame rates. For example, 180 frames whose rates sum to
            // 10800 give 60.
            fps_ave = accum / frames;

            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
    }

    void OnGUI()
    {
        if (SESSION.isAdmin)
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(Screen.width / 2 + 60, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 75;
            style.normal.textColor = Color.white;

            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.}({1:F2}) FPS", fps, fps_ave);
            GUI.Label(rect, text, style);
        }
    }
}
