/*
 * Scrolls a transform vertically between startY and endY with drag momentum. Pressed enables
 * Update, and each drag adds the pointer movement, scaled by screen height, to the speed. Update
 * moves the transform, clamps it at either end and damps the speed. It disables itself once the
 * speed settles while the roller is not held.
 */
using UnityEngine;

public class Roller : MonoBehaviour
{
	protected Transform tf;
	protected Vector3 currentPos = Vector3.zero;
	protected float ySpeed;

	protected float startY;
	public float endY;

	protected bool isHeld;
	protected float lastMouseY;

	protected float ySpeedSleepThreshold = 0.005f;
	protected float normalizeVert = 1f;

	private bool initialized;

	void Awake()
	{
		if(!initialized)
			Init();
	}
	public virtual void Init()
	{
		tf = transform;
		// Converts pixel drags into fractions of the screen height. A 96-pixel drag on a 960-pixel
		// screen adds 0.1.
		normalizeVert = 1f / Screen.height;

		enabled = false;

		initialized = true;
	}

	public virtual void Pressed()
	{
		enabled = true;

		isHeld = true;
		lastMouseY = Input.mousePosition.y;
	}
	public virtual void Dragged()
	{
		ySpeed += (Input.mousePosition.y - lastMouseY) * normalizeVert;
		lastMouseY = Input.mousePosition.y;
	}
	public virtual void Released()
	{
		isHeld = false;
	}

	void Update()
	{
		currentPos.y += ySpeed;

		if(currentPos.y >= endY){
			currentPos.y = endY;
			ySpeed = 0;
		}
		else if(currentPos.y <= startY){
			currentPos.y = startY;
			ySpeed = 0;
		}
		else{
			// Damping is stronger while held (0.75 per frame) than while coasting (0.9).
			ySpeed *= (isHeld) ? 0.75f : 0.9f;
			if(Mathf.Abs(ySpeed) < ySpeedSleepThreshold){
				ySpeed = 0;
				// Stays enabled while held, so later drags keep moving the roller.
				enabled = isHeld;
			}
		}

		tf.localPosition = currentPos;
	}

	public virtual void SetStartY(float y)
	{
		startY = y;
	}
	public virtual void SetEndY(float y)
	{
		endY = y;
	}
	public virtual void Reset()
	{
		currentPos.y = startY;
		tf.localPosition = currentPos;

		enabled = false;
	}
}
