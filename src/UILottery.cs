/*
 * Runs a chest-opening page. Show resets it to a closed chest with the reward widgets hidden.
 * OpenChest draws a reward from ItemManager according to GameData.ChestType and credits it to
 * PlayerData at once, then uses Invoke to schedule the visual reveal from the inspector timing
 * fields. There are two presentation paths: when GlobalDefine.IsGalaxyY() is true, a flat sprite
 * chest spins through a TweenRotation and swaps to its opened sprite; otherwise a Chest object
 * plays its animation clip, with blue and yellow light groups. ChestOpend blocks repeated opening
 * until Show or SendNewChest clears it, and Update keeps HolyLight spinning.
 */
using System;
using UnityEngine;

public class UILottery : UIPage
{
	/// <summary>
	/// Show puts this sprite on the chest, and ShowOpenedGalaxyYChest replaces it with the opened
	/// one.
	/// </summary>
	private const string ChestSpriteName = "Box_Close";

	private const string OpenedChestSpriteName = "Box_Open";

	public UISprite GalaxyYChest;

	public Camera ChestCam;

	public GameObject Chest;

	private Animation ChestAnim;

	private bool ChestOpend;

	public UISprite RewardTex;

	public UISprite HolyLight;

	private Animation BreathAnim;

	public GameObject BreathGlow;

	public UILabel RewardNum;

	public UIButton OKButton;

	public UILabel TapToOpen;

	public UILabel TapToContinue;

	public TweenAlpha FullScreenAlpha;

	public TweenScale FullScreenScale;

	private TweenAlpha ContinueAlpha;

	public GameObject[] Lights;

	public GameObject[] YellowLights;

	public float ShowBlueLightTime;

	public float HideBlueLightTime;

	public float ShowYellowLightTime;

	public float HideYellowLightTime;

	public float FullScreenShineTime;

	public float ShowRewardTime;

	public float ShowOKButtonTime;

	private float ChestOpenAnimationTime;

	private int chestitemid;

	private int chestitemnum;

	/// <summary>
	/// Update scales this by Time.deltaTime, so HolyLight turns 20 degrees per second about z,
	/// whatever the frame rate.
	/// </summary>
	private Vector3 RotateSpeed = new Vector3(0f, 0f, 20f);

	private Transform HolyLightTr;

	/// <summary>
	/// OpenChest picks one width/height pair for RewardTex by item category: money 60x55, gem
	/// 150x60, anything else 111x128.
	/// </summary>
	private int MoneyWidth = 60;

	private int MoneyHeight = 55;

	private int GemWidth = 150;

	private int GemHeight = 60;

	private int PieceWidth = 111;

	private int PieceHeight = 128;

	/// <summary>
	/// Each path destroys or ignores the other path's chest. On the sprite path ChestAnim and
	/// BreathAnim are never fetched.
	/// </summary>
	private void Awake()
	{
		if (GlobalDefine.IsGalaxyY())
		{
			ContinueAlpha = TapToContinue.GetComponent<TweenAlpha>();
			ChestOpend = false;
			HolyLightTr = HolyLight.transform;
		}
		else
		{
			Destroy(GalaxyYChest.gameObject);
			ChestAnim = Chest.GetComponent<Animation>();
			ChestOpenAnimationTime = ChestAnim[ChestAnim.clip.name].length;
			ContinueAlpha = TapToContinue.GetComponent<TweenAlpha>();
			ChestOpend = false;
			HolyLightTr = HolyLight.transform;
			// BreathAnim is only fetched off small phones, and every later use of BreathAnim or
			// BreathGlow sits behind the same check.
			if (!GlobalDefine.IsSmallPhone())
			{
				BreathAnim = BreathGlow.GetComponent<Animation>();
				BreathAnim.Stop();
			}
		}
	}

	private void Update()
	{
		HolyLightTr.Rotate(RotateSpeed * Time.deltaTime);
	}

