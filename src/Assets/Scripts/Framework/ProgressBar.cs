/*
 * Shows progress as bar width: values are clamped to 0..1, so 0.5 with fullWidth 380 gives 190.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public RectTransform bar;
    public float fullWidth = 380;

    float m_progress;

    public float progress
    {
        get { return m_progress; }
        set
        {
            m_progress = Mathf.Clamp01(value);
            bar.sizeDelta = new Vector2(fullWidth * m_progress, bar.sizeDelta.y);
        }
    }
}
