using UnityEngine;

public class CandyObjectTouch : MonoBehaviour {
	CandyObject candy;
	bool choosen = false;
	private bool selected = false;
	int sx;
	int sy;
	Vector3 originPosition;

	void Start() {
		candy = GetComponent<CandyObject>();
	}

	/// <summary>
	/// An input lock or a custom behaviour takes the touch first; only otherwise is the candy
	/// selected.
	/// </summary>
	internal void OnMouseDown() {
		// Do nothing if the board was locked.
		if (The.gameLogic.IsInputLocked()) {
			return;
		}

		// Process touch by behaviours.
		// If behaviour return true then do nothing.
		if (The.gameLogic.CustomTouch (candy)) {
			return;
		}

		// Highlight the candy.
		this.ObjectSelected ();
	}

	/**
	 * When user started swap or selected gem.
	 */
	internal void ObjectSelected () {
		// Display selection for updated candy.
		if (!candy.CanMove ()) {
			return;
		}
		originPosition = GetMousePosition();
		
		SoundUtils.PlaySound (SoundFxManager.instance.objectPickSound, 1);

		candy.SelectMe();
		selected = true;
		The.gameLogic.CancelHint();
	}

	private void OnMouseDrag()
	{
		if (!selected) {
			return;
		}

		Vector3 offset = GetMouseOffset();
		// The direction is fixed once the pointer moves more than 0.2 board units and stays fixed
		// until release. The larger axis wins, and ties go vertical. Board y is negated, so an
		// upward drag gives sy = -1.
		if (!choosen && offset.magnitude > 0.2f) {
			float x = offset.x;
			float y = -offset.y;
			choosen = true;
			if (Mathf.Abs(x) > Mathf.Abs(y))
			{
				if (x > 0) {
					sx = 1;
				}
				else {
					sx = -1;
				}
				sy = 0;
			} else
			{
				sx = 0;
				if (y > 0) {
					sy = 1;
				}
				else {
					sy = -1;
				}
			}
		}
		
		if (choosen) {
			CandyObject neighbour = candy.GetNeighbour(sx, sy);
			if (neighbour && neighbour.CanMove()) {
				// f is the drag length along the chosen direction: 0 keeps both candies in their
				// cells and 1 shows them fully swapped. Example: sx = 1 and offset.x = 0.4 give f =
				// 0.4.
				float x = sx * offset.x;
				float y = -sy * offset.y;
				
				SwapTween(candy, neighbour, x + y);
			}
		}
	}

	private void SwapTween(CandyObject a, CandyObject b, float f) {
		a.transform.localPosition = Vector3.Lerp(a.Cell.position, b.Cell.position, f);
		b.transform.localPosition = Vector3.Lerp(a.Cell.position, b.Cell.position, 1-f);
	}

	private void OnMouseUp()
	{
		if (!selected) {
			return;
		}


		candy.UnSelectMe ();		
		
		bool swapped = false;
		
		if (choosen) {
			CandyObject neighbour = candy.GetNeighbour(sx, sy);
			if (neighbour != null) {
				Vector3 offset = GetMouseOffset();
				float x = sx * offset.x;
				float y = -sy * offset.y;
				float f = x + y;
				
				// A release more than 0.1 along the direction attempts the swap; a shorter drag or
				// a rejected swap sends both candies back.
				if (f > 0.1f) {
					swapped = The.gameLogic.Swap (candy, neighbour);
				}
				
				if (!swapped) {
					neighbour.NormalizePosition (null, false, true);
				} else {
					SoundUtils.PlaySound (SoundFxManager.instance.ShiftTheGem, 1f);
				}
			}
		}

		if (!swapped) {
			candy.NormalizePosition (null, false, true);
			The.gameLogic.ResetHintTimer();
			SoundUtils.PlaySound (SoundFxManager.instance.wrongMoveSound, 1);
		}


		
		choosen = false;
		selected = false;
	}
	
	Vector3 GetMousePosition()
	{
		Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Positions are in board-local space, so offsets do not depend on where the board sits on
		// screen.
		mouse = The.gameLogic.Board.InverseTransformPoint (mouse);
		return mouse;
	}
	
	Vector3 GetMouseOffset()
	{
		return GetMousePosition() - originPosition;
	}
}
