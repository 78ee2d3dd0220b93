/*
 * Runs a tap tutorial. Enabling it sets the tap target, 100 on level 0 and 1 otherwise, and shows
 * the hint. Each press fires a tutorial shot, restores normal time and restarts a timer. After the
 * first press, Update watches the rigidbody's z angle once 0.3 s have passed since the last press.
 * In the centre band it slows time and shows the hint. In the outer band it restores time.
 */
using UnityEngine;

public class TutorController : MonoBehaviour {
    [SerializeField] private Rooms rooms;
    [SerializeField] private GameObject tutorNode;
    [SerializeField] private GameObject tutorText;
    [HideInInspector]
    public Rigidbody rb;

    private int tutorTaps;
    private int maxTaps;

    private float t;

    private bool tutorBegin;

    public void OnEnable() {
        if (DataManager.instance.curLevel == 0) {
            maxTaps = 100; //сколько нажатий должно быть в туториале;
        } else {
            maxTaps = 1;
        }

        tutorNode.SetActive(true);
        tutorText.SetActive(true);
    }

    public void OpenJustTap() {
        tutorNode.SetActive(true);
    }

    public void OpenTutor() {
        tutorNode.SetActive(true);
        tutorText.SetActive(true);
        rooms.ColorTutorPreset();

        Time.timeScale = 0.02f;
        // Scales the physics step with timeScale, so physics keeps 50 steps per scaled second:
        // 0.02 × 0.02 = 0.0004 s.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }

    public void CloseTutor() {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;

        tutorNode.SetActive(false);
        tutorText.SetActive(false);
        rooms.ColorReturnPreset();
    }

    void Update() {
        t += Time.deltaTime;
        if (tutorBegin && t > 0.3f) {
            // A z angle of 250–290 opens, and 225–250 or 290–315 closes. Outside 225–315 neither
            // runs, so the current state stays.
            if (rb.transform.eulerAngles.z > 250 && rb.transform.eulerAngles.z < 290) {
                OpenTutor();
            } else if (rb.transform.eulerAngles.z > 225 && rb.transform.eulerAngles.z < 315){
                CloseTutor();
            }
        }
    }

    public void TutorPressed() {
        GameController.instance.TutorShoot();
        t = 0;

        // The first press only sets tutorBegin, so counting starts with the second press. With
        // maxTaps 1 the tutorial ends on the second press.
        if (tutorBegin) {
            tutorTaps += 1;
            if (tutorTaps >= maxTaps) {
                GameController.instance.EndTutor();
            }
        }

        CloseTutor();
        tutorBegin = true;
    }
}
