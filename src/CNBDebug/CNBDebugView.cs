/*
 * Debug panel that wires named objects in its own hierarchy to cheats: unlocking all skins, adding
 * 100 coins or 10 diamonds, and setting the game level or any of the four upgrade levels from
 * input fields. Awake collects the objects by name before Start attaches the handlers, so every
 * name looked up must exist, or the dictionary indexer throws KeyNotFoundException. The panel
 * survives scene loads, and its container is hidden and shown rather than destroyed.
 */
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;

namespace CNBDebug
{
	public class CNBDebugView : MonoBehaviour
	{
		private Dictionary<string,GameObject> _allObjects;
		
		void Awake () 
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
			DontDestroyOnLoad(this);
		}
	
		void Start () 
		{
			
			CustomEventListener.Get(_allObjects["UnlockSkin"]).onClick = (go) =>
			{
				// Adds the ID of every map, cannon and bullet skin condition entry to the unlocked
				// list.
				foreach (var pair in Singleton<CNBSkinManager>.Instance.MapConditionDic)
				{
					Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Add(pair.Value.ID);
				}

				foreach (var pair in Singleton<CNBSkinManager>.Instance.CannonConditionDic)
				{
					Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Add(pair.Value.ID);
				}

				foreach (var pair in Singleton<CNBSkinManager>.Instance.BulletConditionDic)
				{
					Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Add(pair.Value.ID);
				}
			};

			CustomEventListener.Get(_allObjects["AddCoins"]).onClick = (go) =>
			{
				Singleton<CNBDataMananger>.Instance.Coin += 100;
				
			};
			
			CustomEventListener.Get(_allObjects["AddDiamonds"]).onClick = (go) =>
			{
				Singleton<CNBDataMananger>.Instance.Diamond += 10;
				
			};
			
			CustomEventListener.Get(_allObjects["SetLevel"]).onClick = (go) =>
			{
				string levelValue = _allObjects["InputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(levelValue))
				{
					// int.Parse throws FormatException for text such as "abc" and
					// OverflowException beyond the int range; only empty text is skipped.
					int level = int.Parse(levelValue);
					MonoSingleton<BelmeRixData>.Instance.GameLevel = level;
				}
			};
			
			CustomEventListener.Get(_allObjects["SetSpeed"]).onClick = (go) =>
			{
				string speedValue = _allObjects["SpeedInputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(speedValue))
				{
					int speed = int.Parse(speedValue);
					// The value is written as entered; a speed level with no row in
					// CNBUpgradeManager's speed table makes CurSpeedCost throw
					// KeyNotFoundException.
					MonoSingleton<BelmeRixData>.Instance.CurSpeedLevel = speed;
				}
			};
			
			CustomEventListener.Get(_allObjects["SetPower"]).onClick = (go) =>
			{
				string powerValue = _allObjects["PowerInputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(powerValue))
				{
					int power = int.Parse(powerValue);
					MonoSingleton<BelmeRixData>.Instance.CurPowerLevel = power;
				}
			};
			
			CustomEventListener.Get(_allObjects["SetCoinLevel"]).onClick = (go) =>
			{
				string coinValue = _allObjects["CoinLevelInputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(coinValue))
				{
					int coin = int.Parse(coinValue);
					MonoSingleton<BelmeRixData>.Instance.CurCoinLevel = coin;
				}
			};
			
			CustomEventListener.Get(_allObjects["SetOffline"]).onClick = (go) =>
			{
				string offlineValue = _allObjects["OfflineInputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(offlineValue))
				{
					int offline = int.Parse(offlineValue);
					MonoSingleton<BelmeRixData>.Instance.CurOfflineLevel = offline;
				}
			};
			
			CustomEventListener.Get(_allObjects["Close"]).onClick = (go) =>
			{
				_allObjects["ViewContainer"].SetActive(false);
			};
			
			// GoView uses the UI Button's own onClick, while the other controls go through
			// CustomEventListener.
			_allObjects["GoView"].GetComponent<Button>().onClick.AddListener(() =>
			{
				_allObjects["ViewContainer"].SetActive(true);
			});
		}
		
	}
}
