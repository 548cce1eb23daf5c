/*
 * Animates one category icon. Set swaps the sprite for a category index, and two coroutines
 * interpolate the position and the scale. Each restarts when called again, so only one move and
 * one resize run at a time. StartMoveMid brings a side icon to the centre in two half-second legs,
 * shrinking then growing to full size. StartMoveSide shrinks the centre icon away, places it on a
 * side with a new category and grows it to 0.75. Awake caches the transform and SpriteRenderer, so
 * it must run before Init.
 */
using System.Collections;
using UnityEngine;

public class CategoryController : MonoBehaviour
{

    public int Index;
    private SpriteRenderer SR;
    
    /// <summary>
    /// These are the same three local positions the manager spawns the icons at, indexed by side 0,
    /// 1 or 2.
    /// </summary>
    private static Vector3[] positions = {new Vector3(-1.2f, 4.6f, 0f), new Vector3(0f, 4.6f, 0f), new Vector3(1.2f, 4.6f, 0f)};
    
    private Coroutine moveRoutine, resizeRoutine;
    private Transform thisT;

    private void Awake()
    {
        thisT = transform;
        SR = GetComponent<SpriteRenderer>();
    }

    public void Init(int catIdx, float scale = 1)
    {
        Set(catIdx);
        SetScale(scale);
    }

    public void BoosterCategoryChange(int idx)
    {
        Set(idx);
        Resize(0, 0.75f);
    }

    private void Set(int categoryIndex)
    {
        Index = categoryIndex;
        SR.sprite = CategoriesManager.CategorySprite(Index);
    }

    private void SetScale(float scale)
    {
        thisT.localScale = Vector3.one * scale;
    }

    public IEnumerator StartMoveMid()
    {
        // This is the midpoint between the current position and the centre; from (-1.2, 4.6) it is
        // (-0.6, 4.6). Converting to Vector2 drops z, which is already 0.
        Vector2 halfPosition = (thisT.localPosition + positions[1]) * 0.5f;

        Move(thisT.localPosition, halfPosition);
        Resize(0.75f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        Move(halfPosition, positions[1]);
        Resize(0.5f, 1f);
    }

    public IEnumerator StartMoveSide(int category, int side)
    {
        // Shrinking always starts from full scale 1, whatever the current scale is.
        Resize(1, 0);
        yield return new WaitForSeconds(0.5f);

        // The icon jumps to the side while it is invisible at scale 0, and only then takes the new
        // sprite and grows.
        thisT.localPosition = positions[side];
        Set(category);
        Resize(0, 0.75f);
    }

    #region Lerp Logic

    private void Move(Vector2 startPos, Vector2 finishPos)
    {
        if (moveRoutine != null)
            StopCoroutine(moveRoutine);

        moveRoutine = StartCoroutine(MoveRoutine(startPos, finishPos));
    }

    private IEnumerator MoveRoutine(Vector2 startPos, Vector2 finishPos)
    {
        // Progress counts down from 1 to 0 at 2 per second, so each lerp lasts about 0.5 s and
        // matches the 0.5 s waits in the move sequences. Lerp(finish, start, progress) therefore
        // runs from start to finish and lands exactly on finish when progress reaches 0.
        for (float progress = 1; progress > 0;)
        {
            progress = Mathf.Max(progress - 2f * Time.deltaTime, 0);
            thisT.localPosition = Vector2.Lerp(finishPos, startPos, progress);
            yield return null;
        }
    }

    private void Resize(float startScale, float finishScale)
    {
        if (resizeRoutine != null)
            StopCoroutine(resizeRoutine);

        resizeRoutine = StartCoroutine(ResizeRoutine(startScale, finishScale));
    }

    private IEnumerator ResizeRoutine(float startScale, float finishScale)
    {
        for (float progress = 1; progress > 0;)
        {
            progress = Mathf.Max(progress - 2f * Time.deltaTime, 0);
            thisT.localScale = Vector3.one * Mathf.Lerp(finishScale, startScale, progress);
            yield return null;
        }
    }

    #endregion
}
