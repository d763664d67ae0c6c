/*
 * Progress-bar tweens built on DOTween: one fills an Image from empty to full, the other resizes a
 * RectTransform between two sizes, and each calls an optional callback when done.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ZalleZa
{
    public static class CNBProgressBarAnimationUtil
    {
        /// <summary>
        /// 需要图片对象 img，设置动画的时间 time
        /// 进度条都是从最左边显示生成进度条
        /// 直接在外部给图片对象 img 赋值即可
        /// 动画播放完成之后可执行传入的回调函数 afterFinish
        /// </summary>
        /// <param name="img"></param>
        /// <param name="time"></param>
        public static void ProgressAnimation(Image img, float time, Action afterFinish = null)
        {
            // Resetting to 0 first discards any earlier fill, so the bar animates from 0 to 1 over
            // time seconds; unlike ProgressAnimationSetValue, this sets no update type.
            img.fillAmount = 0.0f;
            DOTween.Sequence().Append(DOTween.To(() => img.fillAmount,
                x => { img.fillAmount = x; }, 1, time)).AppendCallback(() =>
            {
                if (afterFinish != null)
                {
                    afterFinish();
                }
            });
        }
        
        /// <summary>
        /// 需要图片对象img,设置动画的初始宽高，结束时的宽高 和动画时间 time 
        /// 该方法不改变原坐标
        /// 动画播放完成之后可执行传入的回调函数 afterFinish
        /// </summary>
        /// <param name="img"></param>
        /// <param name="end"></param>
        /// <param name="time"></param>
        public static void ProgressAnimationSetValue(RectTransform img, Vector2 start ,Vector2 end, float time , Action afterFinish = null)
        {
            // Jumps to start first; the size changes linearly, so halfway through time it is the
            // midpoint of start and end.
            img.sizeDelta = start;
            DOTween.Sequence().Append(img.DOSizeDelta(end, time).SetEase(Ease.Linear))
                .AppendCallback(()=>{
                    if (afterFinish != null)
                    {
                        afterFinish();
                    }
                }).SetAutoKill(true).SetUpdate(true);   //无论游戏是否在暂停状态下，都生效
        }
        
        
        
    }
}
