/*
 * Spins the object around its Y axis from pointer input, with inertia after release and optional
 * idle rotation. ClickedHero begins Dragging, RotateHero records the latest pointer position,
 * StopDrugging switches to Scrolling, and Update applies rotation each frame for the current
 * state. stopDeg holds the angle where motion ended, as the start of the return to default.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class GunScrollScript : MonoBehaviour
{

	public int scaleFrom;
	public int scaleTo;
	
	private enum ScrollState { Idle, Dragging, Scrolling };
	private ScrollState scrollState;
	private Vector3     lastPos;
	private Vector3     curPos;
	
	private float       scrollingSpeed;
    public bool autoRotate;

    public bool autoRotateToDefault;
    [SerializeField]
    int autoRotateToDefaultDeg;

    private float stopDeg;



    public Vector3 posOffset = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// In Idle auto-rotation it is the step in degrees per frame; in the return to default it is
    /// the SmoothStep progress from 0 to 1.
    /// </summary>
    private float speed = 0.1f;


    /// <summary>
    /// speed is not reset here, so the return to default only animates while speed is below 1.
    /// </summary>
    public void TurnOff() {

        scrollState = ScrollState.Idle;
        autoRotateToDefault = true;
    }

	void Awake()
	{
        
	}

    

	public void ClickedHero(BaseEventData data)
	{		
		PointerEventData eventData = data as PointerEventData;
		lastPos = eventData.position;
		curPos  = lastPos;
		scrollState = ScrollState.Dragging;
   
    }
	
	public void RotateHero(BaseEventData data)
	{		
		PointerEventData eventData = data as PointerEventData;
		curPos = eventData.position;
	}

	public void StopDrugging()
	{
        speed = 0f;
        scrollState =  ScrollState.Scrolling;
        
	}

    public void ResetDrugging() {
        speed = 0f;
        stopDeg = this.gameObject.transform.eulerAngles.y;
        scrollState = ScrollState.Idle;
    }

	void Update()
	{
        if (scrollState == ScrollState.Scrolling)
        {
            // Friction scaled by frame time: 0.94 per frame at 60 fps and 0.94² ≈ 0.884 per frame
            // at 30 fps, so the decay per second matches.
            scrollingSpeed *= Mathf.Pow(0.94f, Time.deltaTime * 60.0f);
            this.gameObject.transform.eulerAngles += new Vector3(0, scrollingSpeed, 0.0f);

            // Below 0.02 degrees per frame the spin ends, and its angle is kept in stopDeg.
            if (Mathf.Abs(scrollingSpeed) <= 0.02f)
            {
                stopDeg = this.gameObject.transform.eulerAngles.y;
                scrollState = ScrollState.Idle;                
            }
            
        } else if (scrollState == ScrollState.Dragging)
		{
			// Half a degree per pixel, opposite to the pointer: moving 10 px right turns by -5
			// degrees, and that delta is kept as the inertia speed.
			float delta = -(curPos.x - lastPos.x) / 2.0f;
			scrollingSpeed = delta;
			this.gameObject.transform.eulerAngles += new Vector3(0, delta, 0.0f);
			lastPos = curPos;
		} else if (scrollState == ScrollState.Idle && autoRotate) {

            // The step grows by 1 degree per frame each second, capped at 1, and turns in the
            // negative direction.
            speed += Time.deltaTime * 1f;

            if (speed > 1f)
                speed = 1f;

            
            this.gameObject.transform.eulerAngles += new Vector3(0f, -speed, 0f);
            stopDeg = this.gameObject.transform.eulerAngles.y;
            
		} else if (scrollState == ScrollState.Idle && !autoRotate && autoRotateToDefault) {
            if (speed < 1f) {
                speed += Time.deltaTime * 1f;

                // Eases from stopDeg to 360 degrees over about one second as speed goes from 0 to
                // 1, then stops updating.
                this.gameObject.transform.eulerAngles = new Vector3(0f, Mathf.SmoothStep(stopDeg, 360f, speed/1f), 0f);

            }
        }
    }
}
