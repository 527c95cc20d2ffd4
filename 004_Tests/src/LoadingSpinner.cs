/*
 * Spins the attached object at a fixed rate each frame and pulses the image's radial fill between
 * empty and full with a sine wave. Each time the fill reaches the border it is heading for, the
 * fill direction reverses, so the arc shrinks back toward the other end.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSpinner : MonoBehaviour
{
    private const int TopBorder = 1;
    private const int BottomBorder = 0;
    private const float Epsilon = 0.01f;

    [SerializeField] private Image image;
    [SerializeField] private float anglePerSec;
    [SerializeField] private float timeFactor;

    private int targetBorder;

    /// <summary>
    /// Maps sin's range of -1 to 1 onto 0 to 1; for example, t = π/2 gives 1 and t = 3π/2 gives 0.
    /// </summary>
    private static float EvalFillAmount(float t)
    {
        return (Mathf.Sin(t) + 1) * 0.5f;
    }

    private void Update()
    {
        transform.Rotate(Vector3.forward, anglePerSec * Time.deltaTime);
        
        var fillAmount = EvalFillAmount(Time.time * timeFactor);
        image.fillAmount = fillAmount;
        
        Check(fillAmount, TopBorder);
        Check(fillAmount, BottomBorder);
    }

    private void Check(float value, int border)
    {
        // targetBorder starts at BottomBorder (0), so the first flip happens only when the fill
        // nears zero. After that the flips alternate with the top border.
        if (targetBorder != border)
            return;

        if (Mathf.Abs(value - border) > Epsilon)
            return;

        targetBorder = targetBorder == TopBorder ? BottomBorder : TopBorder;
        image.fillClockwise = !image.fillClockwise;
    }
}
