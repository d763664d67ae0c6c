/*
 * Drives the cannon's on-screen parts. CNBGunCarriageModel looks up its Head, WheelContainer and
 * FireEffect children by name in Awake. While firing, it plays a recoil tween on the head and a
 * self-repeating flicker on the fire image. During invincibility it fades the whole cannon in and
 * out through a CanvasGroup. Drag input goes to CNBGunCarriageWheelContainer, which either spins
 * each child like a wheel or, for the Tank type, moves each child around a loop of two straight
 * rows joined by half circles of radius 32.5. StartFire and StopFire share the _inFire flag and
 * the _headAnima sequence, and for tanks AdjustPosition must run before ResetWheelRotation because
 * it records the places that reset restores.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using BelmeRix;
using FennoTro;

namespace BelmeRixGunCarriage
{
    /// <summary>
    /// Holds the child objects found by name and the tween state for the head and the fire effect.
    /// Every public method dereferences objects looked up in Awake, so Awake must already have run.
    /// </summary>
    public class CNBGunCarriageModel : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake with the name-keyed objects returned by
        /// GameUIUtils.CollectAllGameObjects. Indexing it with a name that is absent throws
        /// KeyNotFoundException, so the prefab must provide Head, WheelContainer and FireEffect.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        //头
        private GameObject _head;
        //身体
        private GameObject _body;
        public CNBSkinManager.CannonType CurCannonType;

        //开枪动画
        private Sequence _headAnima = null;
        //轮盘
        private CNBGunCarriageWheelContainer _cnbGunCarriageWheelContainer;
        //开火var
        private bool _inFire;
        //开火的特效
        private GameObject _fireEffectObj;
        //火焰持续动作的一些基本变量
        private List<float> _fireScaleList = new List<float>() { 1f, 0.8f, 0.7f, 0.6f, 0.4f };//火随机大小倍数的列表
        /// <summary>
        /// Captured once in Awake. Each fire step jitters around this point rather than around the
        /// previous jittered one, so offsets never add up beyond ±2.
        /// </summary>
        private Vector3 _fireEffectInitialPosition;//火初始位置
        /// <summary>
        /// Only its x component is read: each fire step scales uniformly to x times a random factor
        /// and then back to x.
        /// </summary>
        private Vector3 _fireEffectInitialScale;//火的初始大小
        //能接收到撞击到砖块的区域
        private Rect _fireAppearPosition = Rect.zero;
        //大炮无敌粒子特效初始位置
        private Vector2 particleMovePos = new Vector2(3000, 3000);
        /// <summary>
        /// Looks up the named children once and records the fire effect's rest position and scale
        /// before any tween changes them. The CanvasGroup added here is the one Invincible later
        /// fetches with GetComponent to fade the whole cannon.
        /// </summary>
        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _head = _allObjects["Head"];
            _cnbGunCarriageWheelContainer = _allObjects["WheelContainer"].GetComponent<CNBGunCarriageWheelContainer>();
            _fireEffectObj = _allObjects["FireEffect"];
            _fireEffectInitialPosition = _fireEffectObj.transform.localPosition;
            _fireEffectInitialScale = _fireEffectObj.transform.localScale;
            gameObject.AddComponent<CanvasGroup>();
        }
     
        /// <summary>
        /// 开始开火
        /// </summary>
        public void StartFire(bool loop)
        {
            // Set before the fire tween starts, because the completion callback in LoadFireAnima
            // reads it to decide whether to schedule another step; StopFire clears it to end that
            // chain.
            _inFire = true;
            HeadAnima(loop);
            FireAnim(loop);
        }

        /// <summary>
        /// 炮台动画
        /// </summary>
        private void HeadAnima(bool loop, Action headToBottom = null)
        {
            // A new sequence is built when none is kept or when a single shot is asked for; only a
            // kept looping sequence is reused, through Restart.
            if (_headAnima == null || !loop)
            {
                // Killing a kept looping sequence first means a single shot that interrupts a loop
                // does not leave two tweens writing the head position at once.
                if (_headAnima != null)
                {
                    _headAnima.Kill();
                }
                RectTransform headTransform = _head.transform as RectTransform;
                // The x is captured here and written back on every step, so only y moves. The
                // sequence takes y to -15 in 0.06 s and back to 0 in 0.06 s, 0.12 s in all.
                Vector2 anchoredPosition = headTransform.anchoredPosition;
                // headToBottom fires when the head reaches -15, between the two halves. StartFire
                // passes none.
                _headAnima = DOTween.Sequence()
                    .Append(DOTween.To(() => { return headTransform.anchoredPosition.y; },
                        v => headTransform.anchoredPosition = new Vector2(anchoredPosition.x, v),
                        -15f, 0.06f).OnComplete(() => { if (headToBottom != null) headToBottom(); }))
                    .Append(DOTween.To(() => { return headTransform.anchoredPosition.y; },
                        v => headTransform.anchoredPosition = new Vector2(anchoredPosition.x, v),
                        0, 0.06f));
                if (loop)
                {
                    _headAnima.SetLoops(-1, LoopType.Yoyo);//动画的无限循环
                }
                else
                {
                    _headAnima.SetLoops(1);
                }
                _headAnima.SetEase(Ease.Linear);
                _headAnima.Play();
                if (!loop)
                {
                    // Clearing the field after a single shot lets that tween finish on its own. It
                    // also makes the next call build a fresh sequence instead of restarting a
                    // one-shot one.
                    _headAnima = null;
                }
            }
            else
            {
                // Restart replays the kept looping sequence from its start, which also resumes it
                // after StopFire has paused it.
                _headAnima.Restart();
            }
        }
        /// <summary>
        /// 炮台开火动作
        /// </summary>
        private void FireAnim(bool loop)
        {
            // The effect is switched on here and hidden again only by StopFire. A single
            // non-looping shot leaves it active, though faded to zero alpha by its last step.
            _fireEffectObj.SetActive(true);
            var fireEffect = _fireEffectObj.GetComponent<Image>();
            LoadFireAnima(loop, _fireEffectObj, fireEffect);
        }
        /// <summary>
        /// 炮台的火里面随机的粒子动画
        /// </summary>
        /// <param name="loop"></param>
        /// <param name="obj"></param>
        /// <param name="fireEffect"></param>
        private void LoadFireAnima(bool loop, GameObject obj, Image fireEffect)
        {
            //先随机位置和角度，然后开始动作
            obj.transform.localPosition = _fireEffectInitialPosition + new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f));
            // Adding 180 degrees about y on every step mirrors the image on alternate steps.
            obj.transform.localEulerAngles += new Vector3(0, 180f, 0);
            // One step lasts 0.06 s. First the flame scales to the rest x scale times a factor
            // from _fireScaleList while fading in over 0.03 s, then it returns to the rest scale
            // while fading out over 0.03 s. Random.Range with int bounds excludes the upper bound,
            // so any of the five factors can be drawn; for example 0.6 gives 0.6 times the rest
            // scale.
            DOTween.Sequence()
            .Append(
                obj.transform.DOScale(_fireEffectInitialScale.x * _fireScaleList[UnityEngine.Random.Range(0, _fireScaleList.Count)], 0.03f))
            .Join(
                fireEffect.DOFade(1, 0.03f))
            .Append(
                obj.transform.DOScale(_fireEffectInitialScale.x, 0.03f))
            .Join(
                fireEffect.DOFade(0, 0.03f)).SetAutoKill(true).OnComplete(() =>
                {
                    // Each finished step schedules the next by recursion only while looping and
                    // still firing, so clearing _inFire ends the chain once the step in flight
                    // completes.
                    if (loop && _inFire)
                    {
                        LoadFireAnima(loop, obj, fireEffect);
                    }
                });
        }
        /// <summary>
        /// 停止开火
        /// </summary>
        public void StopFire()
        {
            // Cleared first so that a step already in flight does not schedule another when it
            // completes.
            _inFire = false;
            //一些动画的初始化
            DOTween.Kill(_allObjects["FireEffect"], false);
            DOTween.Kill(_allObjects["FireEffect"].GetComponent<Image>(), false);
            _allObjects["FireEffect"].SetActive(false);
            // Pausing rather than killing keeps the looping sequence in _headAnima, so the next
            // looping StartFire can Restart it. The head is then put back at the anchored origin.
            DOTween.Kill(_head, false);
            // _headAnima is only set after a looping StartFire.
            if (_headAnima != null) _headAnima.Pause();
            (_head.transform as RectTransform).anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Sets the head Image colour at once, or hands the change to a coroutine from
        /// BelmeRixController.Instance. That coroutine runs on this component, so it stops if this
        /// object is deactivated or destroyed.
        /// </summary>
        public void ChangeGunCarriageColor(Color changeColor, bool needChangeImmediately = true)
        {
            if (needChangeImmediately)
            {
                _head.GetComponent<Image>().color = changeColor;    
            }
            else
            {
                StartCoroutine(BelmeRixController.Instance.TargetColorTwinkle(_head.GetComponent<Image>(), changeColor));
            }
            
        }

        /// <summary>
        /// 无敌的时候闪烁
        /// </summary>
        /// <param name="end"></param>
        public void Invincible(Action end)
        {
            // The fade works on the CanvasGroup added in Awake, so it covers every child of the
            // cannon at once. end runs after the flashing has been stopped.
            StartCoroutine(GunCarriageFlash(GetComponent<CanvasGroup>(), end));
        }

        /// <summary>
        /// 复活后，大炮闪烁
        /// </summary>
        /// <returns></returns>
        IEnumerator GunCarriageFlash(CanvasGroup target, Action end)
        {
            // This branch also hides LeftParticle and RightParticle while the cannon is faded out.
            // Only LeftParticle is checked, so a prefab that has it must also have RightParticle.
            if (_allObjects.ContainsKey("LeftParticle"))
            {

                var LeftParticle = _allObjects["LeftParticle"].transform;
                var RightParticle = _allObjects["RightParticle"].transform;
                // Rest positions are captured before flashing so they can be put back both inside
                // each cycle and after the flashing is cut short.
                var LeftPos = LeftParticle.localPosition;
                var RightPos = RightParticle.localPosition;
                // One cycle is alpha 0 at once, a 0.15 s wait, alpha 1 at once, then a 0.1 s wait,
                // so 0.25 s; 16 loops give at most 4 s of flashing. SetUpdate(true) runs it on
                // unscaled time, so it keeps going while Time.timeScale is 0.
                Sequence tweener = DOTween.Sequence().Append(
                    target.DOFade(0, 0f))
                    .AppendCallback(()=>{
                        LeftParticle.localPosition = particleMovePos;
                        RightParticle.localPosition = particleMovePos;
                        })
                    .AppendInterval(0.15f).Append(
                    target.DOFade(1, 0f))
                    .AppendCallback(()=>{
                        LeftParticle.localPosition = LeftPos;
                        RightParticle.localPosition = RightPos;
                    })
                    .AppendInterval(0.1f)
                    .SetLoops(16).SetUpdate(true).SetAutoKill(true);
                // Real time is awaited to match the unscaled tween. If the setting is shorter than
                // 4 s the flashing is cut mid-cycle; if it is longer, the cannon stays visible for
                // the rest of the wait.
                yield return new WaitForSecondsRealtime(BelmeRixDataSetting.AfterGameRevivalGunCarriageInvincibleTime);
                // The sequence can be stopped in either half of a cycle, so alpha and particle
                // positions are forced back to their visible state.
                tweener.Pause();
                target.DOFade(1, 0);
                LeftParticle.localPosition = LeftPos;
                RightParticle.localPosition = RightPos;
                
            }
            else
            {
                // Same 0.25 s cycle, run 16 times, without the particles.
                Sequence tweener = DOTween.Sequence().Append(
                        target.DOFade(0, 0))
                    .AppendInterval(0.15f).Append(
                        target.DOFade(1, 0))
                    .AppendInterval(0.1f)
                    .SetLoops(16).SetUpdate(true).SetAutoKill(true);
                yield return new WaitForSecondsRealtime(BelmeRixDataSetting.AfterGameRevivalGunCarriageInvincibleTime);
                tweener.Pause();
                target.DOFade(1, 0);
            }

            // end is invoked once, after the wait, in either branch; a null end is skipped.
            end?.Invoke();
        }

        /// <summary>
        /// Only re-applies the wheel container's layout through AdjustPosition, which for tanks
        /// also records the places ResetWheelRotation restores.
        /// </summary>
        public void ChangeSkin()
        {
            _cnbGunCarriageWheelContainer.AdjustPosition();
        }

        /// <summary>
        /// 拖拽的时候，变成输送带移动
        /// </summary>
        /// <param name="deltaDistance"></param>
        /// <param name="needSmooth"></param>
        public void DragMove(float deltaDistance, bool needSmooth)
        {
            // GetComponent in Awake yields null when WheelContainer lacks the component, and this
            // check skips the move in that case.
            if (_cnbGunCarriageWheelContainer != null)
            {
                _cnbGunCarriageWheelContainer.Move(deltaDistance, needSmooth);
            }
        }

        /// <summary>
        /// Puts wheels back to no rotation, or tank pieces back to the places recorded by
        /// AdjustPosition.
        /// </summary>
        public void ResetWheelRotation()
        {
            if (_cnbGunCarriageWheelContainer != null)
            {
                _cnbGunCarriageWheelContainer.ResetWheelRotation();
            }
        }

        /// <summary>
        /// 设置无敌粒子朝向
        /// </summary>
        /// <param name="multiple"></param>
        public void SetLeftParticleScale(int multiple)
        {
            // Multiplies the current scale, so repeated calls compound. A multiple of -1 mirrors
            // the particle and a second -1 mirrors it back, while 0 leaves it at zero scale for
            // every later call.
            var leftParticle = _allObjects["LeftParticle"].transform;
            leftParticle.localScale *= multiple;
        }
    }


    /// <summary>
    /// 炮台轮子的容器
    /// </summary>
    public class CNBGunCarriageWheelContainer : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        
        /// <summary>
        /// Chooses the layout: Tank moves the children around a track loop, and any other type
        /// spins them as wheels. It must be set before AdjustPosition, Move and ResetWheelRotation,
        /// which all branch on it.
        /// </summary>
        public CNBSkinManager.CannonType CurCannonType;

        /// <summary>
        /// Update eases _newAngle toward _targetAngle only while _needRotateSmooth is set and the
        /// two differ by more than 1 degree.
        /// </summary>
        private float _newAngle;
        /// <summary>
        /// Target angle for smooth rotation.
        /// </summary>
        private float _targetAngle;
        /// <summary>
        /// SmoothDamp's running velocity, carried between frames by ref.
        /// </summary>
        private float _curVelocity;
        /// <summary>
        /// Rough time in seconds that SmoothDamp takes to close the gap.
        /// </summary>
        private float _smoothTime = 0.4f;
        private bool _needRotateSmooth;

        /// <summary>
        /// Holds one entry per tank child: anchored x and y in x and y, and the local z rotation in
        /// z. AdjustPosition records it and ResetWheelRotation reads it back by index; it stays
        /// null until AdjustPosition runs for a Tank.
        /// </summary>
        private Vector3[] trackOPosition;
        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
        }

        public void AdjustPosition()
        {
            // For wheels, each child whose pivot is off centre gets a centred pivot and is placed
            // at half its width on both axes, so it spins about its middle. Children already
            // centred are left alone, so calling this again changes nothing.
            if (CurCannonType != CNBSkinManager.CannonType.Tank)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    var trackChild = transform.GetChild(i) as RectTransform;
                    if (trackChild.pivot != new Vector2(0.5f, 0.5f))
                    {
                        trackChild.pivot = new Vector2(0.5f, 0.5f);
                        var size = trackChild.rect.size;
                        trackChild.anchoredPosition = new Vector2(size.x / 2, size.x / 2);
                    }
                }
            }
            else
            {
                // For tanks, snapshots each child's starting place so ResetWheelRotation can
                // restore the loop. The array is indexed by child position, so the child count
                // must not change before that reset.
                trackOPosition = new Vector3[transform.childCount];
                for (int i = 0; i < transform.childCount; i++)
                {
                    var trackChild = transform.GetChild(i) as RectTransform;
                    trackOPosition[i] = new Vector3(trackChild.anchoredPosition.x,trackChild.anchoredPosition.y,trackChild.localEulerAngles.z);
                }
            }

        }
        
        public void Move(float deltaDistance, bool needSmooth)
        {
            if(CurCannonType!= CNBSkinManager.CannonType.Tank)
                WheelMove(deltaDistance, needSmooth);
            else
                TrackMove(deltaDistance);
        }
        
        private void WheelMove(float deltaDistance, bool needSmooth)
        {
            _needRotateSmooth = needSmooth;
            if (needSmooth)
            {
                var trackChild = transform.GetChild(0);
            
                // Distance over circumference (π times width) gives turns, and times 360 gives
                // degrees. For example, a 10 unit drag on a 40 wide wheel gives 10*360/(π*40) ≈
                // 28.6 degrees. Only child 0 is measured, so in the smooth path every wheel
                // follows its size.
                var angle = deltaDistance * 360 / (Mathf.PI * (trackChild.transform as RectTransform).sizeDelta.x);
                // The target is the current angle minus that turn, and Update then eases toward
                // it.
                _targetAngle = trackChild.transform.localEulerAngles.z - angle; 
                _newAngle = trackChild.transform.localEulerAngles.z;
            }
            else
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    var trackChild = transform.GetChild(i);
                
                    var angle = deltaDistance * 360 / (Mathf.PI * (trackChild.transform as RectTransform).sizeDelta.x);
                    // Each wheel tweens over one frame's time to its current angle minus the turn
                    // cast to int, so the fraction is dropped. For example, 2.86 degrees turns 2,
                    // and a turn under 1 degree turns none.
                    trackChild.transform.DOLocalRotate(trackChild.transform.localEulerAngles - new Vector3(0, 0, (int)(angle)), Time.deltaTime, RotateMode.Fast);
                }
            }
        }

        /// <summary>
        /// 轨道的移动
        /// </summary>
        /// <param name="deltaDistance"></param>
        private void TrackMove(float deltaDistance)
        {
            // A zero drag leaves every piece in place.
            if(deltaDistance==0)
                return;
            // The step is halved and capped at 2.5 in either direction: 3 becomes 1.5, 8 becomes
            // 2.5 and -8 becomes -2.5. At most 2.5 per call means a piece can cross at most one
            // row-to-arc join per call, which is all the branches below handle.
            if (deltaDistance>0)
            {
                deltaDistance = (deltaDistance>5)? 2.5f : deltaDistance / 2f;
            }
            else
            {
                deltaDistance = (deltaDistance<-5)? -2.5f : deltaDistance / 2f;
            }
            // The loop is a bottom row at y -82.5 and a top row at y -17.5, both spanning x -42.5
            // to 42.5, joined by half circles of radius 32.5 centred at (±42.5, -50). The bottom
            // row moves opposite to the drag and the top row moves with it. The row tests compare
            // y exactly, so only pieces snapped to those exact values count as being on a row.
            for (int i = 0; i < transform.childCount; i++)
            {
                var target = transform.GetChild(i);
                // A piece stays on its row while its new x would still be within ±42.5.
                if ((target.localPosition.y == -82.5f && Mathf.Abs(target.localPosition.x-deltaDistance)<=42.5f) ||
                    (target.localPosition.y == -17.5f && Mathf.Abs(target.localPosition.x + deltaDistance) <=42.5f))
                {
                    if (target.localPosition.y == -82.5f)
                    {
                        TrackMoveX(target, -deltaDistance);
                    }
                    else if (target.localPosition.y == -17.5f)
                    {
                        TrackMoveX(target, deltaDistance);
                    }
                }
                else if(deltaDistance<0)//向左移动
                {
                    if (target.localPosition.y == -82.5f)
                    {
                        // This is the overshoot past the right end. For example, x 41 with a step
                        // of -2.5 gives 41 + 2.5 - 42.5 = 1, so the piece starts 1 unit round the
                        // right arc, measured from its bottom.
                        float tr_deltaTemp = target.localPosition.x - deltaDistance - 42.5f;
                        TrackRotateR(target, tr_deltaTemp, 0);
                    }
                    else if(target.localPosition.x >= 42.5f)
                    {
                        // Adds the arc already run (z degrees at radius 32.5) and this step, then
                        // subtracts 102.10176, which is π × 32.5, the length of a half circle.
                        // Zero or more means the piece has passed the top, so it is snapped onto
                        // the top row that far in from x 42.5, turned to 180.
                        float Remainder = target.localEulerAngles.z* Mathf.PI * 32.5f / 180f - deltaDistance-102.10176f;
                        if (Remainder >= 0)
                        {
                            target.DOLocalRotate(new Vector3(0,0,180f), 0);
                            target.DOLocalMove(new Vector3(42.5f - Remainder, -17.5f, 0), 0);
                        }
                        else
                        {
                            // Otherwise the piece moves on along the right arc from its current
                            // angle.
                            TrackRotateR(target, -deltaDistance, target.localEulerAngles.z);
                        }
                    }
                    else if (target.localPosition.y == -17.5f)
                    {
                        // Overshoot past the left end of the top row, negated into a positive arc
                        // length measured from the top of the left arc.
                        float tr_deltaTemp = target.localPosition.x + deltaDistance + 42.5f;
                        TrackRotateL(target, -tr_deltaTemp, 0,true);
                    }
                    else if (target.localPosition.x <= -42.5f)
                    {
                        // On the left arc z counts up from 180, so z - 180 is the angle already
                        // turned. The same half-circle test snaps the piece onto the bottom row at
                        // x -42.5 plus the remainder, with rotation 0.
                        float Remainder = (target.localEulerAngles.z-180) * Mathf.PI * 32.5f / 180f - deltaDistance -102.10176f;
                        if (Remainder >= 0)
                        {
                            target.DOLocalRotate(new Vector3(0, 0, 0), 0);
                            target.DOLocalMove(new Vector3(-42.5f+Remainder, - 82.5f, 0), 0);
                        }
                        else
                        {
                            TrackRotateL(target, -deltaDistance, target.localEulerAngles.z-180,true);
                        }
                    }
                }
                else//向右移动
                {
                    if (target.localPosition.y == -82.5f)
                    {
                        // Overshoot past the left end of the bottom row. For example, x -41 with a
                        // step of 2.5 gives 41 + 2.5 - 42.5 = 1 unit onto the left arc, measured
                        // from its bottom.
                        float tr_deltaTemp = -target.localPosition.x + deltaDistance -42.5f;
                        TrackRotateL(target, tr_deltaTemp, 0);
                    }
                    else if (target.localPosition.x >= 42.5f)
                    {
                        // On the right arc entered from the top, rotation counts down from 180, so
                        // 180 - z is the angle turned. Reaching a half circle snaps the piece onto
                        // the bottom row at 42.5 minus the remainder, with rotation 0.
                        float Remainder = (180-target.localEulerAngles.z) * Mathf.PI * 32.5f / 180f + deltaDistance-102.10176f;
                        if (Remainder >= 0)
                        {
                            target.DOLocalRotate(new Vector3(0, 0, 0), 0);
                            target.DOLocalMove(new Vector3(42.5f - Remainder, -82.5f, 0), 0);
                        }
                        else
                        {
                            TrackRotateR(target, deltaDistance, target.localEulerAngles.z - 180,true);
                        }
                        
                    }
                    else if (target.localPosition.y == -17.5)
                    {
                        // Overshoot past the right end of the top row, measured from the top of
                        // the right arc.
                        float tr_deltaTemp =  target.localPosition.x + deltaDistance -42.5f;
                        TrackRotateR(target, tr_deltaTemp, 0,true);
                    }
                    else if (target.localPosition.x <= -42.5f)
                    {
                        // Pieces on the left arc entered from the bottom carry a negative
                        // rotation, which localEulerAngles.z reports as 360 minus it, so 360 - z
                        // is the angle turned. The constant is π × 32.5 written with more digits.
                        var Remainder = (float)((360-target.localEulerAngles.z) * Mathf.PI * 32.5f / 180f + deltaDistance-102.10176124166827);
                        if (Remainder >= 0)
                        {
                            target.DOLocalRotate(new Vector3(0, 0, 180f), 0);
                            target.DOLocalMove(new Vector3(-42.5f+Remainder, -17.5f, 0), 0);
                        }
                        else
                        {
                            // Passing z in unchanged still lands correctly, because sine and
                            // cosine repeat every full turn.
                            TrackRotateL(target, deltaDistance, target.localEulerAngles.z);
                        }
                        
                    }
                    
                }
            }    
            
        }

        /// <summary>
        /// 与之方向相反
        /// </summary>
        /// <param name="target"></param>
        /// <param name="deltaDistance"></param>
        private void TrackMoveX(Transform target, float deltaDistance)
        {
            // Shifts x by the signed delta with a zero-duration tween. TrackMove passes the
            // negated step for the bottom row.
            target.DOLocalMoveX(target.localPosition.x+ deltaDistance, 0);
        }

        /// <summary>
        /// 向右移
        /// </summary>
        /// <param name="target"></param>
        /// <param name="deltaDistance"></param>
        /// <param name="oAngel"></param>
        /// <param name="updown"></param>
        private void TrackRotateR(Transform target, float deltaDistance, float oAngel, bool updown = false)
        {
            // Places a piece on the right half circle centred at (42.5, -50) with radius 32.5. The
            // angle in radians is arc length / 32.5 plus or minus the start angle oAngel in
            // degrees. With updown false the angle is measured from the bottom (0 at (42.5,
            // -82.5)), and with updown true from the top (0 at (42.5, -17.5), rotation 180 minus
            // the angle). For example, arc 1 and oAngel 0 give 0.0308 rad, X ≈ 43.5, Y ≈ -82.48
            // and a rotation of about 1.76 degrees.
            float angelPi;
            if (!updown)
            {
                angelPi = deltaDistance / 32.5f + oAngel / 360f * 2 * Mathf.PI;
            }
            else
            {
                angelPi = deltaDistance / 32.5f - oAngel / 360f * 2 * Mathf.PI;
            }
            float X = Mathf.Sin(angelPi) * 32.5f+42.5f;
            float Y;
            if (!updown)
            {
                Y = -Mathf.Cos(angelPi) * 32.5f - 50;//加50的y，是因为本身在-50，半径是32.5。
            }
            else
            {
                Y = Mathf.Cos(angelPi) * 32.5f - 50;
            }
            if (!updown)
                target.DOLocalRotate(new Vector3(0, 0, angelPi * 360f/(2 * Mathf.PI)), 0);
            else
                target.DOLocalRotate(new Vector3(0, 0, 180- angelPi * 360 / (2 * Mathf.PI)), 0);
            target.DOLocalMove(new Vector3(X, Y, 0), 0);
        }
        /// <summary>
        /// 向左移
        /// </summary>
        /// <param name="target"></param>
        /// <param name="deltaDistance"></param>
        /// <param name="oAngel"></param>
        /// <param name="updown"></param>
        private void TrackRotateL(Transform target, float deltaDistance, float oAngel, bool updown = false)
        {
            // Mirror of TrackRotateR on the left half circle centred at (-42.5, -50). Using -sin
            // puts angle 0 at (-42.5, -82.5) when measured from the bottom and at (-42.5, -17.5)
            // from the top. The rotation is minus the angle from the bottom and 180 plus the angle
            // from the top.
            float angelPi;
            if (!updown)
            {
                angelPi = deltaDistance / 32.5f - oAngel / 360f * 2 * Mathf.PI;
            }
            else
            {
                angelPi = deltaDistance / 32.5f + oAngel / 360f * 2 * Mathf.PI;
            }
            float X = -Mathf.Sin(angelPi) * 32.5f-42.5f;
            float Y;
            if (!updown)
            {
                Y = -Mathf.Cos(angelPi) * 32.5f - 50;//加50的y，是因为本身在-50，半径是32.5。
            }
            else
            {
                Y = Mathf.Cos(angelPi) * 32.5f - 50;//加50的y，是因为本身在-50，半径是32.5。
            }
            if (!updown)
                target.DOLocalRotate(new Vector3(0, 0, -angelPi * 360 / (2 * Mathf.PI)), 0);
            else
                target.DOLocalRotate(new Vector3(0, 0, 180 + angelPi * 360 / (2 * Mathf.PI)), 0);
            target.DOLocalMove(new Vector3(X, Y, 0), 0);
        }

        /// <summary>
        /// 改皮肤
        /// </summary>
        /// <param name="sprite"></param>
        public void ChangeSkin(Sprite sprite)
        {
            // Gives every child the same sprite, so each child must carry an Image.
            for (int i = 0; i < transform.childCount; i++)
            {
                var trackChild = transform.GetChild(i);
                trackChild.GetComponent<Image>().sprite = sprite;
            }
        }

        private void Update()
        {
            // While smoothing, _newAngle eases toward _targetAngle each frame, and each child
            // turns about its own z by _newAngle times the frame time. This stops once the two are
            // within 1 degree, or when a non-smooth Move clears _needRotateSmooth.
            if (_needRotateSmooth && System.Math.Abs(_newAngle - _targetAngle) > 1f)
            {
                _newAngle = Mathf.SmoothDamp(_newAngle, _targetAngle, ref _curVelocity, _smoothTime);
                for (int i = 0; i < transform.childCount; i++)
                {
                    var trackChild = transform.GetChild(i);
                    trackChild.transform.Rotate(new Vector3(0, 0, _newAngle) * Time.deltaTime, Space.Self);
                }
            }
        }

        public void ResetWheelRotation()
        {
            if (CurCannonType != CNBSkinManager.CannonType.Tank)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).localRotation = Quaternion.identity;
                }    
            }
            else
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    var trackChild = transform.GetChild(i) as RectTransform;
                    // The Vector3 converts to Vector2 here, dropping z, which the next line
                    // applies as the rotation instead.
                    trackChild.anchoredPosition = trackOPosition[i];
                    trackChild.localEulerAngles =new Vector3(0,0, trackOPosition[i].z);
                }
            }
          
        }
    }
}
