using UnityEngine;

/// <summary>
/// Press-and-hold vertical scroller for the lobby camera: a touch must stay within 30 pixels for
/// 0.3 seconds before dragging moves the camera.
/// </summary>
public class UIVerticalScroller : MonoBehaviour
{
	public Collider2D SelfCollider;
	public ParticleSystem StartGauge;
	public GameObject GuideArrow;
	private bool isAllowed;
	private bool isTouchedMe;

	private const float dragThreshold = 30f;
	private float dragDist;
	private bool isDragStarted;
	private Vector3 dragVector;
	private Camera mainCamera;
	private Vector3 defaultCameraPos;

	private const float holdTime = 0.3f;
	private float elpasedHoldTime;

	/// <summary>
	/// Turning this off ends a touch in progress and disables the collider, so OnMouse events stop
	/// reaching this object until it is allowed again.
	/// </summary>
	public bool IsAllowed
	{
		get
		{
			return isAllowed;
		}
		set
		{
			isAllowed = value;
			if(isAllowed)
				SelfCollider.enabled = true;
			else
			{
				SelfCollider.enabled = false;
				OnMouseUp();
			}
		}
	}

	/// <summary>
	/// Only valid after Start has run, since mainCamera and defaultCameraPos are set there.
	/// </summary>
	public void SetScrollReset()
	{
		mainCamera.transform.position = defaultCameraPos;
	}

	private Vector3 firstTouchInputPos = Vector3.zero;
	private Vector3 firstTouchCameraPos = Vector3.zero;
	/// <summary>
	/// Index 0 is the lowest camera y, index 1 the highest; the highest is the camera's y at Start,
	/// so scrolling can only move down from the starting view.
	/// </summary>
	private float[] scrollLimit = new float[2];
	// Use this for initialization
	void Start()
	{
		mainCamera = App.Instance.MainCamera;
		scrollLimit[0] = 1.75f;
		scrollLimit[1] = mainCamera.transform.position.y;
		defaultCameraPos = mainCamera.transform.position;

		StartGauge.gameObject.SetActive( false );
		GuideArrow.SetActive( false );
	}

	void OnMouseDown()
	{
		if(!isAllowed)
			return;

		elpasedHoldTime = 0f;
		firstTouchInputPos = Input.mousePosition;
		isTouchedMe = true;

		Vector3 newGaugePos = mainCamera.ScreenToWorldPoint( firstTouchInputPos );
		// Fixed z keeps the gauge in front of the scene along the camera's view axis.
		newGaugePos.z = -8f;
		StartGauge.transform.position = newGaugePos;
		StartGauge.gameObject.SetActive( true );
		StartGauge.Emit( 1 );
	}

	void OnMouseDrag()
	{
		if(!isAllowed || !isTouchedMe)
			return;

		// Only the vertical screen delta counts; x and z are zeroed so the camera never pans
		// sideways.
		dragVector = firstTouchInputPos - Input.mousePosition;
		dragVector.x = 0f;
		dragVector.z = 0f;

		if(isDragStarted)
		{
			// 0.0105 world units per pixel: a 100 pixel drag moves the target camera y by 1.05,
			// then it is clamped to scrollLimit.
			Vector3 newPos = firstTouchCameraPos + (dragVector * 0.0105f);	// -> 스케일 factor
			newPos.y = Mathf.Max( scrollLimit[0], newPos.y );
			newPos.y = Mathf.Min( scrollLimit[1], newPos.y );
			// With a lerp factor of deltaTime * 120, any frame slower than about 1/120 s gives a
			// factor of 1 or more, so the camera snaps to the target.
			mainCamera.transform.position = Vector3.Lerp( mainCamera.transform.position, newPos, Time.deltaTime * 120f );
		}
		else
		{
			dragDist = (dragVector).magnitude;
			// Moving more than 30 pixels before the hold time ends cancels the touch instead of
			// starting a drag.
			if(dragDist <= dragThreshold)
			{
				elpasedHoldTime += Time.deltaTime;
				if(elpasedHoldTime < holdTime)
					return;
			
				// The anchor is reset at the moment the hold completes, so movement during the
				// hold is not applied to the camera.
				firstTouchInputPos = Input.mousePosition;
				firstTouchCameraPos = mainCamera.transform.position;

				isDragStarted = true;
				
				Vector3 newArrowPos = mainCamera.ScreenToWorldPoint( firstTouchInputPos );
				newArrowPos.z = -8f;
				GuideArrow.transform.position = newArrowPos;
				GuideArrow.SetActive( true );
			}
			else
				OnMouseUp();
		}
	}

	/// <summary>
	/// Also called from OnMouseDrag to cancel a touch that moved too far, and when scrolling is
	/// turned off; the isTouchedMe guard makes repeated calls harmless.
	/// </summary>
	void OnMouseUp()
	{
		if(!isTouchedMe)
			return;

		isTouchedMe = false;
		dragDist = 0f;
		isDragStarted = false;
		elpasedHoldTime = 0f;
		StartGauge.Stop();
		StartGauge.gameObject.SetActive( false );
		GuideArrow.SetActive( false );
	}
}
