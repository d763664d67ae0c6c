/*
 * Turns touch input into smooth horizontal motion of the cannon. Drags, finger-downs and outside
 * MoveGunCarriage calls only set a clamped target x and a smoothing time, and Update eases the
 * transform toward that target with SmoothDamp. Awake adds its own drag, finger-down and finger-up
 * detectors and works out the visible width in design units. Each frame's change in x is sent as a
 * DragMove delta. It goes to the holder on the same object if there is one, otherwise to the
 * CNBGunCarriage singleton.
 */
using UnityEngine;
using CNBData;
using DG.Tweening;

namespace BelmeRix
{
public class CNBGunCarriageMoveController : BelmeRixBaseObject
{
    private float _width;
    private float _curVelocity;
    private float _adjustParam;
    private float _borderLimitX;
    private float _targetPositionX;
    private float _smoothTime;
    private Transform _transform;
    private CNBGunCarriageHolder _holder;

    Vector3 gunPos;

    private bool _ignoreGameStatus;
    private bool _ignoreTimeScale;

    void Awake()
    {
        var dragRecognizer = gameObject.AddComponent<DragRecognizer>();
        dragRecognizer.EventMessageTarget = gameObject;
        var fingerDownDetector = gameObject.AddComponent<FingerDownDetector>();
        fingerDownDetector.MessageTarget = gameObject;
        var fingerUpDetector = gameObject.AddComponent<FingerUpDetector>();
        fingerUpDetector.MessageTarget = gameObject;

        _transform = transform;
        _holder = GetComponent<CNBGunCarriageHolder>();

        // Example: design height 1920 on a 1080x2340 screen gives designScale 1.21875. Then _width
        // is about 886 design units, _adjustParam about 0.82 units per pixel, and _borderLimitX
        // about 443.
        float designScale = Screen.height / WindowManager.GetDesignResolution().y;
        _width = Screen.width / designScale;
        _adjustParam = _width / Screen.width;
        _borderLimitX = _width / 2 - 0;
    }

    /// <summary>
    /// 拖动事件
    /// </summary>
    public void OnDrag(DragGesture gesture)
    {
        if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.UpGrade || BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming)
        {
            var position = gesture.Position;
            MoveGunCarriage(position.x, true);
        }
    }

    public void OnFingerDown(FingerDownEvent downEvent)
    {
        if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming)
        {
            // Touches in the top 10% of the screen don't move the cannon.
            if (downEvent.Finger.Position.y > Screen.height * 0.9f)
            {
                return;
            }
            var position = downEvent.Finger.Position;
            // A tap uses the slower 0.12 s smoothing, while drags use 0.012 s, so a tap glides and
            // a drag follows the finger closely.
            MoveGunCarriage(position.x, false);
        }
    }

    public void OnFingerUp(FingerUpEvent upEvent)
    {
        if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming)
        {
            float currentPositionX = _transform.localPosition.x;
            float adjustParam = 5f;
            // On release, the target becomes 5 units past the current x in the direction of
            // travel. The cannon stops shortly instead of finishing the rest of the move. Example:
            // at x 100 heading for 40, the target becomes 95.
            _targetPositionX = currentPositionX > _targetPositionX ? currentPositionX - adjustParam : currentPositionX + adjustParam;
        }
    }

    public void MoveGunCarriage(float positionX, bool moveImmediately = true, bool ignoreGameStatus = false, bool isLocalPosition = false, bool ignoreTimeScale = false)
    {
        if (!isLocalPosition)
        {
            // Maps screen pixels to local x centred on zero. With the example numbers, pixel 0
            // gives -443 and pixel 1080 gives about 443.
            positionX = positionX * _adjustParam - _width / 2f;
        }
        // These flags persist until the next call. ignoreGameStatus true keeps Update moving in
        // any status until an OnDrag or OnFingerDown call resets it to false.
        _ignoreTimeScale = ignoreTimeScale;
        _ignoreGameStatus = ignoreGameStatus;
        // Clamps the target to plus or minus half the visible width.
        if (positionX <= -_borderLimitX)
        {
            positionX = -_borderLimitX;
        } 
        else if (positionX >= _borderLimitX)
        {
            positionX = _borderLimitX;
        }

        if (moveImmediately)
        {
            _smoothTime = 0.012f;
        }
        else
        {
            _smoothTime = 0.12f;
        }
        _targetPositionX = positionX;
    }

    void Update()
    {
        if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.UpGrade || BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming || _ignoreGameStatus)
        {
            // A fixed 0.015 s step keeps the easing at normal speed while timeScale is lowered, as
            // in the guide's 0.11 slowdown.
            float deltaTime = _ignoreTimeScale ? 0.015f : Time.deltaTime;
            float currentPositionX = _transform.localPosition.x;
            // _curVelocity carries over between frames as SmoothDamp requires. Infinity removes
            // any speed cap.
            float newPositionX = Mathf.SmoothDamp(currentPositionX, _targetPositionX, ref _curVelocity, _smoothTime, Mathf.Infinity, deltaTime);
            _transform.DOLocalMoveX(newPositionX, deltaTime);
            if (_holder != null)
            {
                // Example: moving from x 100 to 104 passes a delta of 4.
                _holder.DragMove(newPositionX - currentPositionX, false);
            }
            else
            {
                CNBGunCarriage.Instance.DragMove(newPositionX - currentPositionX, false);
            }
        }
    }
}
}
