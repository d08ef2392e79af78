/*
 * Forwards EasyTouch drag gestures on its own GameObject to GameController as world points. Drag
 * start records the finger and the grab offset, so later positions track the tile's origin rather
 * than the touch point. Drag updates send the angle wrapped into 0–360, and drag end resends the
 * last drag position with angle 0.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
	public Vector2 moveDirection;
	public int xGrid;
	public int yGrid;
	public int value;

	private Vector3 deltaPosition;
	private int fingerIndex;
	private Vector3 position;
	private float angle;

	void Awake ()
	{

		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragEnd += On_DragEnd;

	}

	void OnDestroy ()
	{
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragEnd -= On_DragEnd;
	}

	void On_DragStart (Gesture gesture)
	{
		if (gesture.pickedObject == this.gameObject)
		{
			fingerIndex = gesture.fingerIndex;
			position = gesture.GetTouchToWorldPoint(-Camera.main.transform.position.z);
			deltaPosition = position - transform.position;

			GameController.ObjectDragStart(gameObject, position, 0);
		}
	}

	void On_Drag (Gesture gesture)
	{
		if (gesture.pickedObject == gameObject && fingerIndex == gesture.fingerIndex)
		{
			position = gesture.GetTouchToWorldPoint(-Camera.main.transform.position.z) - deltaPosition;
			angle = gesture.GetSwipeOrDragAngle() < 0 ? gesture.GetSwipeOrDragAngle() + 360.0f : gesture.GetSwipeOrDragAngle();
			GameController.ObjectDrag(gameObject, position, angle);
		}
	}

	void On_DragEnd (Gesture gesture)
	{
		if (gesture.pickedObject == gameObject)
		{
			GameController.ObjectDragEnd(gameObject, position, 0);
		}
	}
}
