/*
 * A bullet that tags itself as a bullet on the bullet layer and flies up with a physics velocity
 * while a tween eases it sideways. It despawns itself back to the pool when it hits a brick or a
 * border.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace BelmeRix
{
	public class CNBBullet : BelmeRixBaseObject
	{
		Dictionary<string,GameObject> _allObjects;

		void Awake ()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects (gameObject);
			gameObject.layer = BelmeRixController.CNBBulletLayer;
			GameObjectType = BelmeRixObjectType.Bullet;
		}

		//子弹尺寸变更
		public void ChangeSize ()
		{
		}

		//换皮肤
		public void ChangeSkin (Sprite sprite)
		{
			_allObjects ["Image"].GetComponent<Image> ().sprite = sprite;
		}

		//飞行
		public void Launch (float distance, float baseFireDeltaTime, float speed = 0)
		{
			// A speed of zero or less falls back to the default upward speed. The sideways offset
			// is reached after baseFireDeltaTime seconds, starting slowly and speeding up.
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, speed > 0 ? speed : BelmeRixDataSetting.BulletMoveUpSpeed);
			transform.DOLocalMoveX (transform.localPosition.x + distance, baseFireDeltaTime).SetEase (Ease.InQuint);
		}

		void OnCollisionEnter2D (Collision2D other)
		{
			BelmeRixBaseObject otherObj = other.gameObject.GetComponent<BelmeRixBaseObject> ();
			if (null != otherObj) {
				// Objects without BelmeRixBaseObject, or of any other type, leave the bullet
				// flying.
				if (otherObj.GameObjectType == BelmeRixObjectType.Brick || otherObj.GameObjectType == BelmeRixObjectType.Border) {
					TrashMan.despawn (gameObject);
				}
			}
		}
	}
}
