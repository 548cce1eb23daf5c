/*
 * Lays five anchored panels around a target UI element: four fill the areas above, right, below
 * and left of it, and the fifth covers the element itself.
 */
using UnityEngine;

public class InvertedMaskManager : MonoBehaviour {

	public RectTransform[] PuzzleRects;
	public Vector2 OffsetMin;
	public Vector2 OffsetMax;

	private CanvasGroup _canvasGroup;

	void Awake () {
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	public void Build (RectTransform targetRect, float alpha = 0) {
		gameObject.SetActive(true);

		_canvasGroup.alpha = alpha;
		Vector3[] corners = new Vector3[4];
		targetRect.GetWorldCorners(corners);
		// Corners 0 and 2 are bottom-left and top-right; in viewport space they become 0..1 values
		// used directly as anchors, padded by the offsets.
		var min = (Vector2)Camera.main.WorldToViewportPoint(corners[0]) + OffsetMin;
		var max = (Vector2)Camera.main.WorldToViewportPoint(corners[2]) + OffsetMax;

		PuzzleRects[0].anchorMin = new Vector2(0, max.y);
		PuzzleRects[1].anchorMin = new Vector2(max.x, min.y);
		PuzzleRects[1].anchorMax = new Vector2(1f, max.y);
		PuzzleRects[2].anchorMax = new Vector2(1f, min.y);
		PuzzleRects[3].anchorMin = new Vector2(0f, min.y);
		PuzzleRects[3].anchorMax = new Vector2(min.x, max.y);
		PuzzleRects[4].anchorMin = min;
		PuzzleRects[4].anchorMax = max;
	}

	public void Hide () {
		gameObject.SetActive(false);
	}

}