	public void OpenChest()
	{
		// A second tap while the reveal is running does nothing, so the reward is drawn and
		// credited once per Show.
		if (ChestOpend)
		{
			return;
		}
		if (GlobalDefine.IsGalaxyY())
		{
			ChestOpend = true;
			AudioController.instance.play(AudioType.Unlock2);
			NGUITools.SetActive(TapToOpen.gameObject, false);
			// A ChestType outside 1 to 3 calls no OpenChest method, and chestitemid and
			// chestitemnum keep whatever values they last held.
			if (GameData.ChestType == 1)
			{
				ItemManager.Instance.OpenChest1(out chestitemid, out chestitemnum);
			}
			else if (GameData.ChestType == 2)
			{
				ItemManager.Instance.OpenChest2(out chestitemid, out chestitemnum);
			}
			else if (GameData.ChestType == 3)
			{
				ItemManager.Instance.OpenChest3(out chestitemid, out chestitemnum);
			}
			// Every delay counts from this call and runs on its own timer. The OK button and "tap
			// to continue" share ShowOKButtonTime, and the sprite swap comes at a fixed 1.25
			// seconds.
			Invoke("PlayFullScreenShine", FullScreenShineTime);
			Invoke("ShowReward", ShowRewardTime);
			Invoke("ShowOKButton", ShowOKButtonTime);
			Invoke("ShowTapToContinue", ShowOKButtonTime);
			Invoke("ShowOpenedGalaxyYChest", 1.25f);
			// Resetting before PlayForward makes the spin start from the beginning on every open,
			// not continue from the previous one.
			GalaxyYChest.GetComponent<TweenRotation>().ResetToBeginning();
			GalaxyYChest.GetComponent<TweenRotation>().PlayForward();
			// Sprite and size are set now while Show still has RewardTex inactive, and ShowReward
			// later turns it on.
			RewardTex.spriteName = ItemManager.Instance.GetItemSpriteName(chestitemid);
			if (ItemManager.Instance.IsMoney(chestitemid))
			{
				RewardTex.width = MoneyWidth;
				RewardTex.height = MoneyHeight;
			}
			else if (ItemManager.Instance.IsGem(chestitemid))
			{
				RewardTex.width = GemWidth;
				RewardTex.height = GemHeight;
			}
			else
			{
				RewardTex.width = PieceWidth;
				RewardTex.height = PieceHeight;
			}
			RewardNum.text = chestitemnum.ToString();
			// The reward is credited before any animation finishes. Id 1 adds to gold, id 2 adds
			// to coin, and any other id adds to that item's count. For example, id 2 with 50 and
			// 100 coin already held stores 150.
			if (chestitemid == 1)
			{
				PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() + chestitemnum);
			}
			else if (chestitemid == 2)
			{
				PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() + chestitemnum);
			}
			else
			{
				PlayerData.Instance.SetItem(chestitemid, PlayerData.Instance.GetItem(chestitemid) + chestitemnum);
			}
			return;
		}
		ChestOpend = true;
		AudioController.instance.play(AudioType.Unlock2);
		// Show left the clip playing at speed 0, held at its start. Speed 1 plus Play runs the
		// opening animation.
		ChestAnim[ChestAnim.clip.name].speed = 1f;
		ChestAnim.Play();
		NGUITools.SetActive(TapToOpen.gameObject, false);
		if (GameData.ChestType == 1)
		{
			ItemManager.Instance.OpenChest1(out chestitemid, out chestitemnum);
		}
		else if (GameData.ChestType == 2)
		{
			ItemManager.Instance.OpenChest2(out chestitemid, out chestitemnum);
		}
		else if (GameData.ChestType == 3)
		{
			ItemManager.Instance.OpenChest3(out chestitemid, out chestitemnum);
		}
		// Blue lights show and then hide, yellow lights follow, then the full-screen shine, the
		// reward and the buttons, each at its inspector time.
		Invoke("ShowLights", ShowBlueLightTime);
		Invoke("HideLights", HideBlueLightTime);
		Invoke("ShowYellowLights", ShowYellowLightTime);
		Invoke("PlayFullScreenShine", FullScreenShineTime);
		Invoke("ShowReward", ShowRewardTime);
		Invoke("ShowOKButton", ShowOKButtonTime);
		Invoke("ShowTapToContinue", ShowOKButtonTime);
		RewardTex.spriteName = ItemManager.Instance.GetItemSpriteName(chestitemid);
		if (ItemManager.Instance.IsMoney(chestitemid))
		{
			RewardTex.width = MoneyWidth;
			RewardTex.height = MoneyHeight;
		}
		else if (ItemManager.Instance.IsGem(chestitemid))
		{
			RewardTex.width = GemWidth;
			RewardTex.height = GemHeight;
		}
		else
		{
			RewardTex.width = PieceWidth;
			RewardTex.height = PieceHeight;
		}
		RewardNum.text = chestitemnum.ToString();
		if (chestitemid == 1)
		{
			PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() + chestitemnum);
		}
		else if (chestitemid == 2)
		{
			PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() + chestitemnum);
		}
		else
		{
			PlayerData.Instance.SetItem(chestitemid, PlayerData.Instance.GetItem(chestitemid) + chestitemnum);
		}
	}

	/// <summary>
	/// The rotation that TweenRotation left on the chest is cleared, and its height grows from
	/// Show's 81 to 140 for the opened sprite.
	/// </summary>
	public void ShowOpenedGalaxyYChest()
	{
		GalaxyYChest.spriteName = OpenedChestSpriteName;
		GalaxyYChest.transform.eulerAngles = Vector3.zero;
		GalaxyYChest.width = 128;
		GalaxyYChest.height = 140;
	}

	/// <summary>
	/// Clears the guard and freezes the chest clip again at speed 0, the same setup Show makes, so
	/// the chest can be opened once more.
	/// </summary>
	public void SendNewChest()
	{
		ChestOpend = false;
		ChestAnim.Play();
		ChestAnim[ChestAnim.clip.name].speed = 0f;
	}

	/// <summary>
	/// Hides every reward widget and rewinds the full-screen tweens, so the steps that OpenChest
	/// schedules start from a known state.
	/// </summary>
	public override void Show()
	{
		base.Show();
		FullScreenAlpha.ResetToBeginning();
		FullScreenScale.ResetToBeginning();
		NGUITools.SetActive(RewardTex.gameObject, false);
		NGUITools.SetActive(OKButton.gameObject, false);
		NGUITools.SetActive(RewardNum.gameObject, false);
		NGUITools.SetActive(HolyLight.gameObject, false);
		NGUITools.SetActive(TapToContinue.gameObject, false);
		if (GlobalDefine.IsGalaxyY())
		{
			NGUITools.SetActive(GalaxyYChest.gameObject, true);
			ChestOpend = false;
			GalaxyYChest.spriteName = ChestSpriteName;
			GalaxyYChest.width = 128;
			GalaxyYChest.height = 81;
			GalaxyYChest.GetComponent<TweenRotation>().enabled = false;
			GalaxyYChest.transform.eulerAngles = Vector3.zero;
			ChestCam.gameObject.SetActiveRecursively(true);
		}
		else
		{
			Chest.SetActiveRecursively(true);
			if (!GlobalDefine.IsSmallPhone())
			{
				BreathGlow.active = true;
			}
			ChestOpend = false;
			ChestCam.gameObject.SetActiveRecursively(true);
			ChestAnim.Play();
			// Playing at speed 0 holds the chest on its clip until OpenChest sets the speed to 1.
			ChestAnim[ChestAnim.clip.name].speed = 0f;
			HideLights();
			HideYellowLights();
			if (!GlobalDefine.IsSmallPhone())
			{
				BreathAnim.Play();
			}
		}
	}

	/// <summary>
	/// The sprite path skips BreathAnim and the ChestCam shutdown and only hides the page.
	/// </summary>
	public void Hide()
	{
		if (GlobalDefine.IsGalaxyY())
		{
			base.Hide();
			return;
		}
		if (!GlobalDefine.IsSmallPhone())
		{
			BreathAnim.Stop();
		}
		ChestCam.gameObject.SetActiveRecursively(false);
		base.Hide();
	}

	public void Back()
	{
		UIMainMenuController.instance.ShowShop(2);
	}

	/// <summary>
	/// Swaps the chest for the reward. The closed or opened chest, its glow and the yellow lights
	/// are turned off as the reward, its count and HolyLight appear.
	/// </summary>
	private void ShowReward()
	{
		NGUITools.SetActive(RewardTex.gameObject, true);
		NGUITools.SetActive(RewardNum.gameObject, true);
		NGUITools.SetActive(HolyLight.gameObject, true);
		if (GlobalDefine.IsGalaxyY())
		{
			NGUITools.SetActive(GalaxyYChest.gameObject, false);
		}
		else
		{
			HideYellowLights();
			Chest.SetActiveRecursively(false);
			if (!GlobalDefine.IsSmallPhone())
			{
				BreathGlow.active = false;
			}
		}
	}

	private void ShowOKButton()
	{
		NGUITools.SetActive(OKButton.gameObject, true);
	}

	private void ShowLights()
	{
		// Every light helper returns at once on small phones, so the light groups are never
		// touched there.
		if (GlobalDefine.IsSmallPhone())
		{
			return;
		}
		for (int i = 0; i < Lights.Length; i++)
		{
			Lights[i].active = true;
		}
	}

	private void ShowYellowLights()
	{
		if (GlobalDefine.IsSmallPhone())
		{
			return;
		}
		// The Unlock1 sound is tied to the yellow lights, so small phones hear only the Unlock2
		// sound that OpenChest plays.
		AudioController.instance.play(AudioType.Unlock1);
		for (int i = 0; i < YellowLights.Length; i++)
		{
			YellowLights[i].active = true;
		}
	}

	private void HideLights()
	{
		if (GlobalDefine.IsSmallPhone())
		{
			return;
		}
		for (int i = 0; i < Lights.Length; i++)
		{
			Lights[i].active = false;
		}
	}

	private void HideYellowLights()
	{
		if (GlobalDefine.IsSmallPhone())
		{
			return;
		}
		for (int i = 0; i < YellowLights.Length; i++)
		{
			YellowLights[i].active = false;
		}
	}

	private void ShowBubble()
	{
	}

	private void ShowTapToContinue()
	{
		NGUITools.SetActive(TapToContinue.gameObject, true);
		// Rewinding first makes the fade replay from the start on every reveal.
		ContinueAlpha.ResetToBeginning();
		ContinueAlpha.PlayForward();
	}

	/// <summary>
	/// Plays the two tweens that Show rewound, forward once per open.
	/// </summary>
	private void PlayFullScreenShine()
	{
		FullScreenAlpha.PlayForward();
		FullScreenScale.PlayForward();
	}
}
