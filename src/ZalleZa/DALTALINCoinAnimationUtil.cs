/*
 * Coin and diamond feedback effects for the UI, built on DOTween and prefabs loaded through
 * AssetUtils. MoveCoinAni spawns a burst of coin or diamond objects that scatter around their
 * parent, fly to a target and report each arrival. BlastParticleEffect spawns a pair of particle
 * objects and destroys them after two seconds. MoveCoinAni raises the mask through CNBMaskUtil
 * before animating and closes it only after the last object lands.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ZalleZa
{
    public static class CNBCoinAnimationUtil
    {

        private const string coinPrefabPath = "BelmeRixCoinCollection";

        private const string diamondPrefabPath = "DALTALINDiamondAnimationPre";

        private const string BlastCoinPath = "CoinDiamondAnimation/DALTALINBlastCoinEffect";
        private const string AddCoinPath = "CoinDiamondAnimation/DALTALINAddCoinEffect";
        private const string BlastDiamondPath = "CoinDiamondAnimation/DALTALINBlastDiamondEffect";
        private const string AddDiamondPath = "CoinDiamondAnimation/DALTALINAddDiamondEffect";
        
        /// <summary>
        /// Passed to every spawned coin through SetOfflineCoin; diamonds do not receive it.
        /// </summary>
        private static readonly Vector2 coinSize = new Vector2(60,60);


        public static void MoveCoinAni(int coinNum, Transform creatCoinTransform,Vector3 startPos, Vector3 endPos, Action eachAddCoin, Action afterFinishAni, AnimationType type = AnimationType.coin)
        {
            CNBMaskUtil.ShowMask();
            // Counts landed objects; every arrival callback shares this one local, which is how
            // the last arrival is detected.
            var index = 0;
            float radius = 180f;

            // The object count depends only on whether coinNum exceeds 9: 25 gives 10 objects,
            // while 5 or even 0 gives 3, so eachAddCoin fires 10 or 3 times, not coinNum times.
            int loopIndex = coinNum > 9 ? 10 : 3;
            
            for (int i = 0; i < loopIndex; i++)
            {
                GameObject coinObj;
                // The scatter target is a random point in a 360 by 360 square centered on the
                // parent, used as a local position.
                var x = UnityEngine.Random.Range(-radius, radius);
                var y = UnityEngine.Random.Range(-radius, radius);
                
                if (type == AnimationType.diamond)
                {
                    coinObj = GameObject.Instantiate(AssetUtils.GetGame(diamondPrefabPath), creatCoinTransform);
                }
                else
                {
                    coinObj = GameObject.Instantiate(AssetUtils.GetGame(coinPrefabPath), creatCoinTransform);
                    
                    coinObj.GetComponent<BelmeRix.BelmeRixCoinCollection>().SetOfflineCoin(coinSize);
                }

                coinObj.transform.position = startPos;
                coinObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                coinObj.transform.localScale = Vector3.one;

                var seq = DOTween.Sequence();
                // Independent update runs the sequence on unscaled time, so it still plays while
                // Time.timeScale is 0.
                seq.SetUpdate(UpdateType.Normal, true);

                // Staggered start: object i begins scattering after i * 0.025 s, so the tenth
                // object starts at 0.225 s.
                seq.Append(coinObj.transform.DOLocalMove(new Vector3(x, y, 0), 0.15f)
                    .SetDelay(i * 0.025f).SetEase(Ease.OutCirc));

                // After a 0.35 s pause each object flies to endPos in world space over 0.5 s,
                // easing in so it speeds up toward the target.
                seq.Append(coinObj.transform.DOMove(endPos, 0.5f).SetDelay(0.35f).SetEase(Ease.InCubic))
                    .AppendCallback(() =>
                    {
                       

                        if (eachAddCoin != null)
                        {
                            eachAddCoin();
                        }
                        
                        GameObject.Destroy(coinObj);
                        index++;
                        // Only the arrival that brings index up to loopIndex runs afterFinishAni
                        // and closes the mask.
                        if (index == loopIndex)
                        {
                            if (afterFinishAni != null)
                            {
                                afterFinishAni();
                            }
                            CNBMaskUtil.CloseMask();
                        }
                    });
            }
        }

        public static void BlastParticleEffect(Transform blastCoinTransform, Transform addCoinTransform, Action action, AnimationType type = AnimationType.coin)
        {
            GameObject blastCoinObj,addCoinObj;
            
            HQSound.PlaySound("DALTALINGetCoinDiamondAudio", 0.7f);
            
            // Any type other than coin selects the diamond effects, whereas MoveCoinAni picks
            // diamonds only for AnimationType.diamond.
            if (type == AnimationType.coin)
            {
                blastCoinObj = GameObject.Instantiate(AssetUtils.GetParticle(BlastCoinPath), blastCoinTransform);
                addCoinObj = GameObject.Instantiate(AssetUtils.GetParticle(AddCoinPath), addCoinTransform);
            }
            else
            {
                blastCoinObj = GameObject.Instantiate(AssetUtils.GetParticle(BlastDiamondPath), blastCoinTransform);
                addCoinObj = GameObject.Instantiate(AssetUtils.GetParticle(AddDiamondPath), addCoinTransform);
            }
            
            // action runs right away, before the particles play out, not after them.
            if (action != null)
            {
                action();
            }
            
            // Both spawned objects are destroyed 2 s later; this sequence sets no update type,
            // unlike the one in MoveCoinAni.
            DOTween.Sequence().AppendInterval(2f).AppendCallback(()=> {
                GameObject.Destroy(blastCoinObj);
                GameObject.Destroy(addCoinObj);
            });
        }

    }
}
