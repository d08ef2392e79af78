using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the average frame rate over each updateInterval, turning red below 10 and yellow below 30.
/// </summary>
public class FPSCounter : MonoBehaviour
{

    public Text FPSText;
    public float updateInterval = 0.5f;
    private float accum = 0;
    private int frames = 0;
    private float timeleft = 0;

    void Start()
    {
        // Disables itself rather than throwing in Update every frame when no Text is assigned.
        if (!FPSText)
        {
            Debug.Log("FPSCounter needs a Text component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.unscaledDeltaTime;
        // Sums per-frame rates scaled by timeScale, so the displayed value is the mean of those
        // rates. For example, 0.5 s at 60 FPS gives about 30 samples of 60 each, averaging 60. The
        // unscaled frame time keeps the timer running, so a paused timeScale of 0 shows 0.
        accum += Time.timeScale / Time.unscaledDeltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            FPSText.text = System.String.Format("{0:F2} FPS", fps);
            if (fps < 10)
            {
                FPSText.color = Color.red;
            }
            else if (fps < 30)
            {
                FPSText.color = Color.yellow;
            }
            else
            {
                FPSText.color = Color.black;
            }
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
