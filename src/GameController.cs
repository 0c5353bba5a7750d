/*
 * Drives the app's screen navigation as a singleton: a GameState machine swaps one main panel at a
 * time, and a SubState tracks which overlay sub panel is open. Public methods such as Shop() or
 * Inventory() ignore repeat calls, then the private state methods start the panel fade-out and
 * record the new state; a coroutine finishes the swap a frame or more later, reading that recorded
 * state. Sub panels are opened by name and closed by passing null or an empty name, and the Escape
 * key closes the open one before falling back to the shop. It also holds rarity colors, sprites
 * and clips, plays sounds, toggles sound and music, and flips the shop sort order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null while this component is disabled;
    /// other scripts reach the controller through it.
    /// </summary>
    public static GameController instance;

    #region Public variables

    [Header( "Rare colors" )]
    public Color commonColor = new Color(176f / 255, 195f / 255, 217f / 255);
    public Color uncommonColor = new Color(94f / 255, 152f / 255, 217f / 255);
    public Color rareColor = new Color(75f / 255, 105f / 255, 255f / 255);
    public Color mythicalColor = new Color(136f / 255, 71f / 255, 255f / 255);
    public Color legendaryColor = new Color(211f / 255, 44f / 255, 230f / 255);
    public Color ancientColor = new Color(235f / 255, 75f / 255, 75f / 255);
    public Color immortalColor = new Color(228f / 255, 174f / 255, 51f / 255);
    public Color arcanaColor = new Color(136f / 255, 71f / 255, 255f / 255);

    /// <summary>
    /// These main panels are collected into _panels by FullFillPanelsList, except menu, which
    /// SetPanel and WaitForMainPanelAnimation fade on their own.
    /// </summary>
    [Header("Main panels")]
    public UIPanel shop;
    public UIPanel treasureOpener;
    public UIPanel menu;
    public UIPanel inventory;
    public UIPanel top;
    public UIPanel profile;
    public UIPanel loadingScreen;
    public UIPanel donate;

    /// <summary>
    /// Sub panels are shown through SetSubstate or SetSubstateByGoName, which play a FadeIn clip on
    /// an Animation component each of them must carry.
    /// </summary>
    [Header( "Sub panels" )]
    public UIPanel acceptItemsPanel;
    public UIPanel changeNicknamePanel;
    public UIPanel changeAvatarGlowColorPanel;
    public UIPanel changeAvatarPanel;
    public UIPanel backgroudColorPanel;
    public UIPanel invetoryItemInfoPanel;
    public UIPanel itemInfoPanel;
    public UIPanel acceptItemsInRoulettePanel;
    public UIPanel showInfoAboutDotaPanel;
    public UIPanel noInternetConnectionAdvPanel;
    public UIPanel rateUsPanel;
    public UIPanel changeLanguage;

    [Header( "Something" )]
    public UIButton shopButton;
    public UIButton inventoryButton;
    public UIButton topButton;
    public Transform currentWindowSprite;

    /// <summary>
    /// centerOnChild is recentered once in Start; centerOnShopChild reports the centered shop page
    /// to RefreshCurShopPage.
    /// </summary>
    public UICenterOnChild centerOnChild;
    public UICenterOnChild centerOnShopChild;

    public GameObject kappaPride;
    public UILabel curPageLabel;
    public UILabel pagesCountLabel;

    public Animation curSortSpriteAnim;

    /// <summary>
    /// Read by RateUs, which multiplies it by 60 to get the wait in seconds.
    /// </summary>
    public int minutesToShowRateUsTable;
    public int minutesToRandomEvent;

    [Header( "Rare sprites" )]
    public UISprite commonSprite;
    public UISprite uncommonSprite;
    public UISprite rareSprite;
    public UISprite mythicalSprite;
    public UISprite legendarySprite;
    public UISprite ancientSprite;
    public UISprite immortalSprite;
    public UISprite arcanaSprite;

    [Header( "Rare Line sprites" )]
    public UISprite commonSpriteLine;
    public UISprite uncommonSpriteLine;
    public UISprite rareSpriteLine;
    public UISprite mythicalSpriteLine;
    public UISprite legendarySpriteLine;
    public UISprite ancientSpriteLine;
    public UISprite immortalSpriteLine;
    public UISprite arcanaSpriteLine;

    [Header("Audio")]
    public AudioSource soundSource;
    public AudioSource musicSource;
    public AudioClip commonAudio;
    public AudioClip uncommonAudio;
    public AudioClip rareAudio;
    public AudioClip mythicalAudio;
    public AudioClip legendaryAudio;
    public AudioClip ancientAudio;
    public AudioClip immortalAudio;
    public AudioClip arcanaAudio;
    public AudioClip rouletteAudio;
    public AudioClip mainThemeAudio;
    public AudioClip sellAudio;

    public Animation soundToggle;
    public Animation musicToggle;

    #endregion

    #region Enums
    /// <summary>
    /// Shop sort direction; _sort starts at low because it is the first member, so the first
    /// ChangeSortInShop call switches to high.
    /// </summary>
    public enum Sort
    {
        low,
        high
    }
    #endregion

    #region Private variables

    /// <summary>
    /// Filled once by FullFillPanelsList; _SetCurrentPanel walks it in order, and the panel-swap
    /// code matches its entries by GameObject name.
    /// </summary>
    private List< UIPanel > _panels;
    private UIPanel _lastPanel;
    private UIPanel _currentPanel;

    private List< UIPanel > _subPanels;
    private UIPanel _lastSubPanel;
    private UIPanel _currentSubPanel;

    /// <summary>
    /// _lastState holds the state from before the most recent _setState call;
    /// WaitForMainPanelAnimation uses both values to decide whether the menu fades back in.
    /// </summary>
    private GameState _gameState;
    private GameState _lastState;

    /// <summary>
    /// Any value other than None means a sub panel is open; RateUs waits on it and the Escape key
    /// checks it first.
    /// </summary>
    private SubState _subState;
    private SubState _lastSubState;

    private Sort _sort;

    #endregion

    private int _lastShopPage = 1;
    private int _curShopPage = 1;

    /// <summary>
    /// The panel lists must exist before _SetCurrentPanel runs, because it walks _panels to find
    /// the active panel.
    /// </summary>
    private void Start()
    {
        FullFillPanelsList();
        FullFillSubPanelsList();

        _SetCurrentPanel();

        centerOnChild.Recenter();

        // Shows the total as " / N"; curPageLabel holds the current page number next to it.
        pagesCountLabel.text = " / " + Treasures.instance.GetPagesCount();

        centerOnShopChild.onCenter += RefreshCurShopPage;

        StartCoroutine( RateUs() );
    }

    /// <summary>
    /// Waits minutesToShowRateUsTable minutes (for example 5 gives 300 seconds). If a sub panel is
    /// open at that point, it waits for that panel to close before opening the rate-us panel, so it
    /// does not replace a panel the user is using.
    /// </summary>
    private IEnumerator RateUs()
    {
        yield return new WaitForSeconds( minutesToShowRateUsTable * 60 );

        if ( _subState != SubState.None )
        {
            yield return StartCoroutine( WaitForEndSubState() );

            print("Rate us");

            SetSubstate( "ShowRateUs" );
        }
        else
        {
            print( "Rate us" );

            SetSubstate( "ShowRateUs" );
        }
    }

    /// <summary>
    /// Polls once per second rather than every frame, until _subState returns to None.
    /// </summary>
    private IEnumerator WaitForEndSubState()
    {
        while ( _subState != SubState.None )
        {
            yield return new WaitForSeconds(1 );
        }
    }

    /// <summary>
    /// Shop page children are named with zero-based integers, so a centered child named "0" shows
    /// page 1; a non-numeric name makes int.Parse throw.
    /// </summary>
    private void RefreshCurShopPage( GameObject centeredObject )
    {
        curPageLabel.text = (int.Parse( centeredObject.name ) + 1).ToString();
    }

    #region Methods

    /// <summary>
    /// Returns early once the list is built, so SetPanelWithoutAnim can call it before Start
    /// without adding duplicate entries.
    /// </summary>
    private void FullFillPanelsList()
    {
        if ( _panels != null )
            return;

        _panels = new List< UIPanel >();
        _panels.Add( shop );
        _panels.Add( treasureOpener );
        _panels.Add( inventory );
        _panels.Add( top );
        _panels.Add( profile );
        _panels.Add( loadingScreen );
        _panels.Add( donate );
    }

    /// <summary>
    /// Built the same way as _panels, but holds only five of the sub panels.
    /// </summary>
    private void FullFillSubPanelsList()
    {
        if ( _subPanels != null )
            return;

        _subPanels = new List< UIPanel >();
        _subPanels.Add( acceptItemsPanel );
        _subPanels.Add( changeNicknamePanel );
        _subPanels.Add( changeAvatarGlowColorPanel );
        _subPanels.Add( changeAvatarPanel );
        _subPanels.Add( changeLanguage );
    }

    /// <summary>
    /// Refreshes _currentPanel first, so the fade-out plays on the panel actually on screen. The
    /// switch also fades out the menu for the treasure opener, profile and donate screens; a name
    /// without a case, such as "Inventory", starts no fade here. The actual swap happens later in
    /// WaitForMainPanelAnimation.
    /// </summary>
    private void SetPanel( string panelName )
    {
        _SetCurrentPanel();

        switch ( panelName )
        {
            case "Shop":
                _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                break;
            case "TreasureOpener":
                menu.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                break;
            case "Profile":
                menu.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                break;
            case "Roulette":
                _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                break;
            case "LoadingScreen":
                _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                break;
            case "Donate":
                menu.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeOut" );
                break;
        }

        StartCoroutine( WaitForMainPanelAnimation( _currentPanel.gameObject.GetComponent< Animation >(), panelName ) );
    }

    /// <summary>
    /// Does the same swap as SetPanel, but always fades the current panel and uses the passed
    /// object's name as the target panel name, so a UI callback can pass the clicked object.
    /// </summary>
    private void SetPanelGO( GameObject go )
    {
        _SetCurrentPanel();

        _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeOut" );

        StartCoroutine( WaitForMainPanelAnimation( _currentPanel.gameObject.GetComponent< Animation >(), go.name ) );
    }

    /// <summary>
    /// Swaps panels at once with no fades: the current panel is hidden, the panel whose name
    /// matches is shown, every other panel is hidden, and each panel gets Refresh.
    /// </summary>
    public void SetPanelWithoutAnim( string panelName )
    {
        FullFillPanelsList();
        _SetCurrentPanel();

        _lastPanel = _currentPanel;

        NGUITools.SetActive( _currentPanel.gameObject, false );

        foreach ( UIPanel panel in _panels )
        {
            if ( panel.name == panelName )
            {
                _currentPanel = panel;
                NGUITools.SetActive( _currentPanel.gameObject, true );
            }
            else
            {
                NGUITools.SetActive( panel.gameObject, false );
            }

            panel.Refresh();
        }

        // If no name matched, _currentPanel is still the panel hidden above, so this line shows it
        // again and the screen is not left empty.
        NGUITools.SetActive( _currentPanel.gameObject, true );
    }

    /// <summary>
    /// The do-while yields at least one frame before it checks, so the calling state method has
    /// already run _setState by the time the checks below read _gameState and _lastState.
    /// </summary>
    private IEnumerator WaitForMainPanelAnimation( Animation animation, string panelName )
    {
        do
        {
            yield return null;
        }
        while ( animation.isPlaying );

        NGUITools.SetActive( _currentPanel.gameObject, false );

        // The menu fades back in only when the new state is not TreasureInfo, Donate or Profile
        // and the previous state was not Shop, Inventory or Top. For example, going from Profile
        // to Shop passes both tests and fades the menu in, while going from Shop to Inventory
        // fails the second test and leaves the menu as it is.
        if ( _gameState != GameState.TreasureInfo && _gameState != GameState.Donate && _gameState != GameState.Profile && 
            _lastState != GameState.Shop && _lastState != GameState.Inventory && _lastState != GameState.Top )
        {
            menu.gameObject.GetComponent< Animation >().Play( "FadeIn" );
        }

        // If no panel has this name, _currentPanel stays the panel just hidden, and the lines
        // below show it and fade it in again.
        foreach ( UIPanel panel in _panels )
        {
            if ( panel.name == panelName )
            {
                _currentPanel = panel;
            }
        }

        NGUITools.SetActive( _currentPanel.gameObject, true );
        _currentPanel.gameObject.GetComponent< Animation >().Play( "FadeIn" );
    }

    /// <summary>
    /// Saves the old current panel first, then takes the last active panel in list order; if no
    /// panel is active, _currentPanel keeps its previous value.
    /// </summary>
    private void _SetCurrentPanel()
    {
        _lastPanel = _currentPanel;

        for ( int i = 0; i < _panels.Count; i++ )
        {
            if ( _panels[ i ].gameObject.activeInHierarchy )
            {
                _currentPanel = _panels[ i ];
            }
        }
    }
    #endregion

    private void OnEnable()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
    }

    #region State Machine
    /// <summary>
    /// Loading is the first member, so _gameState starts there and the first Loading() call returns
    /// without doing anything.
    /// </summary>
    public enum GameState
    {
        Loading,
        Shop,
        TreasureInfo,
        Inventory,
        Top,
        Profile,
        Donate
    }

    public enum SubState
    {
        None,
        AcceptItems,
        ChangeNickname,
        AvatarGlow,
        ChangeAvatar,
        BackgroundPanel,
        InventoryItemInfo,
        ShowItemInfo,
        AcceptItemsInRoulette,
        ShowInfoAboutDota,
        NoInternetConnectionAdv,
        RateUs,
        ChangeLanguage
    }

    /// <summary>
    /// Runs exit work for the state being left (leaving TreasureInfo returns every pooled gift
    /// object), then moves the old value into _lastState before storing the new one.
    /// </summary>
    private void _setState( GameState value )
    {
        switch ( _gameState )
        {
            case ( GameState.Loading ):

                break;
            case ( GameState.Shop ):
                
                break;
            case ( GameState.TreasureInfo ):
                GiftsPooler.instance.TurnOffAllPulledObjects();
                break;
        }

        _lastState = _gameState;
        _gameState = value;
    }

    /// <summary>
    /// Each state method starts the panel fade first and sets the state after it; the coroutine
    /// started by SetPanel reads the new state a frame later.
    /// </summary>
    private void _stateLoading()
    {
        SetPanel( "Loading" );

        _setState( GameState.Loading );
    }

    private void _stateShop()
    {
        SetPanel( "Shop" );

        _setState( GameState.Shop );
    }

    private void _stateDonate()
    {
        SetPanel( "Donate" );

        _setState( GameState.Donate );
    }

    private void _stateInventory()
    {
        SetPanel( "Inventory" );

        _setState( GameState.Inventory );
    }

    private void _stateProfile()
    {
        SetPanel( "Profile" );

        _setState( GameState.Profile );
    }

    private void _stateTreasureOpening()
    {
        SetPanel( "TreasureOpener" );

        _setState( GameState.TreasureInfo );
    }

    /// <summary>
    /// The Top state shows the panel named "Roulette".
    /// </summary>
    private void _stateTop()
    {
        SetPanel( "Roulette" );

        _setState( GameState.Top );
    }

    /// <summary>
    /// In the Shop, Inventory and Top states, the highlight sprite eases its x position toward the
    /// matching tab button. The blend factor is deltaTime × 6, so at 60 frames per second it is
    /// about 0.1 and the sprite covers roughly a tenth of the remaining gap each frame.
    /// </summary>
    private void Update()
    {
        switch ( _gameState )
        {
            case ( GameState.Shop ):
                currentWindowSprite.localPosition =
                    new Vector3(
                        Mathf.Lerp( currentWindowSprite.localPosition.x,
                                    shopButton.transform.localPosition.x,
                                    Time.deltaTime * 6 ),
                        currentWindowSprite.localPosition.y,
                        currentWindowSprite.localPosition.z );
                break;
            case ( GameState.Inventory ):
                currentWindowSprite.localPosition =
                    new Vector3(
                        Mathf.Lerp( currentWindowSprite.localPosition.x,
                                    inventoryButton.transform.localPosition.x,
                                    Time.deltaTime * 6 ),
                        currentWindowSprite.localPosition.y,
                        currentWindowSprite.localPosition.z );
                break;
            case ( GameState.Top ):
                currentWindowSprite.localPosition =
                    new Vector3(
                        Mathf.Lerp( currentWindowSprite.localPosition.x,
                                    topButton.transform.localPosition.x,
                                    Time.deltaTime * 6 ),
                        currentWindowSprite.localPosition.y,
                        currentWindowSprite.localPosition.z );
                break;
        }

        // Escape closes an open sub panel first; only when no sub panel is open does it return to
        // the shop from another state.
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            if ( _subState != SubState.None )
            {
                SetSubstateByGoName( null );
            }
            else if ( _gameState != GameState.Shop )
            {
                Shop();
            }
        }
    }

    /// <summary>
    /// The public entry points ignore a call for the state that is already active, so repeated
    /// button presses do not restart the fade.
    /// </summary>
    public void Loading()
    {
        if ( _gameState == GameState.Loading )
        {
            return;
        }

        _stateLoading();
    }

    public void Shop()
    {
        if ( _gameState == GameState.Shop )
        {
            return;
        }

        _stateShop();
    }

    public void Donate()
    {
        if ( _gameState == GameState.Donate )
        {
            return;
        }

        _stateDonate();
    }

    public void Inventory()
    {
        if ( _gameState == GameState.Inventory )
        {
            return;
        }

        _stateInventory();
    }

    public void Top()
    {
        if ( _gameState == GameState.Top )
        {
            return;
        }

        _stateTop();
    }

    public void Profile()
    {
        if ( _gameState == GameState.Profile )
        {
            return;
        }

        _stateProfile();
    }

    /// <summary>
    /// Unlike the other entry points, this one has no same-state check and runs every time it is
    /// called.
    /// </summary>
    public void TreasureOpening()
    {
        _stateTreasureOpening();
    }

    /// <summary>
    /// Maps a UI object's name to its sub panel, shows that panel and plays FadeIn; passing null
    /// closes the current sub panel instead. A name with no case leaves _currentSubPanel and
    /// _subState as they were, so the lines below act on whichever panel was set before.
    /// </summary>
    public void SetSubstateByGoName( GameObject obj )
    {
        if ( obj != null )
        {
            switch ( obj.name )
            {
                case ( "AcceptItems" ):
                    _currentSubPanel = acceptItemsPanel;
                    _subState = SubState.AcceptItems;
                    break;
                case ( "ChangeNickname" ):
                    _currentSubPanel = changeNicknamePanel;
                    _subState = SubState.ChangeNickname;
                    break;
                case ( "ChangeAvatarGlowColor" ):
                    _currentSubPanel = changeAvatarGlowColorPanel;
                    _subState = SubState.AvatarGlow;
                    break;
                case ( "ChangeAvatar" ):
                    _currentSubPanel = changeAvatarPanel;
                    _subState = SubState.ChangeAvatar;
                    break;
                case ( "BackgroundColor" ):
                    _currentSubPanel = backgroudColorPanel;
                    _subState = SubState.BackgroundPanel;
                    break;
                case ( "InventoryItemInfo" ):
                    _currentSubPanel = invetoryItemInfoPanel;
                    _subState = SubState.InventoryItemInfo;
                    break;
                case ( "ShowItemInfo" ):
                    _currentSubPanel = itemInfoPanel;
                    _subState = SubState.ShowItemInfo;
                    break;
                case ( "AcceptItemsInRoulette" ):
                    _currentSubPanel = acceptItemsInRoulettePanel;
                    _subState = SubState.AcceptItemsInRoulette;
                    break;
                case ( "ShowInfoAboutDota" ):
                    _currentSubPanel = showInfoAboutDotaPanel;
                    _subState = SubState.ShowInfoAboutDota;
                    break;
                case ( "NoInternetConnectionAdv" ):
                    _currentSubPanel = noInternetConnectionAdvPanel;
                    _subState = SubState.NoInternetConnectionAdv;
                    break;
                case ( "ShowRateUs" ):
                    _currentSubPanel = rateUsPanel;
                    _subState = SubState.RateUs;
                    break;
                case ("ChangeLanguage"):
                    _currentSubPanel = changeLanguage;
                    _subState = SubState.ChangeLanguage;
                    break;
            }

            NGUITools.SetActive( _currentSubPanel.gameObject, true );
            _currentSubPanel.GetComponent< Animation >().Play( "FadeIn" );
        }
        else
        {
            // The fade-out coroutine starts before _subState is set to None; it acts on
            // _currentSubPanel, which is not cleared.
            StartCoroutine( WaitForSubPanelFadeOut() );
            _subState = SubState.None;
        }
    }

    /// <summary>
    /// String version of SetSubstateByGoName with the same name table; null or empty closes the
    /// current sub panel, which is how ShowRateUsSite uses it with string.Empty.
    /// </summary>
    public void SetSubstate( string name )
    {
        if ( !string.IsNullOrEmpty( name ) )
        {
            switch ( name )
            {
                case ( "AcceptItems" ):
                    _currentSubPanel = acceptItemsPanel;
                    _subState = SubState.AcceptItems;
                    break;
                case ( "ChangeNickname" ):
                    _currentSubPanel = changeNicknamePanel;
                    _subState = SubState.ChangeNickname;
                    break;
                case ( "ChangeAvatarGlowColor" ):
                    _currentSubPanel = changeAvatarGlowColorPanel;
                    _subState = SubState.AvatarGlow;
                    break;
                case ( "ChangeAvatar" ):
                    _currentSubPanel = changeAvatarPanel;
                    _subState = SubState.ChangeAvatar;
                    break;
                case ( "BackgroundColor" ):
                    _currentSubPanel = backgroudColorPanel;
                    _subState = SubState.BackgroundPanel;
                    break;
                case ( "InventoryItemInfo" ):
                    _currentSubPanel = invetoryItemInfoPanel;
                    _subState = SubState.InventoryItemInfo;
                    break;
                case ( "ShowItemInfo" ):
                    _currentSubPanel = itemInfoPanel;
                    _subState = SubState.ShowItemInfo;
                    break;
                case ( "AcceptItemsInRoulette" ):
                    _currentSubPanel = acceptItemsInRoulettePanel;
                    _subState = SubState.AcceptItemsInRoulette;
                    break;
                case ( "ShowInfoAboutDota" ):
                    _currentSubPanel = showInfoAboutDotaPanel;
                    _subState = SubState.ShowInfoAboutDota;
                    break;
                case ( "NoInternetConnectionAdv" ):
                    _currentSubPanel = noInternetConnectionAdvPanel;
                    _subState = SubState.NoInternetConnectionAdv;
                    break;
                case ( "ShowRateUs" ):
                    _currentSubPanel = rateUsPanel;
                    _subState = SubState.RateUs;
                    break;
                case ("ChangeLanguage"):
                    _currentSubPanel = changeLanguage;
                    _subState = SubState.ChangeLanguage;
                    break;
            }

            NGUITools.SetActive( _currentSubPanel.gameObject, true );
            _currentSubPanel.GetComponent< Animation >().Play( "FadeIn" );
        }
        else
        {
            StartCoroutine( WaitForSubPanelFadeOut() );
            _subState = SubState.None;
        }
    }

    /// <summary>
    /// Plays no animation itself: it waits for whatever is playing on the sub panel to finish and
    /// then hides the panel. If nothing is playing, the loop ends at once and the panel is hidden
    /// during the StartCoroutine call itself.
    /// </summary>
    private IEnumerator WaitForSubPanelFadeOut()
    {
        while ( _currentSubPanel.GetComponent< Animation >().isPlaying )
        {
            yield return null;
        }

        NGUITools.SetActive( _currentSubPanel.gameObject, false );
    }

    /// <summary>
    /// Picks the clip for the item's rarity and plays it on soundSource; a value with no case
    /// replays whatever clip was set last.
    /// </summary>
    public void PlayAudio( AppData.Rare audio )
    {
        switch ( audio )
        {
            case AppData.Rare.Common:
                soundSource.clip = commonAudio;
                break;
            case AppData.Rare.Uncommon:
                soundSource.clip = uncommonAudio;
                break;
            case AppData.Rare.Rare:
                soundSource.clip = rareAudio;
                break;
            case AppData.Rare.Mythical:
                soundSource.clip = mythicalAudio;
                break;
            case AppData.Rare.Legendary:
                soundSource.clip = legendaryAudio;
                break;
            case AppData.Rare.Ancient:
                soundSource.clip = ancientAudio;
                break;
            case AppData.Rare.Immortal:
                soundSource.clip = immortalAudio;
                break;
            case AppData.Rare.Arcana:
                soundSource.clip = arcanaAudio;
                break;
        }

        soundSource.Play();
    }

    #endregion

    /// <summary>
    /// Flips the object's active state on each call.
    /// </summary>
    public void KappaPride()
    {
        NGUITools.SetActive( kappaPride, !kappaPride.activeSelf );
    }

    /// <summary>
    /// Alternates the sort direction on each call, sliding the indicator and asking Treasures to
    /// re-sort to match.
    /// </summary>
    public void ChangeSortInShop()
    {
        switch ( _sort )
        {
            case Sort.low:
                curSortSpriteAnim.Play( "SlideRight" );
                _sort = Sort.high;

                Treasures.instance.HighestSort();
                break;
            case Sort.high:
                curSortSpriteAnim.Play( "SlideLeft" );
                _sort = Sort.low;

                Treasures.instance.LowestSort();
                print( "Lowest sort" );
                break;
        }
    }

    /// <summary>
    /// Reads the saved flag from Player and switches to the opposite setting.
    /// </summary>
    public void TurnOnOffSound()
    {
        if ( Player.instance.GetSound() == true )
        {
            TurnOffSound();
        }
        else
        {
            TurnOnSound();
        }
    }

    public void TurnOnOffMusic()
    {
        if ( Player.instance.GetMusic() == true )
        {
            TurnOffMusic();
        }
        else
        {
            TurnOnMusic();
        }
    }

    /// <summary>
    /// Each of these four methods keeps three things in step: the toggle animation, the flag stored
    /// in Player, and the mute state of the audio source.
    /// </summary>
    public void TurnOnSound()
    {
        soundToggle.Play( "SlideLeft" );
        Player.instance.SetSound( true );
        soundSource.mute = false;
    }

    public void TurnOffSound()
    {
        soundToggle.Play( "SlideRight" );
        Player.instance.SetSound( false );
        soundSource.mute = true;
    }

    public void TurnOnMusic()
    {
        musicToggle.Play( "SlideLeft" );
        Player.instance.SetMusic( true );
        musicSource.mute = false;
    }

    public void TurnOffMusic()
    {
        musicToggle.Play( "SlideRight" );
        Player.instance.SetMusic( false );
        musicSource.mute = true;
    }

    public GameState GetState() { return _gameState; }

    public SubState GetSubState() { return _subState; }

    /// <summary>
    /// Opens an external web page in the default browser.
    /// </summary>
    public void ShowDota2Site()
    {
        Application.OpenURL( "http://www.dota2.com" );
    }

    /// <summary>
    /// Opens the store page, then closes the open sub panel through SetSubstate's empty-name path.
    /// </summary>
    public void ShowRateUsSite()
    {
        Application.OpenURL( "https://play.google.com/store/apps/details?id=com.TalsaRix.TreasureSimulator2" );

        SetSubstate( string.Empty );
    }

    /// <summary>
    /// Music and sound effects use separate sources, so the toggles above can mute each one on its
    /// own.
    /// </summary>
    public void PlayMainTheme()
    {
        musicSource.clip = mainThemeAudio;
        musicSource.Play();
    }

    /// <summary>
    /// Sound effects share soundSource, so starting one replaces any effect still playing.
    /// </summary>
    public void PlayRouletteSound()
    {
        soundSource.clip = rouletteAudio;
        soundSource.Play();
    }

    public void PlaySellSound()
    {
        soundSource.clip = sellAudio;
        soundSource.Play();
    }
}
