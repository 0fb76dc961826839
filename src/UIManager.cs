/*
 * Coordinates the game's screens as a scene-wide singleton. Bottom tabs (shop, booster, bonus,
 * menu and a second shop list) are toggles that close one another, and _isUiBottomOpened drives
 * the minimized counter and the button bar height. Pop-up panels set _isUiOpened when shown and,
 * on close, usually call CheckUIOpened to set it back if another pop-up is still visible. Awake
 * keeps only the shop objects for the city saved in PlayerPrefs, and Start wires notification, tap
 * and tutorial events. Update maps the Escape key to closing pop-ups, then tabs, and otherwise
 * shows the quit panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Awake sets this and OnDestroy clears it. Instance logs an error but still returns null when
	/// read before Awake or after destruction.
	/// </summary>
	private static UIManager _instance;

	public GameObject shopPanel;
	public GameObject boosterPanel;
	public GameObject menuPanel;
	public GameObject bonusPanel;
    public GameObject noVisPanel;
	public GameObject quitPanel;
	public GameObject adPanel;
	public GameObject AdmobSpace;
	public GameObject MinimizedCPS;
	public GameObject BoosterLoadingPanel;
	public GameObject SavePanel, LoadPanel, LoadSuccessPanel;
	public GameObject RatePanel;
	public GameObject SaveLoadPanel;
	public GameObject NewsPanel;
	public GameObject HighLightPanel;
	public GameObject AnnouncementPanel;
	public GameObject ZentevikGetPanel;
	public GameObject ZentevikUsePanel;
	public GameObject ZentevikAdsPanel;
	public GameObject ZentevikConfirmPanel;
	public GameObject BoosteriOS;
	public GameObject SelectCityPanel;
	public GameObject BuyCityPanel;
	public Image CityIcon;
	public GameObject CancelBuyCityPanel;
	public RectTransform ButtonsPanel;
	public Button[] SaveButtons;
	public Button[] LoadButtons;

	public ScrollRect ShopScroll;
	public ScrollRect BoosterScroll;
	public ScrollRect MenuScroll;
	public ScrollRect BonusScroll;

	public GameObject ShopIndicator;
	public GameObject BoosterIndicator;
	public GameObject BonusIndicator;
    public GameObject NoVisIndicator;
	/// <summary>
	/// The menu tab's state is a plain flag, unlike the other tabs, whose indicator GameObjects
	/// double as their open state.
	/// </summary>
	public bool MenuIndicator;
	public bool IsTutorialOpened;
	public float HideMenuPosition = -500f;

    public ShopManager ShopController;
	public TapCounterController TapController;
	public MultiplierController MudikController;
	public BoosterManager BoosterController;
	public GameMultiplierManager MultiplierController;
	public THRController ThrController;
	public BonusManager BonusController;
	public AdsManager AdsController;
	public NotifController NotificationController;
	public ConflictCloudLoad ConflictCloudLoadPopup;
	public InAppPurchaser IapController;
	public StatisticManager StatisticManager;
	public FlyingMultiplierController TakoController;
	public MenuController MenuController;
	public RateUsManager RateManager;
    public NoVisualShopManager NoVisShopController;
    public BoosterManager BoosterIOSController;
	public NewsController NewsController;
	public GameObject BonusDay2Panel;
	public GameObject[] ShopList;
	public GameObject[] NVShopList;

	/// <summary>
	/// True while any pop-up is showing. Each Show method sets it directly and CheckUIOpened
	/// re-asserts it.
	/// </summary>
	private bool _isUiOpened;
	/// <summary>
	/// True while a bottom tab is open. Update reads it to decide whether Escape closes a tab.
	/// </summary>
	private bool _isUiBottomOpened;
	private bool _hasCompletedCityTutor = false;
	private Vector3 _showPosition, _hidePosition;

	public static UIManager Instance
	{
		get
		{
			if (_instance == null)
				Debug.LogError("UIManager Instance not assigned yet");
			return _instance;
		}
	}

	public bool IsUiOpened
	{
		get
		{
			return _isUiOpened;
		}
		set
		{
			_isUiOpened = value;
		}
	}

	public bool IsUiBottomOpened
	{
		get
		{
			return _isUiBottomOpened;
		}
	}
	
	void Awake ()
	{
		_instance = this;
		// The saved city index picks one entry from ShopList and NVShopList, and a value outside
		// either array throws. The chosen shop's panel replaces shopPanel, which Start then reads
		// for its position.
		int cityPos = PlayerPrefs.GetInt("tm_city", 0);
		ShopController = ShopList[cityPos].GetComponent<ShopManager>();
		shopPanel = ShopController.ShopPanel;
		// Every other city's shop object is destroyed, so only the selected city's shop stays in
		// the scene.
		for (int i = 0; i < ShopList.Length; i++)
		{
			if (i != cityPos)
				Destroy(ShopList[i]);
		}
		NoVisShopController = NVShopList[cityPos].GetComponent<NoVisualShopManager>();
		noVisPanel = NoVisShopController.NVShopPanel;
		for (int i = 0; i < NVShopList.Length; i++)
		{
			if (i != cityPos)
				Destroy(NVShopList[i]);
		}
	}

	/// <summary>
	/// Runs from the Inspector context menu and fills only references that are still null, from
	/// components in children.
	/// </summary>
	[ContextMenu ("Assign Controllers")]
	void AssignController ()
	{
		if (ShopController == null)
		{
			ShopController = gameObject.GetComponentInChildren <ShopManager> ();
		}
		if (TapController == null)
		{
			TapController = gameObject.GetComponentInChildren <TapCounterController> ();
		}
		if (MudikController == null)
		{
			MudikController = gameObject.GetComponentInChildren <MultiplierController> ();
		}
		if (BoosterController == null)
		{
			BoosterController = gameObject.GetComponentInChildren <BoosterManager> ();
		}
		if (ThrController == null)
		{
			ThrController = gameObject.GetComponentInChildren <THRController> ();
		}
		if (BonusController == null)
		{
			BonusController = gameObject.GetComponentInChildren <BonusManager> ();
		}
		if (AdsController == null)
		{
			AdsController = gameObject.GetComponentInChildren <AdsManager> ();
		}
		if (NotificationController == null)
		{
			NotificationController = gameObject.GetComponentInChildren <NotifController> ();
		}
		if (IapController == null)
		{
			IapController = gameObject.GetComponentInChildren <InAppPurchaser> ();
		}
	}
	
	void OnDestroy ()
	{
		_instance = null;
	}

	void Start ()
	{
		// _hidePosition keeps the panel's x and z and moves y to HideMenuPosition.
		_showPosition = shopPanel.transform.localPosition;
		_hidePosition = shopPanel.transform.localPosition;
		_hidePosition.y = HideMenuPosition;

		bool muteAudio = PlayerPrefs.GetInt("save_sound", 0) == 1 ? true : false; 
		SoundEffectManager.Instance.MuteAudio(muteAudio);
		
		NotificationController.OnOpenNotif += OpenNotif;
		// Every tap refreshes whichever shop list is visible.
		TapController.OnTap += CheckShopItem;

		_hasCompletedCityTutor = PlayerPrefs.GetInt("tm_tutorial_city", 0) == 1 ? true : false;
		// The finish event is subscribed only while the city tutorial is unfinished, and
		// FinishTutorialCity then records completion.
		if (!_hasCompletedCityTutor)
		{
			TutorialCityManager.Instance.OnFinishedTutorialCity += FinishTutorialCity;
		}
	}

	void Update ()
	{
		// Escape works in priority order. The tutorial toggles the quit panel, and open pop-ups
		// all close in one press. Otherwise the first open tab closes, checked in shop, booster,
		// bonus, menu, second-shop order. With nothing open, the quit panel appears.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (IsTutorialOpened)
			{
				if (quitPanel.activeSelf)
				{
					_isUiOpened = false;
					quitPanel.SetActive (false);
				}
				else
				{
					_isUiOpened = true;
					quitPanel.SetActive (true);
				}
			}
			else if (_isUiOpened)
			{
				if (quitPanel.activeSelf)
				{
					_isUiOpened = false;
					quitPanel.SetActive (false);
				}
				if (NotificationController.NotifPanel.activeSelf)
				{
					NotificationController.ShowNotif (false);
				}
				// Dismissing the ad pop-up also rejects the pending offer through TakoController.
				if (adPanel.activeSelf)
				{
					OpenAdPanel (false);
					TakoController.RejectTako ();
				}
				if (MenuController.creditPanel.activeSelf)
				{
					MenuController.ShowCredit (false);
				}
				if (MenuController.statisticPanel.activeSelf)
				{
					MenuController.ShowStatistic (false);
				}
				if (MenuController.voucherPanel.activeSelf)
				{
					MenuController.ShowVoucher (false);
				}
				if (RatePanel.activeSelf)
				{
					ShowRateUs (false);
					RateManager.RateLater ();
				}
				// The day-two bonus is closed by accepting it through RateManager rather than by
				// hiding the panel here.
				if (BonusDay2Panel.activeSelf)
				{
					RateManager.AcceptBonus ();
				}
				if (SelectCityPanel.activeSelf)
				{
					ShowSelectCity (false);
				}
				if (BuyCityPanel.activeSelf)
				{
					ShowBuyCity (false, null);
				}
				if (CancelBuyCityPanel.activeSelf)
				{
					ShowCancelBuyCity (false);
				}
				if (NewsPanel.activeSelf)
				{
					ShowNews (false);
				}
				if (HighLightPanel.activeSelf)
				{
					ShowHighLight (false);
				}
				if (ZentevikGetPanel.activeSelf)
				{
					ShowZentevikGet (false);
				}
				if (ZentevikUsePanel.activeSelf)
				{
					ShowZentevikUse (false);
				}
				if (ZentevikAdsPanel.activeSelf)
				{
					ShowZentevikAds (false);
				}
				if (ZentevikConfirmPanel.activeSelf)
				{
					ShowAlfaConfirm (false);
				}
				// Save and load panels close only while their first button is interactable, so a
				// panel whose buttons are disabled stays open. Both arrays must be non-empty.
				if (SaveButtons[0].interactable && SavePanel.activeSelf)
				{
					ShowSavePanel (false);
				}
				if (LoadButtons[0].interactable && LoadPanel.activeSelf)
				{
					ShowLoadPanel (false);
				}
			}
			else if (_isUiBottomOpened)
			{
				if (ShopIndicator.activeSelf)
					ShowShop ();

				else if (BoosterIndicator.activeSelf)
					ShowBooster ();
				
				else if (BonusIndicator.activeSelf)
					ShowBonus ();
					
				else if (MenuIndicator)
					ShowMenu ();

                else if (NoVisIndicator.activeSelf)
                    ShowNoVisShop();
			}
			else
			{
				_isUiOpened = true;
				quitPanel.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Keeps MinimizedCPS active exactly while a bottom tab is open, calling SetActive only when
	/// the state differs.
	/// </summary>
	void OnUIBottomOpened ()
	{
		if (_isUiBottomOpened)
		{
			if (!MinimizedCPS.activeSelf)
			{
				MinimizedCPS.SetActive (true);
			}
		}
		else if (MinimizedCPS.activeSelf)
		{
			MinimizedCPS.SetActive (false);
		}
	}

	public void ShowShop ()
	{
		// The indicator is the open state, so calling this again closes the tab. Closing touches
		// only this tab's own panel, since opening already hid the others.
		bool isOpen = !ShopIndicator.activeSelf;
		shopPanel.SetActive (isOpen);
		ShopIndicator.SetActive(isOpen);

		_isUiBottomOpened = isOpen;
		OnUIBottomOpened ();

		if (isOpen && ShopController != null)
		{
			// Shop data is loaded only when opening, and before the other tabs are hidden.
			ShopController.LoadShopData();
		}

		if (isOpen)
		{
			boosterPanel.SetActive(false);
			BoosterIndicator.SetActive(false);
			menuPanel.SetActive(false);
			MenuIndicator = false;
			bonusPanel.SetActive(false);
			BonusIndicator.SetActive(false);
			noVisPanel.SetActive (false);
			NoVisIndicator.SetActive (false);
		}
		ResizeButtonPanel (isOpen);
	}

	public void ShowBooster ()
	{
		bool isOpen = !BoosterIndicator.activeSelf;

		// This call runs on both open and close.
		BoosterController.InitializeBoosterCoin ();
			
		boosterPanel.SetActive(isOpen);
		BoosterIndicator.SetActive(isOpen);

		_isUiBottomOpened = isOpen;
		OnUIBottomOpened ();

		if (isOpen)
		{
			shopPanel.SetActive(false);
			ShopIndicator.SetActive(false);
			menuPanel.SetActive(false);
			MenuIndicator = false;
			bonusPanel.SetActive(false);
			BonusIndicator.SetActive(false);
			noVisPanel.SetActive (false);
			NoVisIndicator.SetActive (false);
		}
		ResizeButtonPanel (isOpen);
	}

	public void ShowMenu ()
	{
		// The menu toggles its MenuIndicator flag because it has no indicator object.
		bool isOpen = !MenuIndicator;

		menuPanel.SetActive(isOpen);
		MenuIndicator = isOpen;
			
		_isUiBottomOpened = isOpen;
		OnUIBottomOpened ();

		if (isOpen)
		{
			shopPanel.SetActive(false);
			ShopIndicator.SetActive(false);
			boosterPanel.SetActive(false);
			BoosterIndicator.SetActive(false);
			bonusPanel.SetActive(false);
			BonusIndicator.SetActive(false);
			noVisPanel.SetActive (false);
			NoVisIndicator.SetActive (false);
		}
		ResizeButtonPanel (isOpen);
	}

	public void ShowBonus ()
	{
		bool isOpen = !BonusIndicator.activeSelf;

		bonusPanel.SetActive(isOpen);
		BonusIndicator.SetActive (isOpen);

		// Prices refresh on close as well as on open.
		BonusController.RefreshPrice ();

		_isUiBottomOpened = isOpen;
		OnUIBottomOpened ();
		if (isOpen)
		{
			shopPanel.SetActive(false);
			ShopIndicator.SetActive(false);
			boosterPanel.SetActive(false);
			BoosterIndicator.SetActive(false);
			menuPanel.SetActive(false);
			MenuIndicator = false;
			noVisPanel.SetActive (false);
			NoVisIndicator.SetActive (false);

			// The video button is enabled only if the "rewardedVideo" ad is ready at the moment
			// the tab opens.
			if (AdsController.CheckTakoReady ("rewardedVideo"))
			{
				BonusController.ActivateVideoButton (true);
			}
			else
			{
				BonusController.ActivateVideoButton (false);
			}

			BonusController.CheckBonusAvailability ();
		}
		ResizeButtonPanel (isOpen);
	}

	public void CloseQuitPanel () 
	{
		// During the tutorial the UI stays flagged open after the quit panel hides.
		if (!IsTutorialOpened)
		{
			_isUiOpened = false;
		}
		else
		{
			_isUiOpened = true;
		}
		quitPanel.SetActive (false);
	}

	public void QuitApp () 
	{
		Application.Quit();
	}

	/// <summary>
	/// Handles NotificationController.OnOpenNotif. It sets the flag, lets CheckUIOpened restore it
	/// if another pop-up remains, then refreshes the visible shop lists.
	/// </summary>
	public void OpenNotif (bool value)
	{
		_isUiOpened = value;
		CheckUIOpened ();

		CheckShopItem ();
	}

	/// <summary>
	/// Starts with an empty delegate, so the Invoke in OpenAdPanel works with no subscribers.
	/// </summary>
	public UnityAction<bool> OnAdPopUp = delegate { };

	public void OpenAdPanel (bool value)
	{
		_isUiOpened = value;
		adPanel.SetActive (value);
		OnAdPopUp.Invoke (value);
	}

	public void CheckShopItem ()
	{
		if (shopPanel.activeSelf)
		{
			ShopController.LoadShopData();
		}
        if (noVisPanel.activeSelf)
        {
            NoVisShopController.LoadShopData();
        }
	}

	public void HideAdmobSpace ()
	{
		if (AdmobSpace.activeSelf) 
		{
			AdmobSpace.SetActive (false);
		}
	}

	public void ShowBoosterLoadingPanel (bool value)
	{
		BoosterLoadingPanel.SetActive (value);
		if (value)
		{
			// Stopping by name first restarts the 10-second auto-close timer on each show. Both
			// calls use the string form, which lets the stop match the started coroutine.
			StopCoroutine ("CloseBoosterLoadingPanel");
			StartCoroutine ("CloseBoosterLoadingPanel");
		}
	}

	IEnumerator CloseBoosterLoadingPanel ()
	{
		yield return new WaitForSeconds(10f);
		// Hides the loading panel after 10 seconds if nothing closed it earlier.
		if (BoosterLoadingPanel.activeSelf) 
		{
			BoosterLoadingPanel.SetActive (false);
		}
	}

	public void ShowSavePanel (bool value)
	{
		_isUiOpened = value;
		SavePanel.SetActive (value);
		if (value)
		{
			// Opening re-enables every save button.
			EnableSaveButtons (true);
		}
	}

	public void ShowLoadPanel (bool value)
	{
		_isUiOpened = value;
		LoadPanel.SetActive (value);
		if (value)
		{
			EnableLoadButtons (true);
		}
	}

	public void EnableSaveButtons (bool value)
	{
		for (int i = 0; i < SaveButtons.Length; i++)
		{
			SaveButtons[i].interactable = value;
		}
	}

	public void EnableLoadButtons (bool value)
	{
		for (int i = 0; i < LoadButtons.Length; i++)
		{
			LoadButtons[i].interactable = value;
		}
	}

	public void ShowLoadSuccessPanel (bool value)
	{
		_isUiOpened = value;
		LoadSuccessPanel.SetActive (value);
	}

	public void ShowRateUs (bool value)
	{
		_isUiOpened = value;
		RatePanel.SetActive(value);
		CheckUIOpened ();
	}

	public void ShowNews (bool value)
	{
		_isUiOpened = value;
		NewsPanel.SetActive(value);
		// CheckUIOpened runs only on close, restoring the flag if another pop-up is still active.
		if (!value)
		{
			CheckUIOpened ();
		}
	}

	public void ShowHighLight (bool value)
	{
		_isUiOpened = value;
		HighLightPanel.SetActive(value);
		if (!value)
		{
			CheckUIOpened ();
			// Closing the highlight also lets the highlight viewer apply its never-show-again
			// choice.
			NewsController.HighlightNewsViewer.CheckNeverShowAgain ();
		}
	}

	public void ShowAnnouncement (bool value)
	{
		_isUiOpened = value;
		AnnouncementPanel.SetActive(value);
		if (value)
		{
			// Opening always starts the announcement carousel on its first page.
			AnnouncementPanel.GetComponentInChildren <ScrollSnapRect> ().SetPage (0);
		}
		if (!value)
		{
			CheckUIOpened ();
		}
	}

	public void ShowZentevikGet (bool value)
	{
		_isUiOpened = value;
		ZentevikGetPanel.SetActive(value);
	}

	public void ShowZentevikUse (bool value)
	{
		_isUiOpened = value;
		ZentevikUsePanel.SetActive(value);
	}

	public void ShowZentevikAds (bool value)
	{
		_isUiOpened = value;
		ZentevikAdsPanel.SetActive (value);
		if (!value)
		{
			CheckUIOpened ();
		}
	}

	/// <summary>
	/// Closing clears _isUiOpened first, as CheckUIOpened only sets it while another popup is open.
	/// </summary>
	public void ShowAlfaConfirm (bool value)
	{
		_isUiOpened = value;
		ZentevikConfirmPanel.SetActive (value);
		if (!value)
		{
			CheckUIOpened ();
		}
	}

	public void ShowSaveLoadPanel (bool value)
	{
		_isUiOpened = value;
		SaveLoadPanel.SetActive (value);
	}

	void ResizeButtonPanel (bool uiOpen)
	{
		// The button bar is 40 high while a tab is open and 60 otherwise.
		Vector2 newSize = ButtonsPanel.sizeDelta;
		if (uiOpen)
		{
			newSize.y = 40f;
		}
		else
		{
			newSize.y = 60f;
		}
		ButtonsPanel.sizeDelta = newSize;
	}

    public void ShowNoVisShop()
    {
        bool isOpen = !NoVisIndicator.activeSelf;
        noVisPanel.SetActive(isOpen);
        NoVisIndicator.SetActive(isOpen);

        _isUiBottomOpened = isOpen;
        OnUIBottomOpened();

        if (isOpen && NoVisShopController != null)
        {
            NoVisShopController.LoadShopData();
        }

        if (isOpen)
        {
            shopPanel.SetActive(false);
            ShopIndicator.SetActive(false);
            boosterPanel.SetActive(false);
            BoosterIndicator.SetActive(false);
            menuPanel.SetActive(false);
            MenuIndicator = false;
            bonusPanel.SetActive(false);
            BonusIndicator.SetActive(false);
        }
        ResizeButtonPanel(isOpen);
    }

	public void ShowSelectCity (bool value)
	{
		// This is ignored while the tutorial is open. The city tutorial's first step shows on
		// opening until the city tutorial has been finished.
		if (IsTutorialOpened)
		{
			return;
		}
		_isUiOpened = value;
		SelectCityPanel.SetActive(value);
		if (value && !_hasCompletedCityTutor)
		{
			TutorialCityManager.Instance.ShowTutorial (0);
		}
	}
	public void ShowBuyCity (bool value)
	{
		// A null icon clears CityIcon's sprite.
		ShowBuyCity (value, null);
	}
	public void ShowBuyCity (bool value, Sprite icon)
	{
		// The buy panel replaces the city list and back again; _isUiOpened is not changed here.
		SelectCityPanel.SetActive(!value);
		BuyCityPanel.SetActive(value);
		CityIcon.sprite = icon;
	}
	public void ShowCancelBuyCity (bool value)
	{
		SelectCityPanel.SetActive(!value);
		CancelBuyCityPanel.SetActive(value);
	}
	public bool CheckUIOpened ()
	{
		// Any active pop-up counts, including the notification, rate and city panels, and so does
		// the tutorial flag. The result is also returned so callers can test it.
		if (quitPanel.activeSelf
			|| adPanel.activeSelf
			|| IsTutorialOpened
			|| SavePanel.activeSelf
			|| LoadPanel.activeSelf
			|| LoadSuccessPanel.activeSelf
			|| NotificationController.NotifPanel.activeSelf
			|| RatePanel.activeSelf
			|| SelectCityPanel.activeSelf
			|| BuyCityPanel.activeSelf
			|| CancelBuyCityPanel.activeSelf
			|| (BonusDay2Panel.activeSelf)
			|| NewsPanel.activeSelf
			|| HighLightPanel.activeSelf
			|| AnnouncementPanel.activeSelf
			|| ZentevikGetPanel.activeSelf
			|| ZentevikUsePanel.activeSelf
			|| ZentevikAdsPanel.activeSelf
			|| ZentevikConfirmPanel.activeSelf)
		{
			_isUiOpened = true;
			return true;
		}
		return false;
	}

	void FinishTutorialCity ()
	{
		_hasCompletedCityTutor = true;
		// Persisted, so later Start calls skip the subscription and ShowSelectCity stops showing
		// the tutorial.
		PlayerPrefs.SetInt ("tm_tutorial_city", 1);
	}

	public void ShowBonusDay2 (bool value)
	{
		_isUiOpened = value;
		BonusDay2Panel.SetActive (value);
		// Unlike most pop-ups, CheckUIOpened runs here on both open and close.
		CheckUIOpened ();
	}
}
