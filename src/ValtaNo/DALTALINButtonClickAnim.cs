/*
 * Gives a UI button a press-and-release scale animation by adding PointerDown, PointerUp and
 * PointerExit entries to the required EventTrigger in Start. Pressing shrinks the target to
 * SmallScale; releasing or leaving plays a bounce to BigScale, back to SmallScale and then to 1.
 * The hasExit flag links the handlers so the bounce plays once per press, even though both
 * PointerUp and PointerExit call UpFunc.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using BelmeRix;

namespace ValtaNo
{
    /// <summary>
    /// button点击动画交互
    /// </summary>
	[RequireComponent(typeof(EventTrigger))]
	public class DALTALINButtonClickAnim : MonoBehaviour 
	{
		[SerializeField]
        private Transform animTransform; //需要缩放的对象

		private Button _button;
        private bool hasExit = true;//是否退出缩放

        void Start()
        {
            //注：缩放对象的pivot需要设为中心
            if (animTransform == null)
            {
                // With no target set in the Inspector, this component's own transform is scaled.
                animTransform = transform;
            }

            _button = GetComponent<Button>();

            EventTrigger eventTrigger = _button.gameObject.GetComponent<EventTrigger>();

            EventTrigger.Entry pDown = new EventTrigger.Entry();
            pDown.eventID = EventTriggerType.PointerDown;
            pDown.callback = new EventTrigger.TriggerEvent();
            pDown.callback.AddListener(DownFunc);
            eventTrigger.triggers.Add(pDown);

            EventTrigger.Entry pUp = new EventTrigger.Entry();
            pUp.eventID = EventTriggerType.PointerUp;
            pUp.callback = new EventTrigger.TriggerEvent();
            pUp.callback.AddListener(UpFunc);
            eventTrigger.triggers.Add(pUp);

			// PointerExit reuses UpFunc, so dragging off the button plays the release at once, and
			// the later PointerUp finds hasExit already true and does nothing.
			EventTrigger.Entry cancelPadding = new EventTrigger.Entry();
			cancelPadding.eventID = EventTriggerType.PointerExit;
			cancelPadding.callback = new EventTrigger.TriggerEvent();
			cancelPadding.callback.AddListener(UpFunc);
			eventTrigger.triggers.Add(cancelPadding);
        }

        private void DownFunc(BaseEventData pointData)
        {
            // A non-interactable button ignores the press and leaves hasExit unchanged, so no
            // release bounce follows.
            if (!_button.interactable)
                return;
            
            hasExit = false;
            animTransform.DOScale(BelmeRixDataSetting.SmallScale, 0.11f);//模拟按钮按下效果
        }

        private void UpFunc(BaseEventData pointData)
        {
            if (!_button.interactable)
                return;
            
            if (!hasExit) //退出了就不要播回弹动画了
            {
                hasExit = true;
                // The bounce runs 0.11 + 0.15 + 0.11 = 0.37 seconds in sequence and always ends at
                // scale 1.
                DOTween.Sequence()
                    .Append(animTransform.DOScale(BelmeRixDataSetting.BigScale, 0.11f))//模拟按钮松开效果，先放大
                    .Append(animTransform.DOScale(BelmeRixDataSetting.SmallScale, 0.15f))//再慢慢回小，避免太突兀
                    .Append(animTransform.DOScale(1f, 0.11f));
            }
		}
	}
}
