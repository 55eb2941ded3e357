using UnityEngine;

// One word of the order minigame. The player drags it with a finger; when it is let go near its
// own slot the group counts it correct and it stays there, otherwise it goes back to where it
// was shown.
public class OrderMinigameWord : Touchable {
	
	// The slot the word belongs in: its place in the group's unorderedWords, since the group shows
	// word i of the phrase on unorderedWords[i].
	public int index;
	
	public ShadowedTextMesh display;
	
	private OrderMinigameWordGroup group;
	private bool isCorrect;
	private Vector3 shownPosition;
	
	// Minigame touches come through the main camera.
	private Camera cam;
	private float depth;
	private Vector3 grabOffset;
	
	public void Init(OrderMinigameWordGroup group) {
		this.group = group;
		index = System.Array.IndexOf(group.unorderedWords, this);
	}
	
	public void Show(string word, Vector3 localPosition) {
		gameObject.SetActive(true);
		isCorrect = false;
		display.Text = word;
		shownPosition = localPosition;
		transform.localPosition = localPosition;
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	public Bounds GetBounds() {
		return display.GetBounds();
	}
	
	// Snaps into its slot; the word can't be moved after that.
	public void SetCorrect() {
		isCorrect = true;
		transform.position = group.slots[index].position;
	}
	
	// Keeps the word's distance from the camera and where the finger holds it, so the word
	// doesn't jump under the finger.
	public override void OnTouchDown() {
		if (isCorrect) {
			return;
		}
		cam = MainCam.Get();
		Transform camTransform = cam.transform;
		depth = Vector3.Dot(transform.position - camTransform.position, camTransform.forward);
		grabOffset = transform.position - PointerPosition();
	}
	
	public override void OnTouchDrag() {
		if (isCorrect) {
			return;
		}
		transform.position = PointerPosition() + grabOffset;
	}
	
	public override void OnTouchUp() {
		if (isCorrect) {
			return;
		}
		group.WordDropped(this);
		if (!isCorrect) {
			transform.localPosition = shownPosition;
		}
	}
	
	private Vector3 PointerPosition() {
		Vector3 pointer = Input.mousePosition;
		pointer.z = depth;
		return cam.ScreenToWorldPoint(pointer);
	}
}
