/*
 * Draws 360 debug lines from the origin, lasting 100 seconds, to show a reshaped unit-circle
 * direction pattern at start.
 */
using UnityEngine;

public class TestScript : MonoBehaviour {
    void Start () {
        TestNormolizedVector();
    }

    void TestNormolizedVector() {
        float forwardSpeedEiler = 360f;
        // 360 / 360 gives one degree per step.
        float forwardSpeedFrame = 360f / forwardSpeedEiler;

        for (int i = 0; i < forwardSpeedEiler; i++) {
            Vector3 dir = new Vector3(Mathf.Sin(forwardSpeedFrame * i * Mathf.Deg2Rad) * 2f, Mathf.Cos(forwardSpeedFrame * i * Mathf.Deg2Rad) * 2f, 0);
            dir.Normalize();
            // Halving x turns the unit circle into an ellipse half as wide.
            dir.x /= 2;
            if (dir.y < 0) {
                // Keeps 20% of a negative y, so -1 becomes -0.2 and the lower half flattens.
                dir.y -= 0.8f * dir.y;
            }
            Debug.DrawLine(Vector3.zero, dir, Color.yellow, 100f);
        }
    }
}
