/*
 * Load destroys any earlier root and tile-prefab holder, then builds every scene object under a
 * root that stays inactive until the last step, so that AddComponent wakes no script while its
 * fields are still being wired. Private fields are filled by Set through reflection and public
 * ones directly. Buttons that a script switches start non-interactable, and the full-screen panels
 * and the fader get large box colliders, which Host.Covered reads as cover. The tile prefab sits
 * under its own inactive holder outside the root, so it neither wakes nor turns up in searches of
 * the scene.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as Unity would load it: every object under one root that is
/// activated last, so each Awake runs in order (the sprite provider first, the fader last). The art
/// and the sounds are blank placeholders. A new load removes the earlier scene.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// The current scene root; Load returns it to Host, and the next Load destroys it.
	/// </summary>
	private static GameObject itsRoot;
	/// <summary>
	/// The holder made by MakeTilePrefab; it is destroyed along with the root on the next Load.
	/// </summary>
	private static GameObject itsPrefabs;

	public static GameObject Load()
	{
		// False both for null and for a destroyed object, so the first Load skips the teardown.
		if (itsRoot)
		{
			Object.Destroy(itsRoot);
			Object.Destroy(itsPrefabs);
		}
		itsRoot = new GameObject("Scene");
		// While the root is inactive, AddComponent calls no Awake, so every reference below is in
		// place before any script wakes.
		itsRoot.SetActive(false);

		// スプライト提供（ほかのAwakeより先に）
		Set(Add("SpriteProvider", itsRoot).AddComponent<GameSpriteProvider>(), "itsBaseTexture", Blank("GameAtlas", 512, 512));

		var theMainCamera = Add("Main Camera", itsRoot, -10.0f);
		theMainCamera.tag = "MainCamera";
		// In Unity this is half the view's height in world units.
		theMainCamera.AddComponent<Camera>().orthographicSize = 45.0f;
		theMainCamera.AddComponent<ScreenManagerCamera>();

		var theBackCamera = Add("BackCamera", itsRoot, -10.0f);
		theBackCamera.AddComponent<Camera>();
		Set(theBackCamera.AddComponent<ScreenManager>(), "itsStandardSize", new Vector2Int(1280, 720));

		var theAudio = Add("AudioPlayer", itsRoot);
		theAudio.AddComponent<AudioSource>();
		var thePlayer = theAudio.AddComponent<AudioClipPlayer>();
		thePlayer.itsTileClip = Clip("Tile");
		thePlayer.itsSelectClip = Clip("Select");
		thePlayer.itsUndo1Clip = Clip("Undo1");
		thePlayer.itsUndo2Clip = Clip("Undo2");
		// The chained assignment sets all four volumes to 1.
		thePlayer.itsTileVolume = thePlayer.itsSelectVolume = thePlayer.itsUndo1Volume = thePlayer.itsUndo2Volume = 1.0f;

		// Cursors by target type: nothing, a playable tile, a blocked tile.
		var theCursor = Add("Cursor", itsRoot).AddComponent<MouseCursorManager>();
		theCursor.itsCursorM = new[] { Blank("CursorNone", 32, 32), Blank("CursorTile", 32, 32), Blank("CursorBlocked", 32, 32) };
		// Both cursor sets share one array, so a change to an element of one shows in the other.
		theCursor.itsCursorW = theCursor.itsCursorM;
		// A new array holds three zero vectors: one hotspot for each cursor, each at the origin.
		theCursor.itsHotspot = new Vector2[3];

		var theMaster = Add("GameMaster", itsRoot);
		var theMasterController = theMaster.AddComponent<GameMasterController>();
		theMaster.AddComponent<MouseClickDispatcher>().itsMouseCursorManager = theCursor;

		// A band of 51 tiles, centred in the main camera's view.
		var theField = Add("GameField", itsRoot);
		theField.transform.localPosition = new Vector3(-15.0f, -32.5f, 0.0f);
		var theMap = theField.AddComponent<TriangleMap>();
		// Each Load builds a new prefab, and MakeTilePrefab replaces itsPrefabs as it does so.
		Set(theMap, "itsTilePrefab", MakeTilePrefab());
		Set(theMap, "itsMapSizeX", 6);
		Set(theMap, "itsMapSizeY", 12);
		Set(theMap, "itsMapLimitX", 3);
		Set(theMap, "itsMapLimitY", 6);
		Set(theMap, "itsTileWidth", 15.0f);
		Set(theMap, "itsTileHeight", 13.0f);
		var theFieldController = theField.AddComponent<GameFieldController>();
		theField.AddComponent<MouseWheelInput>();

		var theController = Add("Controller", itsRoot);
		theController.AddComponent<UiSpriteSetup>();
		// With true, AddButton adds a UiButtonSwitcher and makes the button non-interactable until
		// a script switches it on.
		var theQuit = AddButton("QuitButton", theController, true);
		var theHelpButton = AddButton("HelpButton", theController, true);
		var theStart = AddButton("StartButton", theController, true);
		var theFirst = AddButton("FirstButton", theController, true);
		var thePrev = AddButton("PrevButton", theController, true);
		var theNext = AddButton("NextButton", theController, true);
		var theLast = AddButton("LastButton", theController, true);
		var theAudioButton = AddButton("AudioButton", theController, true);
		var theWinSizeButton = AddButton("WinSizeButton", theController, true);
		var theDeadend = Add("DeadendDisplay", theController);
		// The dead-end image starts hidden; Host.Show reports a dead end only while it is enabled.
		theDeadend.AddComponent<Image>().enabled = false;
		Set(theFieldController, "itsDeadendDisplay", theDeadend.AddComponent<DeadendAction>());
		// Switcher works only on buttons made with true; for the others GetComponent finds no
		// switcher and gives null.
		Set(theFieldController, "itsStartButton", Switcher(theStart));
		Set(theFieldController, "itsFirstButton", Switcher(theFirst));
		Set(theFieldController, "itsPrevButton", Switcher(thePrev));
		Set(theFieldController, "itsNextButton", Switcher(theNext));
		Set(theFieldController, "itsLastButton", Switcher(theLast));

		var theTitle = Add("Title", itsRoot);
		var theTitleAction = theTitle.AddComponent<TitleAction>();
		theTitleAction.itsAlphaTexture = Blank("TitleAlpha", 256, 128);
		// Host.Show finds TitleImage and VersionText by name, and prints the title line only while
		// they are in the active tree.
		Add("TitleImage", theTitle).AddComponent<Image>();
		Add("VersionText", theTitle).AddComponent<Text>();

		Set(theMasterController, "itsGameField", theFieldController);
		Set(theMasterController, "itsTitleAction", theTitleAction);
		Set(theMasterController, "itsQuitButton", Switcher(theQuit));
		Set(theMasterController, "itsHelpButton", Switcher(theHelpButton));
		Set(theMasterController, "itsAudioButton", Switcher(theAudioButton));
		Set(theMasterController, "itsWinSizeButton", Switcher(theWinSizeButton));

		var theHelp = Add("Help", itsRoot);
		var theHelpManager = theHelp.AddComponent<HelpManager>();
		theHelpManager.itsAlphaTexture = Blank("HelpAlpha", 1024, 1024);
		var theTabs = theHelp.AddComponent<UiTabButton>();
		// AddPanel returns the panel inactive, so Host.Find does not see HelpPanel until it is
		// shown.
		var theHelpPanel = AddPanel("HelpPanel", theHelp);
		Add("HelpContent", theHelpPanel).AddComponent<Image>();
		var theButtonBack = Add("ButtonBack", theHelpPanel);
		theButtonBack.AddComponent<Image>();
		Add("PageLine", theButtonBack).AddComponent<Image>();
		theTabs.itsTabButton = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			// Each listener captures its own copy of the index. If they captured i, all four would
			// see its final value, 4.
			int theIndex = i;
			// Page buttons get no switcher and start interactable; UiTabButton.SelectTab later
			// turns off only the chosen one.
			theTabs.itsTabButton[i] = AddButton("PageButton" + (i + 1), theButtonBack, false);
			theTabs.itsTabButton[i].onClick.AddListener(() => theTabs.SelectTab(theIndex));
			Add("PageLabel" + (i + 1), theButtonBack).AddComponent<Image>();
		}
		// Three buttons share the name CloseButton. Host.Find takes the first match in the active
		// tree, so it reaches the one on the panel now shown.
		var theHelpClose = AddButton("CloseButton", theButtonBack, true);
		theHelpManager.itsCloseButton = Switcher(theHelpClose);

		var theSetting = Add("Setting", itsRoot);
		var theSettingManager = theSetting.AddComponent<SettingManager>();
		var theVolume = theSetting.AddComponent<AudioVolumeManager>();
		theVolume.itsPrefsKey = "AudioVolume";
		// 500 is half the slider's maximum of 1000, set below.
		theVolume.itsDefaultPosition = 500;
		theSetting.AddComponent<LoopAudio>();
		var theTestSound = theSetting.AddComponent<AudioSource>();
		theTestSound.clip = Clip("AudioTest");
		theTestSound.loop = true;
		var theAudioSetting = theSetting.AddComponent<AudioVolumeSettingSd>();
		var theSelector = theSetting.AddComponent<ScreenSizeSelectorTg>();
		var theSettingPanel = AddPanel("SettingPanel", theSetting);

		var theAudioRoot = Add("AudioSetting", theSettingPanel);
		theAudioRoot.AddComponent<Image>();
		// Both setting pages start hidden. Host.Show reports the sound page when AudioSetting is
		// found and otherwise the window-size page.
		theAudioRoot.SetActive(false);
		Add("AudioLabel", theAudioRoot).AddComponent<Image>();
		var theSliderObject = Add("AudioSlider", theAudioRoot);
		var theSlider = theSliderObject.AddComponent<Slider>();
		theSlider.maxValue = 1000.0f;
		Add("Background", theSliderObject).AddComponent<Image>();
		// These child names form the paths Fill Area/Fill and Handle Slide Area/Handle, which
		// UiSpriteUtil.SetupSliderT looks up.
		Add("Fill", Add("Fill Area", theSliderObject)).AddComponent<Image>();
		Add("Handle", Add("Handle Slide Area", theSliderObject)).AddComponent<Image>();
		theSlider.onValueChanged.AddListener(theAudioSetting.ChangeAudioVolume);
		theAudioSetting.itsAudioVolumeSlider = theSlider;
		theAudioSetting.itsAudioVolumeDisplay = Add("AudioValue", theAudioRoot).AddComponent<Text>();
		var theAudioClose = AddButton("CloseButton", theAudioRoot, true);

		var theSizeRoot = Add("WinSizeSetting", theSettingPanel);
		theSizeRoot.AddComponent<Image>();
		theSizeRoot.SetActive(false);
		Add("WinSizeLabel", theSizeRoot).AddComponent<Image>();
		var theSizeClose = AddButton("CloseButton", theSizeRoot, true);
		// The listed sizes, full screen, and last the one shown for an unlisted size.
		string[] theNames = { "Size960", "Size1280", "Size1920", "FullScreen", "SizeOther" };
		string[] theLabels = { "960×540", "1280×720", "1920×1080", "Full Screen", "" };
		theSelector.itsWindowSizeToggle = new Toggle[theNames.Length];
		for (int i = 0; i < theNames.Length; i++)
		{
			int theIndex = i;
			var theToggleObject = Add(theNames[i], theSizeRoot);
			var theToggle = theToggleObject.AddComponent<Toggle>();
			theToggleObject.AddComponent<UiToggleSwitcher>();
			var theBox = Add("Background", theToggleObject);
			theBox.AddComponent<Image>();
			// This gives the Background and Background/Checkmark paths that
			// UiSpriteUtil.SetupTogglesT uses for every toggle.
			Add("Checkmark", theBox).AddComponent<Image>();
			// Host.Show prints each toggle's text from this Label child.
			Add("Label", theToggleObject).AddComponent<Text>().text = theLabels[i];
			// The new isOn value is ignored; ResizeWindow gets only the toggle's index, 0 to 4 in
			// the order of theNames.
			theToggle.onValueChanged.AddListener(isOn => theSelector.ResizeWindow(theIndex));
			theSelector.itsWindowSizeToggle[i] = theToggle;
		}
		var theFit = AddButton("FitButton", theSizeRoot, true);
		theFit.onClick.AddListener(theSelector.FitWindow);
		theSelector.itsFitWindowButton = theFit;
		// The reset button has no switcher, so it stays interactable.
		AddButton("ResetButton", theSizeRoot, false).onClick.AddListener(theSelector.ResetWindow);

		theSettingManager.itsAudioVolumeSetting = theAudioSetting;
		theSettingManager.itsWinSizeSelector = theSelector;
		theSettingManager.itsCloseButton = new[] { Switcher(theAudioClose), Switcher(theSizeClose) };

		// フェーダー（最後に、最前面）
		var theFader = Add("Fader", itsRoot, -2.0f);
		// Opaque black at the start, so the view is covered.
		theFader.AddComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		// While this collider is enabled, Host.Covered treats every UI element outside the fader
		// as covered, so the UI takes no input.
		theFader.AddComponent<BoxCollider2D>().size = new Vector2(1000.0f, 1000.0f);
		theFader.AddComponent<FaderSpriteSetup>();
		theFader.AddComponent<GlobalFader>();

		// The listeners that the scene holds.
		theQuit.onClick.AddListener(theMasterController.CommandQuit);
		theStart.onClick.AddListener(theFieldController.CommandStart);
		theFirst.onClick.AddListener(theFieldController.CommandFirst);
		thePrev.onClick.AddListener(theFieldController.CommandPrev);
		theNext.onClick.AddListener(theFieldController.CommandNext);
		theLast.onClick.AddListener(theFieldController.CommandLast);
		theHelpButton.onClick.AddListener(theHelpManager.OpenHelp);
		theHelpClose.onClick.AddListener(theHelpManager.CloseHelp);
		theAudioButton.onClick.AddListener(() => theSettingManager.OpenSetting(0));
		theWinSizeButton.onClick.AddListener(() => theSettingManager.OpenSetting(1));
		theAudioClose.onClick.AddListener(theSettingManager.CloseSetting);
		theSizeClose.onClick.AddListener(theSettingManager.CloseSetting);

		// Activation wakes the tree depth first, each object's components and then its active
		// children, in the order added. Objects under hidden panels stay unawakened.
		itsRoot.SetActive(true);
		return itsRoot;
	}

	// The tile prefab, kept outside the scene under an inactive holder.
	private static GameObject MakeTilePrefab()
	{
		itsPrefabs = new GameObject("Prefabs");
		// The holder is inactive but the tile itself is active. A copy placed under an active
		// parent is therefore active and wakes at once.
		itsPrefabs.SetActive(false);
		var theTile = Add("Tile", itsPrefabs);
		theTile.AddComponent<TriangleTile>();
		theTile.AddComponent<GameTileController>();
		var theBody = Add("TileBody", theTile);
		theBody.AddComponent<SpriteRenderer>();
		theBody.AddComponent<MouseClickReceiver>();
		// The triangle of the tile sprite: 238x206 pixels at 16 pixels a unit.
		theBody.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-7.4375f, -6.4375f), new Vector2(7.4375f, -6.4375f), new Vector2(0.0f, 6.4375f) };
		Add("TileDigit", theTile).AddComponent<SpriteRenderer>();
		return theTile;
	}

	/// <summary>
	/// Every object made here is active itself; only the root, the prefab holder, the panels and
	/// the setting pages are switched off.
	/// </summary>
	private static GameObject Add(string theName, GameObject theParent, float theZ = 0.0f)
	{
		var theObject = new GameObject(theName);
		theObject.transform.parent = theParent.transform;
		theObject.transform.localPosition = new Vector3(0.0f, 0.0f, theZ);
		return theObject;
	}

	// A hidden full-screen panel; its collider keeps the board under it from clicks.
	private static GameObject AddPanel(string theName, GameObject theParent)
	{
		// At z -1 the panel sits in front of the board, which is at z 0, and behind the fader.
		var thePanel = Add(theName, theParent, -1.0f);
		thePanel.AddComponent<Image>();
		thePanel.AddComponent<BoxCollider2D>().size = new Vector2(1000.0f, 1000.0f);
		thePanel.SetActive(false);
		return thePanel;
	}

	// A button that a script switches has a UiButtonSwitcher and starts off.
	private static Button AddButton(string theName, GameObject theParent, bool isSwitched)
	{
		var theObject = Add(theName, theParent);
		theObject.AddComponent<Image>();
		var theButton = theObject.AddComponent<Button>();
		if (isSwitched)
		{
			theObject.AddComponent<UiButtonSwitcher>();
			theButton.interactable = false;
		}
		return theButton;
	}

	private static UiButtonSwitcher Switcher(Button theButton)
	{
		// This is null for a button made without a switcher.
		return theButton.GetComponent<UiButtonSwitcher>();
	}

	private static Texture2D Blank(string theName, int theWidth, int theHeight)
	{
		return new Texture2D(theWidth, theHeight) { name = theName };
	}

	private static AudioClip Clip(string theName)
	{
		return new AudioClip { name = theName };
	}

	// A serialized private field, as the scene file would set it.
	private static void Set(object theTarget, string theField, object theValue)
	{
		// The flags find only instance fields that are not public and are declared on the target's
		// own type (or protected in a base type). A wrong or public name makes GetField return
		// null, and SetValue then throws a NullReferenceException.
		theTarget.GetType().GetField(theField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(theTarget, theValue);
	}
}
