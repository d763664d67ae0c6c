/*
 * Snapping horizontal skin carousel over a ScrollRect. Init enlarges the equipped map, cannon or
 * bullet skin and scrolls to it. Index raises OnIndexChange on every assignment. Positions are
 * normalized, so item i of n children sits at i/(n-1). While dragging, Index steps each time the
 * scroll passes half an item from the anchor startNorPos. On release, a swipe with no step still
 * moves one item. MoveObject lets inertia fade, then MoveToObject eases onto the nearest item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BelmeRix.CNBStoreItem;
using FennoTro;
using UnityEngine.EventSystems;
using DG.Tweening;
using CNBData;

namespace BelmeRix
{
public class CNBScrollContent : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
    private ScrollRect rect;
    private RectTransform content;
    private float startNorPos;
    public SkinType curStore;

	private int index;
	private int moveIndex;
    private int curIndex;//当前已经选择的皮肤
    private float preX;
    private float selectSize = 1.4f;
    private bool isMoving;

    public int Index
    {
        get { return index; }
        set
        {
            index = value;
            if (OnIndexChange != null)
            {
                OnIndexChange();
            }
        }
    }
    public System.Action OnIndexChange;

	public void Init()
    {
        StopAllCoroutines();
		rect = GetComponent<ScrollRect>();
		content = rect.content;

        switch (curStore)
        {
            case SkinType.Map:
                curIndex = CNBSkinManager.Instance.MapConditionDic[CNBDataMananger.Instance.CurrentMapSkinID].Order - 1;//-1 是为了找对应的index
                break;

            case SkinType.Cannon:
                curIndex = CNBSkinManager.Instance.CannonShowInStoreList.FindIndex(s => s == CNBDataMananger.Instance.CurrentCannonSkinID);
                break;

            case SkinType.Bullet:
                curIndex = CNBSkinManager.Instance.BulletConditionDic[CNBDataMananger.Instance.CurrentBulletSkinID].Order - 1;
                break;
        }

        // The equipped item is scaled 1.4x, and only when the content has children.
        if(content.childCount > 0){
            content.GetChild(curIndex).localScale = Vector3.one * selectSize;
        }

        // Forces a layout pass so the normalized position below is applied against the current
        // content size.
        Canvas.ForceUpdateCanvases();
		// Example: item 2 of 5 children gives 2/4 = 0.5.
		rect.horizontalNormalizedPosition = curIndex / (content.childCount - 1.0f);
        Index = curIndex;

		startNorPos = rect.horizontalNormalizedPosition;
	}

    public void OnBeginDrag(PointerEventData eventData)
    {
        preX = eventData.position.x;
        StopAllCoroutines();
        isMoving = false;
    }
        
    public void OnEndDrag(PointerEventData eventData)
    {
        // After overscrolling past either end, the anchor is clamped to that end.
        if (rect.horizontalNormalizedPosition > 1f)
        {
            startNorPos = 1f;
        }
        else if (rect.horizontalNormalizedPosition < 0)
        {
            startNorPos = 0;
        }

        // moveIndex 0 means OnDrag never stepped during this drag. Then a rightward swipe selects
        // the previous item and a leftward one the next, within the list bounds.
        if (moveIndex == 0)
        {
			if (eventData.position.x - preX > 0 && Index > 0)
			{
				Index -= 1;
				startNorPos = Index / (content.childCount - 1.0f);
			}
			else if(eventData.position.x - preX < 0 && Index < content.childCount-1)
			{
				Index += 1;
				startNorPos = Index / (content.childCount - 1.0f);
			}
        }
        moveIndex = 0;

		// Inertia time grows with swipe length. Example: a 300 pixel swipe gives 0.6 s, and
		// anything 500 pixels or more is capped at 1 s.
		float duration = Mathf.Clamp (Mathf.Abs (eventData.position.x - preX) * 0.002f, 0,1);

		StartCoroutine (MoveObject (duration));
    }

	IEnumerator MoveObject(float time){
		float dur = 0;

		float curChildCount = (content.childCount - 1.0f);
		while(dur <= time)
		{
			dur += Time.deltaTime;
			// Deceleration rate falls from 0.03 to 0 over the duration, braking the scroll to a
			// stop. Index tracks the nearest item the whole time.
			rect.decelerationRate = Mathf.Lerp (0.03f, 0f, dur / time);
			Index = Mathf.Clamp(Mathf.RoundToInt (rect.horizontalNormalizedPosition * (curChildCount)),0,(content.childCount - 1));

			yield return null;
		}

		// Truncation picks the item at or left of the position, and the next item wins when the
		// position is more than half an item past it. Example: 4 children (3 gaps) at 0.6 gives 1,
		// and 0.6 - 1/3 = 0.27 exceeds 0.167, so the anchor becomes 2/3.
		int curPreIndex = (int)(curChildCount * rect.horizontalNormalizedPosition);

		if(Mathf.Abs(rect.horizontalNormalizedPosition - curPreIndex/curChildCount) > (0.5f/curChildCount)){
			startNorPos = (curPreIndex + 1)/curChildCount;
		}else{
			startNorPos = curPreIndex/curChildCount;
		}
        // Keeps the anchor inside 0..1 when overscroll pushes curPreIndex + 1 past the last item.
        startNorPos = Mathf.Clamp01(startNorPos);

        Index = Mathf.RoundToInt (startNorPos * curChildCount);
        StartCoroutine(MoveToObject (rect.horizontalNormalizedPosition,startNorPos, 0.45f));
    }

    /// <summary>
    /// Progress raised to the 4th power starts slowly and finishes fast. Mathf.Lerp clamps its
    /// factor, so the last pass, when dur exceeds time, lands exactly on endPos.
    /// </summary>
    IEnumerator MoveToObject(float startPos,float endPos,float time){
        float dur = 0;
        while (dur <= time) {
            dur += Time.deltaTime;
            rect.horizontalNormalizedPosition =  Mathf.Lerp (startPos, endPos, Mathf.Pow (dur / time, 4));

            yield return null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
		// The threshold is half an item. Example: 5 children gives 1/(2*4) = 0.125. Each crossing
		// steps Index once and moves the anchor, so a long drag steps item by item. moveIndex
		// records that a step happened.
		if ((rect.horizontalNormalizedPosition - startNorPos > (1f / ((2f * (content.childCount - 1.0f)))))
            && Index < content.childCount - 1)
        {
            moveIndex++;
			Index++;
			startNorPos = Index / (content.childCount - 1.0f);
		}
        else if (((rect.horizontalNormalizedPosition - startNorPos) < (-1f / (2f * (content.childCount - 1.0f)))) && Index > 0)
        {
            moveIndex++;
			Index--;
			startNorPos = Index / (content.childCount - 1.0f);
		}
    }

    /// <summary>
    /// Eases the scroll onto the current Index in 0.5 s, for when Index has been set from outside a
    /// drag.
    /// </summary>
    public void MoveScroll(){
		startNorPos = Index / (content.childCount - 1.0f);
        StartCoroutine(MoveToObject (rect.horizontalNormalizedPosition,startNorPos, 0.5f));
    }
}
}
