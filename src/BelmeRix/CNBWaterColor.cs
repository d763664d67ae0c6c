/*
 * A pooled colour splash shown at a brick. Awake maps child objects by name once. Launch picks a
 * sprite variant for the current map skin, a random rotation and one of four colours, and pops the
 * object up to a size set by the brick size. It lets it sink and fade, then despawns it through
 * TrashMan and restores the alpha and Point offset so the next launch starts visible.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBWaterColor : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allobjects;

        private Vector3 baseDirection = new Vector3(0, 0, 1f);
        /// <summary>
        /// Four semi-transparent colours; BG and Point always get the same one.
        /// </summary>
        Color[] colors = new Color[] { new Color(233f / 255f, 67f / 255f, 137f / 255, 0.8f),
        new Color(73f / 255f, 137f / 255f, 236f / 255, 0.8f),
        new Color(255f / 255f, 210f / 255f, 79f / 255f,0.8f),
        new Color(255f / 255f, 143f / 255f, 81f / 255f,0.8f)};
        private void Awake()
        {
            _allobjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
        }

        public void Launch(CNBBrick.CNBBrickSize size)
        {
            // Integer overload, so the variant is 1, 2 or 3; e.g. skin name Sea with index 2 loads
            // GameBG/Level17Sprites/Sea_2.
            int index = Random.Range(1, 4);
            string mapName = Singleton<FennoTro.CNBSkinManager>.Instance.MapConditionDic[Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID].Name;
            _allobjects["BG"].GetComponent<Image>().sprite = AssetUtils.GetSprite("GameBG/Level17Sprites/" + mapName + "_" + index, null);
            // Rotate adds to the angle a previous launch left, which still gives a random
            // whole-degree turn.
            _allobjects["BG"].transform.Rotate(baseDirection * Random.RandomRange(0, 360));
            _allobjects["Point"].transform.Rotate(baseDirection * Random.RandomRange(0, 360));
            index = Random.Range(0, 4);
            _allobjects["BG"].GetComponent<Image>().color = colors[index];
            _allobjects["Point"].GetComponent<Image>().color = colors[index];
            Sequence sequence = DOTween.Sequence();
            // Each size sets the final scale, and From() grows it over 0.5 s from a smaller start;
            // e.g. S goes from 0.25 to 0.5.
            switch (size)
            {
                case CNBBrick.CNBBrickSize.S:
                    transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    sequence.Append(transform.DOScale(0.25f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
                case CNBBrick.CNBBrickSize.M:
                    transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                    sequence.Append(transform.DOScale(0.4f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
                case CNBBrick.CNBBrickSize.L:
                    // L uses scale one.
                    transform.localScale = Vector3.one;
                    sequence.Append(transform.DOScale(0.5f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
                case CNBBrick.CNBBrickSize.XL:
                    transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
                    sequence.Append(transform.DOScale(0.6f, 0.5f).From().SetEase(Ease.OutCirc));
                    break;
            }
            // From 0.5 s the splash sinks 5 world units and Point slides to local y -20 over 4 s;
            // the fades begin at 3.5 s, so both end at 4.5 s, when the callback runs.
            sequence.Insert(0.5f, transform.DOMoveY(transform.position.y - 5, 4f));
            sequence.Insert(0.5f, _allobjects["Point"].transform.DOLocalMoveY(-20, 4f));
            sequence.Insert(0.5f * 7, _allobjects["BG"].GetComponent<Image>().DOFade(0, 1));
            sequence.Insert(0.5f * 7, _allobjects["Point"].GetComponent<Image>().DOFade(0, 1));
            sequence.AppendCallback(() =>
            {
                TrashMan.despawn(gameObject);
                _allobjects["BG"].GetComponent<Image>().DOFade(1, 0);
                _allobjects["Point"].GetComponent<Image>().DOFade(1, 0);
                _allobjects["Point"].transform.DOLocalMoveY(20, 0);
            });
        }
    }
}
