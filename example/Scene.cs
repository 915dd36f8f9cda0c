/*
 * Builds the game's whole object tree in code, then acts as the console's command interpreter.
 * Build creates each root inactive and attaches components. It wires their fields by hand or
 * through fill, which gives unset Unity-object fields of game types a named child or asset.
 * Templates go under the Prefabs holder and are registered by path before the window builders load
 * them back through Resources. Only when all is wired are the roots other than Prefabs activated.
 * Execute turns each line into a GameLoop command, a reflective call or set through invoke, a key
 * press, a wait, or a Show snapshot rendered by describe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using I2.Loc;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene as a scene file would hold it: its GameObjects with the game's components and
/// their fields wired, and the prefabs under an inactive holder, registered with Resources. Also
/// runs a player's commands against it.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Public types of the game's assembly, keyed by simple name so launcher and console names need
    /// no namespace; where two types share a name the first one found wins, and an unknown name
    /// throws KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<string, Type> types = typeof(GameLoop).Assembly.GetTypes()
        .Where(t => t.IsPublic).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

    /// <summary>
    /// Builds the scene, with GameLoop or the named launcher, and starts it.
    /// </summary>
    public static void Build(string launcher = null)
    {
        Host.Reset();
        var roots = new List<GameObject>();

        // Each root is created inactive and collected in roots; nothing in the scene starts until
        // the activation loop at the end of Build.
        GameObject player = root(roots, "Player");
        player.AddComponent<vp_FPPlayerEventHandler>();
        player.AddComponent<vp_FPWeaponHandler>();
        fill(player.AddComponent<Player>());
        child(player, "Camera").AddComponent<UFPSCamera>();

        root(roots, "ScreenFade").AddComponent<ScreenFade>();
        fill(root(roots, "UISounds").AddComponent<UISounds>());

        // With no launcher named, the standard GameLoop root is built here; with one, this root is
        // left out and the launcher's root is added after the windows instead.
        if (launcher == null)
        {
            GameObject loop = root(roots, "GameLoop");
            loop.AddComponent<GameAccount>();
            loop.AddComponent<GameLoop>();
            GameManager manager = loop.AddComponent<GameManager>();
            // fill is not used on GameManager, so its shader collection and its pause and resume
            // snapshots are set by hand, each a new asset with a name.
            manager.Shaders = new ShaderVariantCollection { name = "Shaders" };
            manager.AudioSnapshotOnPause = new[] { new AudioMixerSnapshot { name = "Paused" } };
            manager.AudioSnapshotOnResume = new[] { new AudioMixerSnapshot { name = "Playing" } };
        }

        // Order matters: buildPrefabs registers Shop/Page, Shop/Card and Missions/Entry, which
        // buildWindows and buildSpellBook then load through Resources.
        buildPrefabs(roots);
        buildTutorials(roots);
        buildWindows(roots);

        if (launcher != null)
        {
            // The launcher root is the last one created, so it is activated after every window
            // exists; an unknown name throws here, outside Execute's catch, and leaves Build.
            root(roots, "Launcher").AddComponent(types[launcher]);
        }

        // Roots are activated in the order they were created, so their components start with every
        // field already wired; Prefabs stays inactive so the templates under it never start.
        foreach (GameObject go in roots.Where(r => r.name != "Prefabs"))
        {
            go.SetActive(true);
        }
    }

    private static void buildPrefabs(List<GameObject> roots)
    {
        // Everything under this holder stays inactive; the Game objects built under it are
        // registered by path as templates.
        GameObject prefabs = root(roots, "Prefabs");

        foreach (string mode in new[] { "Intro", "Running", "Witch" })
        {
            // Each mode gets Prefabs/<mode>/Game with its own Player, whose transform becomes
            // PlayerLocator; mode Witch, for example, registers Witch/Game and a material named
            // WitchSkybox under Witch/Skybox.
            GameObject game = child(child(prefabs, mode), "Game");
            GameImplementation impl = game.AddComponent<GameImplementation>();
            GameObject modePlayer = child(game, "Player");
            fill(modePlayer.AddComponent<Player>());
            modePlayer.AddComponent<vp_FPPlayerDamageHandler>();
            impl.PlayerLocator = modePlayer.transform;
            // Intro gets only an intro length; Running and Witch both get a RunningGameState and
            // pickups, and only Running adds the Cabin.
            if (mode == "Intro")
            {
                impl.IntroLength = 5;
            }
            else
            {
                impl.State = game.AddComponent<RunningGameState>();
                impl.Pickups = true;
            }
            if (mode == "Running")
            {
                // fill creates the Cabin's GameObject and AudioSource children, such as Nailgun
                // and Ambience; its Buttons array is skipped by fill because arrays are not Unity
                // objects, so it is set by hand below.
                impl.Cabin = fill(child(game, "Cabin").AddComponent<Cabin>());
                Button door = button(impl.Cabin.gameObject, "DoorTrigger", impl.Cabin.OnDoorClicked);
                Button nailgun = impl.Cabin.Nailgun.AddComponent<Button>();
                nailgun.onClick.AddListener(impl.Cabin.OnNailgunClicked);
                // Cabin.DisableAllButtonsBut matches GameObject names, so these two answer to
                // DoorTrigger and Nailgun.
                impl.Cabin.Buttons = new[] { door, nailgun };
            }
            Host.Register(mode + "/Game", game);
            Host.Register(mode + "/Skybox", new Material { name = mode + "Skybox" });
        }

        // fill gives the card a SkipCost under Cost, filled in turn because its type has no
        // namespace; skipCost then makes it a button with a localised price.
        ShopItem card = fill(child(prefabs, "Card").AddComponent<ShopItem>());
        skipCost(card.Cost);
        card.PriceCTA.text = "Buy";
        Host.Register("Shop/Card", card.gameObject);

        ShopPage page = fill(child(prefabs, "Page").AddComponent<ShopPage>());
        localize(page.Message, page.OnLocaliseMessage);
        // fill skips fields ending in Prefab, so TabPrefab and CardPrefab are set here; the tab is
        // a button placed directly under the inactive holder.
        page.TabPrefab = button(prefabs, "Tab", null);
        page.CardPrefab = card;
        Host.Register("Shop/Page", page.gameObject);

        MissionEntry entry = fill(child(prefabs, "Entry").AddComponent<MissionEntry>());
        skipCost(entry.Skip);
        entry.RateButton.AddComponent<Button>();
        entry.CompleteMark.AddComponent<Text>().text = "Complete";
        Host.Register("Missions/Entry", entry.gameObject);
    }

    private static void buildTutorials(List<GameObject> roots)
    {
        GameObject tutorials = root(roots, "Tutorials");
        tutorials.AddComponent<Tutorials>();
        // The overlays start inactive, so Show reports no tutorial until something activates one.
        foreach (string name in new[] { "RunTutorial", "NailgunTutorial1", "NailgunTutorial4", "BoostTutorial1", "BoostTutorial2", "BoostTutorial3", "BoostTutorial4", "SpellPieceTutorial" })
        {
            child(tutorials, name).SetActive(false);
        }
        // Child indices follow the names above: index 3 is BoostTutorial1, which holds the cabin
        // hands, and index 4 is BoostTutorial2, which holds the shop hands.
        GameObject cabinHands = tutorials.transform.GetChild(3).gameObject;
        // Hands are named Hand plus a charm id, such as Hand LC_F-BOMB, and exist before the
        // tutorial component is added; the shop hands below are Hand 0 to Hand 2.
        foreach (string id in new[] { "LC_HEALTH_PACKS", "LC_DEADITE_OFF", "LC_RABBITS_FOOT", "LC_F-BOMB" })
        {
            child(cabinHands, "Hand " + id);
        }
        cabinHands.AddComponent<BoostCabinTutorial>();
        GameObject shopHands = tutorials.transform.GetChild(4).gameObject;
        for (int i = 0; i < 3; i++)
        {
            child(shopHands, "Hand " + i);
        }
        shopHands.AddComponent<BoostShopTutorial>();
    }

    private static void buildWindows(List<GameObject> roots)
    {
        // One definition shared by ShopWindow and CurrencyWindow: page 0 lists Blood and Tokens,
        // page 1 lists Weapons, Charms and Revives.
        var shop = new ShopDefinition
        {
            Pages = new[]
            {
                new ShopPageDefinition { Categories = new[] { "Blood", "Tokens" } },
                new ShopPageDefinition { Categories = new[] { "Weapons", "Charms", "Revives" } }
            }
        };
        // buildPrefabs must already have registered these paths.
        ShopPage pagePrefab = ((GameObject)Resources.Load<GameObject>("Shop/Page")).GetComponent<ShopPage>();
        GameObject cardPrefab = Resources.Load<GameObject>("Shop/Card");

        foreach (string menu in new[] { "StartMenu", "SetupMenu", "PausedMenu", "SettingsMenu" })
        {
            // Each menu is a plain WindowBase whose panel holds a Title label showing the menu's
            // own name.
            WindowBase w = window<WindowBase>(roots, menu);
            label(panel(w), "Title", menu);
            if (menu == "SettingsMenu")
            {
                button(panel(w), "BackButton", Menu.HideSettingsMenu);
            }
        }
        // StartMenu is the only one of the four menus given an AudioSource.
        roots.First(r => r.name == "StartMenu").AddComponent<AudioSource>();

        GameHUD hud = window<GameHUD>(roots, "GameHUD");
        hud.PauseButton = button(panel(hud), "PauseButton", null).gameObject;
        // Passing the panel makes fill put the result window's fields under it, so they show and
        // hide with the panel and describe reports them.
        fill(window<ResultWindow>(roots, "ResultWindow"), panel("ResultWindow", roots));

        CabinHUD cabin = window<CabinHUD>(roots, "CabinHUD");
        cabin.ShopButton = button(panel(cabin), "StoreSign", cabin.OnShop).gameObject;
        cabin.SettingButton = button(panel(cabin), "SettingButton", cabin.OnSettings).gameObject;
        cabin.VideoButton = button(panel(cabin), "VideoButton", cabin.OnVideo).gameObject;
        cabin.SpellBookButtonOpen = button(panel(cabin), "SpellBookOpen", cabin.OnSpellBook).gameObject;
        cabin.SpellBookButtonOpen.AddComponent<AudioSource>();
        cabin.SpellBookButtonClosed = button(panel(cabin), "SpellBookClosed", cabin.OnSpellBook).gameObject;
        GameObject totem = child(panel(cabin), "WitchTotem");
        cabin.WitchTotem = totem.AddComponent<Animator>();
        var buttons = new List<Button>();
        // Every child of the cabin panel is collected; WitchTotem has no Button and yields null,
        // which the filter below drops.
        foreach (Transform t in panel(cabin).transform)
        {
            buttons.Add(t.GetComponent<Button>());
        }
        // Each entry is button name:charm id, and id is declared inside the loop so each lambda
        // keeps its own; FBomb, for example, calls OnWitchTotemLuckyCharmClick with LC_F-BOMB.
        foreach (var charm in new[] { "HealthPacks:LC_HEALTH_PACKS", "DeaditeOff:LC_DEADITE_OFF", "RabbitsFoot:LC_RABBITS_FOOT", "FBomb:LC_F-BOMB" })
        {
            string id = charm.Split(':')[1];
            buttons.Add(button(totem, charm.Split(':')[0], () => cabin.OnWitchTotemLuckyCharmClick(id)));
        }
        // Resulting order: StoreSign, SettingButton, VideoButton, SpellBookOpen, SpellBookClosed,
        // then the four charm buttons, nine in all.
        cabin.Buttons = buttons.Where(b => b != null).ToArray();

        // ShopWindow and CurrencyWindow share the same definition object and page template.
        ShopWindow shopWindow = fill(window<ShopWindow>(roots, "ShopWindow"), panel("ShopWindow", roots));
        shopWindow.Content = shop;
        shopWindow.PagePrefab = pagePrefab;
        CurrencyWindow currency = window<CurrencyWindow>(roots, "CurrencyWindow");
        currency.Content = shop;
        currency.PagePrefab = pagePrefab;

        buildSpellBook(roots);

        Achievements achievements = window<Achievements>(roots, "Achievements");
        // scores returns the FriendsOnly object, which becomes the window's filter; BackButton
        // comes after, so the panel's children run FriendsOnly, the five boards, then BackButton.
        achievements.FriendsOnly = scores(panel(achievements), achievements.OnToggleFriends);
        button(panel(achievements), "BackButton", achievements.onBackButton);

        LikeDialog like = fill(window<LikeDialog>(roots, "LikeDialog"), panel("LikeDialog", roots));
        button(panel(like), "Like", like.OnClick);
        button(panel(like), "Close", like.OnClose);

        MessageDialog message = fill(window<MessageDialog>(roots, "MessageDialog"), panel("MessageDialog", roots));
        message.CanDismiss = true;
        localize(message.TitleText, null);
        localize(message.ButtonOkText, null);
        localize(message.ButtonCancelText, null);
        // ButtonOk, ButtonCancel and DismissWindow were made by fill as plain children of the
        // panel; they become buttons here.
        message.ButtonOk.AddComponent<Button>().onClick.AddListener(message.OnOk);
        message.ButtonCancel.AddComponent<Button>().onClick.AddListener(message.OnCancel);
        // Moving each caption text under its button makes describe show it as that button's
        // caption rather than as a loose text, for example ButtonOk followed by its quoted text.
        message.ButtonOkText.transform.SetParent(message.ButtonOk.transform, false);
        message.ButtonCancelText.transform.SetParent(message.ButtonCancel.transform, false);
        message.DismissWindow.AddComponent<Button>().onClick.AddListener(message.OnDismiss);

        // dialog fills the dialog under its panel and makes it dismissible; ShopItemPrefab ends in
        // Prefab, so fill skipped it and it is set by hand.
        ReviveDialog revive = dialog<ReviveDialog>(roots, "ReviveDialog");
        revive.ItemId = "TR_REVIVE";
        revive.ShopItemPrefab = cardPrefab;

        SampleDialog sample = dialog<SampleDialog>(roots, "SampleDialog");
        sample.ShopItemPrefab = cardPrefab;
        // Button1 and Dismiss were made by fill as Buttons on children of the panel.
        sample.Button1.onClick.AddListener(sample.OnSample);
        sample.Dismiss.onClick.AddListener(sample.OnDismiss);

        SpecialOfferDialog offer = dialog<SpecialOfferDialog>(roots, "SpecialOfferDialog");
        offer.ShopItemPrefab = cardPrefab;
        offer.Button1.onClick.AddListener(offer.OnBuy);
        offer.Dismiss.onClick.AddListener(offer.OnDismiss);
    }

    private static void buildSpellBook(List<GameObject> roots)
    {
        SpellBook book = window<SpellBook>(roots, "SpellBook");
        book.gameObject.AddComponent<AudioSource>();
        // Narration is an array, which fill skips, so it is set before filling.
        book.Narration = new[] { clip("Narration 0"), clip("Narration 1"), clip("Narration 2") };
        // The book's fields go under its panel, so ScoresButton, Missions, Achievements and
        // DebugSkipButton show and hide with it.
        fill(book, panel(book));
        button(panel(book), "BackButton", book.onBackButton);
        book.ScoresButton.onClick.AddListener(book.OnScoresClicked);
        // DebugSkipButton gets its Button now, but gets its listener only once MissionPages exists
        // further down.
        book.DebugSkipButton.AddComponent<Button>();

        book.Missions.AddComponent<AudioSource>();
        // MissionPages lives on the Missions object itself, and the Missionboard is a child of it.
        MissionPages pages = book.Missions.AddComponent<MissionPages>();
        Missionboard board = fill(child(book.Missions, "Missionboard").AddComponent<Missionboard>());
        board.Title.text = "Missions";
        // Loads the entry template that buildPrefabs registered under Missions/Entry.
        board.EntryPrefab = Resources.Load<GameObject>("Missions/Entry").GetComponent<MissionEntry>();
        board.Achieved = new[] { clip("Achieved 0"), clip("Achieved 1"), clip("Achieved 2") };
        board.AwardButton.onClick.AddListener(pages.OnCollect);
        // Both award contents move under AwardButton, so describe shows the label of whichever one
        // is active as the button's caption.
        board.AwardButtonContentReady.transform.SetParent(board.AwardButton.transform, false);
        board.AwardButtonContentIncomplete.transform.SetParent(board.AwardButton.transform, false);
        label(board.AwardButtonContentReady, "Label", "Collect the reward");
        label(board.AwardButtonContentIncomplete, "Label", "Complete the set");
        fill(pages);
        // This builds CollectButton > ActiveIfIncomplete > ContinueButtonText and CollectButton >
        // ActiveIfCompleted > CollectButtonText, so the active branch decides the caption.
        pages.ActiveIfIncomplete.transform.SetParent(pages.CollectButton.transform, false);
        pages.ActiveIfCompleted.transform.SetParent(pages.CollectButton.transform, false);
        pages.ContinueButtonText.transform.SetParent(pages.ActiveIfIncomplete.transform, false);
        pages.CollectButtonText.transform.SetParent(pages.ActiveIfCompleted.transform, false);
        button(panel(book), "MissionsButton", book.OnMissionsClicked);
        book.DebugSkipButton.GetComponent<Button>().onClick.AddListener(pages.OnDebugSkip);
        pages.PreviousButton.AddComponent<Button>().onClick.AddListener(pages.ScrollLeft);
        pages.NextButton.AddComponent<Button>().onClick.AddListener(pages.ScrollRight);
        pages.CollectButton.onClick.AddListener(pages.OnCollect);
        pages.ContinueButtonText.GetComponent<Text>().text = "Continue";
        pages.CollectButtonText.GetComponent<Text>().text = "Collect";
        label(pages.ComingSoon, "Label", "Coming soon");
        // Each text is paired with the callback its Localize triggers; the four per-run stat texts
        // take none.
        var localised = new Dictionary<Text, UnityAction>
        {
            { pages.MissionIndicator, pages.LocaliseMissionTitle }, { pages.TotalDistance, pages.LocaliseMissionDistance },
            { pages.TotalTime, pages.LocaliseMissionTime }, { pages.TotalKills, pages.LocaliseMissionKills },
            { pages.TotalBruteKills, pages.LocaliseMissionBruteKills }, { pages.Distance, null }, { pages.Time, null },
            { pages.Kills, null }, { pages.BruteKills, null }
        };
        // terms[n] pairs with the n-th entry as added, so pages.TotalTime, for example, gets
        // SpellBook/TOTAL_TIME; both lists must keep the same order and length.
        string[] terms = { "MISSION", "TOTAL_DISTANCE", "TOTAL_TIME", "TOTAL_KILLS", "TOTAL_BRUTE_KILLS", "DISTANCE", "TIME", "KILLS", "BRUTE_KILLS" };
        int n = 0;
        foreach (var text in localised)
        {
            localize(text.Key, text.Value).mTerm = "SpellBook/" + terms[n++];
        }

        // The spell book's scores page gets the same filter and boards as the Achievements window,
        // and starts hidden.
        ScorePages scorePages = book.Achievements.AddComponent<ScorePages>();
        scorePages.FriendsOnly = scores(book.Achievements, scorePages.OnToggleFriends);
        book.Achievements.SetActive(false);
    }

    /// <summary>
    /// The friends filter (its toggle, and a button that flips it as a tap would) and a leaderboard
    /// per stat.
    /// </summary>
    private static GameObject scores(GameObject parent, UnityAction onToggle)
    {
        // Tapping Friends flips the toggle before calling onToggle, so the handler already sees
        // the new isOn.
        GameObject friends = child(parent, "FriendsOnly");
        Toggle toggle = child(friends, "Toggle").AddComponent<Toggle>();
        button(friends, "Friends", () =>
        {
            toggle.isOn = !toggle.isOn;
            onToggle();
        });
        // One filled Leaderboard per stat, named for example BloodBoard with Stat set to Blood.
        foreach (string stat in new[] { "Distance", "Time", "Kills", "BruteKills", "Blood" })
        {
            Leaderboard board = fill(child(parent, stat + "Board").AddComponent<Leaderboard>());
            board.Stat = stat;
        }
        return friends;
    }

    private static T dialog<T>(List<GameObject> roots, string name) where T : Dialog
    {
        T d = fill(window<T>(roots, name), panel(name, roots));
        d.CanDismiss = true;
        return d;
    }

    /// <summary>
    /// A window: its component on a root object whose first child is the panel.
    /// </summary>
    private static T window<T>(List<GameObject> roots, string name) where T : WindowBase
    {
        // Panel is created before the component is added, so it is child 0, which both panel
        // overloads read.
        GameObject go = root(roots, name);
        child(go, "Panel");
        return go.AddComponent<T>();
    }

    private static GameObject panel(Component window)
    {
        return window.transform.GetChild(0).gameObject;
    }

    private static GameObject panel(string window, List<GameObject> roots)
    {
        // The first root with that name; First throws when none exists.
        return roots.First(r => r.name == window).transform.GetChild(0).gameObject;
    }

    private static GameObject root(List<GameObject> roots, string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    private static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, the child keeps its local transform as created instead of
        // being adjusted to hold a world position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static Button button(GameObject parent, string name, UnityAction onClick)
    {
        Button b = child(parent, name).AddComponent<Button>();
        // The label repeats the button's name; describe drops captions equal to the name, so a
        // plain button prints as BackButton rather than BackButton "BackButton".
        label(b.gameObject, "Label", name);
        // A null onClick leaves the button without a listener, as with Tab and PauseButton.
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    private static Text label(GameObject parent, string name, string text)
    {
        Text t = child(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    private static AudioClip clip(string name)
    {
        return new AudioClip { name = name };
    }

    private static Localize localize(Component text, UnityAction callback)
    {
        // Returned so callers can set mTerm; a null callback adds no listener.
        Localize l = text.gameObject.AddComponent<Localize>();
        if (callback != null)
        {
            l.LocalizeEvent.AddListener(callback);
        }
        return l;
    }

    /// <summary>
    /// A price display: a Button with its text and currency icon, the text localised through the
    /// SkipCost.
    /// </summary>
    private static void skipCost(SkipCost cost)
    {
        cost.gameObject.AddComponent<Button>();
        localize(cost.Text, cost.OnLocalisePriceText);
    }

    /// <summary>
    /// Gives every unset GameObject, Component and asset field of a game component a new child
    /// object (or asset) named after the field, under parent or the component's own object.
    /// </summary>
    private static T fill<T>(T component, GameObject parent = null) where T : Component
    {
        // With no parent given, new children go under the component's own object.
        parent = parent ?? component.gameObject;
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            // Skips fields declared by namespaced types such as Unity's own, names ending in
            // Prefab, fields already holding a live Unity object, and types that are not Unity
            // objects, such as arrays, strings and numbers.
            if (field.DeclaringType.Namespace != null || field.Name.EndsWith("Prefab") || field.GetValue(component) as UnityEngine.Object
                || !typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                continue;
            }

            object value;
            if (type == typeof(GameObject))
            {
                value = child(parent, field.Name);
            }
            else if (typeof(Transform).IsAssignableFrom(type))
            {
                value = child(parent, field.Name).transform;
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                // Graphic is abstract and cannot be added, so a Text is added for it.
                Type add = type == typeof(Graphic) ? typeof(Text) : type;
                value = child(parent, field.Name).AddComponent(add);
                // Game components, whose types have no namespace, are filled in turn under their
                // own new object; a SkipCost under Cost, for example, gets its Text.
                if (add.Namespace == null)
                {
                    fill((Component)value);
                }
            }
            else
            {
                // Other Unity objects, such as materials or clips, are made with their
                // parameterless constructor and named after the field.
                value = Activator.CreateInstance(type);
                ((UnityEngine.Object)value).name = field.Name;
            }
            field.SetValue(component, value);
        }
        return component;
    }

    /// <summary>
    /// Runs one command line; false once the game is to stop.
    /// </summary>
    public static bool Execute(string line, Action<string> output)
    {
        // Extra spaces are harmless because empty words are removed; a blank line does nothing and
        // keeps the input loop running.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }

        GameCommand command;
        try
        {
            // Enum.TryParse is case-sensitive here but also accepts numbers, so the upper-case
            // check stops 3 from running StartGame, while Pause runs GameCommand.Pause.
            if (Enum.TryParse(words[0], out command) && char.IsUpper(words[0][0]))
            {
                GameLoop.ExecuteCommand(command);
            }
            else if (words[0] == "call" && words.Length >= 3)
            {
                // call Type path args prints the result when it is not null, so void methods print
                // nothing.
                object result = invoke(words[1], words[2], words.Skip(3).ToArray());
                if (result != null)
                {
                    output(result.ToString());
                }
            }
            else if (words[0] == "set" && words.Length == 4)
            {
                // set Type path value passes one argument, so a one-argument method with that name
                // is called instead of setting a field.
                invoke(words[1], words[2], new[] { words[3] });
            }
            else if (words[0] == "key" && words.Length == 2)
            {
                // An unknown KeyCode name throws and is reported as an error below.
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Host.Frame();
            }
            else if (words[0] == "wait" && words.Length == 2)
            {
                // Invariant culture makes wait 0.5 mean half a second whatever the system locale.
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else if (words[0] == "show")
            {
                output(Show());
            }
            else if (words[0] == "quit")
            {
                return false;
            }
            else
            {
                output("unknown command: " + line);
            }
        }
        catch (Exception e)
        {
            // Reflection wraps a called method's exception in TargetInvocationException, so the
            // inner message is the one shown.
            output("error: " + (e.InnerException ?? e).Message);
        }
        // The input loop also stops once Host.QuitRequested is true after any command.
        return !Host.QuitRequested;
    }

    /// <summary>
    /// Follows a dotted path of fields and properties from the type (static) or from the scene's
    /// object of that type; the last name is a method to call or, with no such method, a field or
    /// property to read, or with one argument to set.
    /// </summary>
    private static object invoke(string typeName, string path, string[] args)
    {
        Type type = types[typeName];
        const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
        string[] names = path.Split('.');
        object target = null;
        // Only the first name decides static access. A static member starts from the type;
        // otherwise the walk starts from the object FindObjectOfType returns, or from null when
        // there is none.
        bool isStatic = type.GetMember(names[0], any).Any(m => m is FieldInfo f ? f.IsStatic : m is MethodInfo mi ? mi.IsStatic : m is PropertyInfo p && p.GetAccessors(true)[0].IsStatic);
        if (!isStatic)
        {
            target = UnityEngine.Object.FindObjectOfType(type);
        }

        // Each intermediate name takes the first member of that name, and the walk goes on in the
        // value's runtime type; path Cabin.Ambience.volume on GameImplementation, for example,
        // reads Cabin, then its Ambience, then volume.
        for (int i = 0; i < names.Length - 1; i++)
        {
            MemberInfo member = type.GetMember(names[i], any)[0];
            target = member is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)member).GetValue(target);
            type = target.GetType();
        }

        string name = names[names.Length - 1];
        // The first method with that name whose parameters beyond the given args are all optional;
        // Foo(int a, bool b = false) with the single arg 3, for example, is called with 3 and
        // false.
        MethodInfo method = type.GetMethods(any).FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length
            && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
        if (method != null)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = parameters.Select((p, i) => i < args.Length ? convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            return method.Invoke(target, values);
        }

        // With no matching method the name must be a field or property; a read takes no arguments,
        // and a write uses the first one.
        MemberInfo last = type.GetMember(name, any)[0];
        FieldInfo field = last as FieldInfo;
        PropertyInfo property = last as PropertyInfo;
        if (args.Length == 0)
        {
            return field != null ? field.GetValue(target) : property.GetValue(target);
        }
        if (field != null)
        {
            field.SetValue(target, convert(args[0], field.FieldType));
        }
        else
        {
            property.SetValue(target, convert(args[0], property.PropertyType));
        }
        return null;
    }

    private static object convert(string text, Type type)
    {
        // Enums parse by name; for other types the word null gives null, and other text converts
        // with invariant culture, for example 1.5 to a float.
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        return text == "null" ? null : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The screen: the state, the balances, the run's figures, the tutorial shown and each shown
    /// window with its active texts and buttons (buttons that can't be pressed in brackets).
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        // First line, for example: state Cabin, blood 120, tokens 3.
        screen.AppendLine(string.Format("state {0}, blood {1}, tokens {2}", GameLoop.CurrentState, GameData.Blood, GameData.Tokens));

        // FindObjectOfType returns active objects only, so the inactive template under Prefabs is
        // not reported; a distance of 12.34 prints as 12.3 m.
        RunningGameState rgs = UnityEngine.Object.FindObjectOfType<RunningGameState>();
        if (rgs)
        {
            screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "run: distance {0:0.0} m, time {1:0.0} s, blood {2}", rgs.Distance, rgs.GameTime, rgs.Blooddrops));
        }

        foreach (GameObject root in Host.Roots())
        {
            if (root.GetComponent<Tutorials>())
            {
                foreach (Transform overlay in root.transform)
                {
                    if (overlay.gameObject.activeSelf)
                    {
                        screen.AppendLine("tutorial: " + overlay.name);
                    }
                }
            }

            WindowBase window = root.GetComponent<WindowBase>();
            // A window counts as shown when its panel, child 0, is active.
            if (window && root.transform.childCount > 0 && root.transform.GetChild(0).gameObject.activeSelf)
            {
                screen.Append("window " + root.name + (window.IsTopLevelWindow() ? " (top)" : "") + ":");
                describe(root.transform.GetChild(0).gameObject, screen);
            }

            // The cabin is described only in the Cabin state, even when a Cabin object exists in
            // another state.
            Cabin cabin = root.GetComponentInChildren<Cabin>();
            if (cabin && GameLoop.CurrentState == GameState.Cabin)
            {
                screen.Append("cabin:");
                describe(cabin.gameObject, screen);
            }
        }
        return screen.ToString().TrimEnd();
    }

    private static void describe(GameObject content, StringBuilder screen)
    {
        // Loose texts are active, non-empty, trimmed and not under any Button; button captions are
        // collected separately below.
        var texts = content.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text) && !t.GetComponentInParent<Button>()).Select(t => t.text.Trim());
        var buttons = content.GetComponentsInChildren<Button>().Select(b =>
        {
            string text = string.Join(" ", b.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != "" && t != b.name));
            string name = text == "" ? b.name : b.name + " \"" + text + "\"";
            // A button that can't be pressed prints in parentheses, for example (VideoButton); one
            // with a caption prints as CollectButton "Collect".
            return b.interactable ? name : "(" + name + ")";
        });
        // One line per section: a space, the texts joined by " | ", then " ; buttons: " and the
        // buttons separated by commas when there are any.
        screen.AppendLine(" " + string.Join(" | ", texts) + (buttons.Any() ? " ; buttons: " + string.Join(", ", buttons) : ""));
    }
}
