/*
 * Drives the sitting cat's idle face. After Start, the eyes glance one radius in a random
 * direction over 0.5 s, hold for 2 s and return over 0.5 s. After 7 s the cycle repeats, and the
 * eyebrow animation plays on every second glance. AnimateQuate plays the mouth animation and a
 * meow.
 */
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;

public class CatSitController : MonoBehaviour
{
	[SerializeField] private Transform _eyes;
    [SerializeField] private Animation _mouthAnim;
    [SerializeField] private Animation _eyebrownAnim;
    [SerializeField] private Transform _eyeEndPoint;

    private Vector2 _eyeStartPos;
    private float _eyeRadius;

    private int eyesMoved = 0;

    // Use this for initialization
    private void Start()
    {
        _eyeStartPos = _eyes.localPosition;
        // The glance length is the distance from the rest position to the end point.
        _eyeRadius = Vector2.Distance(_eyes.localPosition, _eyeEndPoint.localPosition);

        MoveEyesSomeWhere();
    }

    public void AnimateQuate()
    {
        _mouthAnim.Play();
        
        SoundsManager.Instance.PlaySound("Meow");
    }

    private void MoveEyesSomeWhere()
    {
        // eyesMoved grows only after each return, so the eyebrows play on cycles 0, 2, 4 and so
        // on.
        if (eyesMoved % 2 == 0)
        {
            _eyebrownAnim.Play();
        }

        // Integer Random.Range excludes its maximum, so the angle runs from 0 to 358 degrees.
        float angle = Random.Range(0, 359) * Mathf.Deg2Rad;

        // The offset is taken from the current position, which is the rest position, because each
        // cycle snaps back there before the next one starts.
        Vector2 newPos = new Vector2(Mathf.Cos(angle) * _eyeRadius + _eyes.localPosition.x, Mathf.Sin(angle) * _eyeRadius + _eyes.localPosition.y);

        MonoSingleton<TransformationManager>.Instance.Move(_eyes, _eyes.localPosition, newPos, 0.5f,
            () => { MonoSingleton<TimerManager>.Instance.AddTimeout(2.0f, MoveEyesBack); });
    }

    private void MoveEyesBack()
    {
        MonoSingleton<TransformationManager>.Instance.Move(_eyes, _eyes.localPosition, _eyeStartPos, 0.5f,
             () => {
                 eyesMoved++;
                 MonoSingleton<TimerManager>.Instance.AddTimeout(7.0f, MoveEyesSomeWhere);
             });
    }
}
