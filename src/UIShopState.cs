/*
 * Shop state with six purchase buttons that stand for either coin or gold packs, set by the static
 * SHOP_TYPE. Init renames the buttons and sets their icons, and those names are what OnButtonClick
 * switches on. Coin buttons bill Platform.coinSkus entries 0 to 5 and gold buttons entries 6 to
 * 11. The top-bar entries change SHOP_TYPE and run ChangeMoneyType, which plays the exit, waits,
 * and enters again with the new set.
 */
using System.Collections;
using UnityEngine;

public class UIShopState : UICoroutineState
{
	private const int BASE_COIN = 0;

	/// <summary>
	/// Offset of the gold packs in coinSkus, so "btShopGold3" bills entry 9.
	/// </summary>
	private const int BASE_GOLD = 6;

	/// <summary>
	/// Static, so it survives re-entry. 1 shows coin buttons, and any other value, including the
	/// default 0, shows gold.
	/// </summary>
	public static int SHOP_TYPE;

	public static string StateName = "UIShopState";

	private Animation containerAnimation;

	public Transform[] buttonShop;

	private UISprite[] coinImages = new UISprite[6];

	private UILabel[] coinCounts = new UILabel[6];

	public override string Key()
	{
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		if (containerAnimation == null)
		{
			containerAnimation = base.transform.Find("Container").GetComponent<Animation>();
		}
		NGUITools.SetActive(base.gameObject, true);
		Init();
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, isBack);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
	}

	public override void PreExit(UIState nextState, bool isBack, params object[] objects)
	{
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, isBack);
	}

	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(base.gameObject, false);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}

	private void Awake()
	{
		// Caches the image and count of the first six buttons, so buttonShop needs at least six
		// entries.
		if (!(buttonShop == null))
		{
			for (int i = 0; i < 6; i++)
			{
				coinImages[i] = buttonShop[i].Find("image").GetComponent<UISprite>();
				coinCounts[i] = buttonShop[i].Find("count").GetComponent<UILabel>();
			}
		}
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{
		Debug.Log("uishop state: " + buttonName);
		switch (buttonName)
		{
		case "btShopCoin0":
			Platform.Billing(Platform.coinSkus[BASE_COIN + 0]);
			break;
		case "btShopCoin1":
			Platform.Billing(Platform.coinSkus[BASE_COIN + 1]);
			break;
		case "btShopCoin2":
			Platform.Billing(Platform.coinSkus[BASE_COIN + 2]);
			break;
		case "btShopCoin3":
			Platform.Billing(Platform.coinSkus[BASE_COIN + 3]);
			break;
		case "btShopCoin4":
			Platform.Billing(Platform.coinSkus[BASE_COIN + 4]);
			break;
		case "btShopCoin5":
			Platform.Billing(Platform.coinSkus[BASE_COIN + 5]);
			break;
		case "btShopGold0":
			Platform.Billing(Platform.coinSkus[BASE_GOLD + 0]);
			break;
		case "btShopGold1":
			Platform.Billing(Platform.coinSkus[BASE_GOLD + 1]);
			break;
		case "btShopGold2":
			Platform.Billing(Platform.coinSkus[BASE_GOLD + 2]);
			break;
		case "btShopGold3":
			Platform.Billing(Platform.coinSkus[BASE_GOLD + 3]);
			break;
		case "btShopGold4":
			Platform.Billing(Platform.coinSkus[BASE_GOLD + 4]);
			break;
		case "btShopGold5":
			Platform.Billing(Platform.coinSkus[BASE_GOLD + 5]);
			break;
		case "ui_TopMenu_Coin":
			// The check means tapping the type already shown does not replay the transition.
			if (SHOP_TYPE != 1)
			{
				SHOP_TYPE = 1;
				Singleton<UIEventManager>.Instance.StartCoroutine(ChangeMoneyType());
			}
			break;
		case "ui_TopMenu_Gold":
			if (SHOP_TYPE != 2)
			{
				SHOP_TYPE = 2;
				Singleton<UIEventManager>.Instance.StartCoroutine(ChangeMoneyType());
			}
			break;
		}
	}

	private IEnumerator ChangeMoneyType()
	{
		// Null states and false go to this class's own PreExit and Exit, which ignore the state
		// arguments.
		PreExit(null, false, null);
		Singleton<UITopBar>.Instance.PlayAnimation(false);
		// Waits for the slide-out to finish before the page is hidden and rebuilt.
		yield return new WaitForSeconds(base.animTime);
		Exit(null, false, null);
		Singleton<UITopBar>.Instance.PlayAnimation(true);
		Enter(null, false, null);
	}

	private void Init()
	{
		// An empty cache means Awake has not filled it yet, so it is filled here before use.
		if (coinCounts[0] == null)
		{
			Awake();
		}
		if (SHOP_TYPE == 1)
		{
			for (int i = 0; i < 6; i++)
			{
				// Renaming the button changes the name that OnButtonClick receives when it is
				// clicked.
				buttonShop[i].name = "btShopCoin" + i;
				coinImages[i].spriteName = "ICON_silverCoins_" + (i + 1);
			}
		}
		else
		{
			for (int j = 0; j < 6; j++)
			{
				buttonShop[j].name = "btShopGold" + j;
				coinImages[j].spriteName = "ICON_goldCoins_" + (j + 1);
			}
		}
	}
}
