/*
 * Every object goes through make, which records it under its name in objects, so names must be
 * unique across the scene, and find, click, drag, hold and screen reach objects only through that
 * map or the canvas tree. Build creates a fresh scene in EngineLoop, runs build to create and wire
 * all objects, and boots only after that, so every inspector field is assigned before the scene is
 * woken. The input methods send pointer events through EngineLoop to the handlers on the named
 * objects and then advance time with frames in fixed steps of frameTime. screen walks the active
 * part of the canvas and returns what is visible, keyed by object name, in hierarchy order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the game's scene (each manager, panel, button, text and image
/// that the scripts reference, with inspector fields wired as the scene would), wakes it, and
/// delivers pointer input to objects by their unique names.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Slot counts: invNum inventory buttons inv0..inv11 in the dungeon UI and cntnNum container
    /// slots cntn0..cntn7.
    /// </summary>
    public const int invNum = 12;
    public const int cntnNum = 8;
    /// <summary>
    /// Length in seconds of one simulated frame; frames rounds any duration up to whole steps of
    /// it, and click, drag and hold each end with one such step.
    /// </summary>
    public const float frameTime = 0.05f;

    /// <summary>
    /// Every created object by its name; make throws on a second object with the same name, so each
    /// name is unique and find can look objects up by it.
    /// </summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Root that screen reads from by default; the managers hang under a separate root and never
    /// appear in its output.
    /// </summary>
    public Transform canvas;

    public static GameScene Build()
    {
        EngineLoop.NewScene();
        var scene = new GameScene();
        scene.build();
        EngineLoop.Boot();
        return scene;
    }

    /// <summary>
    /// A null parent makes a root object. Dictionary.Add throws ArgumentException if the name is
    /// already taken, so a duplicate name stops the build.
    /// </summary>
    GameObject make(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        objects.Add(name, go);
        return go;
    }

    T add<T>(string name, Transform parent) where T : Component
    {
        return make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// An empty str leaves the text empty, and screen skips empty texts, so such an object shows
    /// nothing until a script sets it.
    /// </summary>
    TextMeshProUGUI text(string name, Transform parent, string str = "")
    {
        var tmp = add<TextMeshProUGUI>(name, parent);
        tmp.SetText(str);
        return tmp;
    }

    /// <summary>
    /// Without sprName the image has no sprite and screen leaves it out; with one it gets a new
    /// sprite of that name, which screen prints as [name].
    /// </summary>
    Image image(string name, Transform parent, string sprName = null)
    {
        var img = add<Image>(name, parent);
        if (sprName != null) img.sprite = new Sprite(sprName);
        return img;
    }

    /// <summary>
    /// The label is a child named name + ".label"; build relies on that suffix to find the dungeon
    /// buttons' labels.
    /// </summary>
    Button button(string name, Transform parent, string label)
    {
        var btn = add<Button>(name, parent);
        text(name + ".label", btn.transform, label);
        return btn;
    }

    /// <summary>
    /// Children take the button's name plus .eqped, .icon, .ul and .name; the equipped marker is
    /// the only child created with a sprite.
    /// </summary>
    InvBtnCtrl invBtn(string name, Transform parent)
    {
        var btn = add<InvBtnCtrl>(name, parent);
        btn.eqpedImg = image(name + ".eqped", btn.transform, "equipped");
        btn.itemImg = image(name + ".icon", btn.transform);
        btn.ULTMP = text(name + ".ul", btn.transform);
        btn.nameTMP = text(name + ".name", btn.transform);
        return btn;
    }

    /// <summary>
    /// Names are name plus the index, so "inv" with num 12 gives inv0 to inv11, in creation and
    /// child order.
    /// </summary>
    List<InvBtnCtrl> invBtns(string name, Transform parent, int num)
    {
        return Enumerable.Range(0, num).Select(i => invBtn(name + i, parent)).ToList();
    }

    void build()
    {
        // managers
        var mgrs = make("Managers", null).transform;
        // Managers sit under their own root, outside the canvas, so screen never reports them.
        add<GameMgr>("GameMgr", mgrs);
        add<DBMgr>("DBMgr", mgrs);
        var dngn = add<DngnMgr>("DngnMgr", mgrs);
        var player = add<PlayerMgr>("PlayerMgr", mgrs);
        var entity = add<EntityMgr>("EntityMgr", mgrs);
        var audio = add<AudioMgr>("AudioMgr", mgrs);
        audio.bgmSrc = add<AudioSource>("bgm", mgrs);
        audio.sfxSrc = add<AudioSource>("sfx", mgrs);
        // Six BGM clips bgm0..bgm5, as many as DngnData has rows.
        audio.bgmClips = Enumerable.Range(0, 6).Select(i => new AudioClip("bgm" + i)).ToList();
        // One clip per SfxType name, in the enum's declaration order; AudioMgr.Update picks a clip
        // by the (int) value of the requested SfxType.
        audio.sfxClips = Enum.GetNames(typeof(SfxType)).Select(x => new AudioClip(x)).ToList();
        var save = add<SaveMgr>("SaveMgr", mgrs);
        add<AdMgr>("AdMgr", mgrs);
        add<IAPMgr>("IAPMgr", mgrs);
        var view = add<ViewMgr>("ViewMgr", mgrs);

        canvas = make("Canvas", null).transform;
        view.moneyTMP = text("money", canvas);
        view.stoneTMP = text("stone", canvas);

        // dungeon tiles
        view.dngnTiles = make("dngnTiles", canvas);
        var tilePnl = add<TilePnlCtrl>("tilePnl", view.dngnTiles.transform);
        // The tiles are direct children of the panel, which is also set as their button parent.
        tilePnl.tileBtnParent = tilePnl.transform;
        tilePnl.gndSprs = new[] { "water", "ground", "stair", "door", "portal" }.Select(x => new Sprite(x)).ToList();
        // Range starts at 1, so the grass sprites are grass1..grass3 and there is no grass0.
        tilePnl.grassSprs = Enumerable.Range(1, 3).Select(i => new Sprite("grass" + i)).ToList();
        // 49 tiles named tile0 to tile48, each with child images and texts prefixed by the tile's
        // name, e.g. tile7.gnd, tile7.enemy, tile7.popup.
        for (int i = 0; i < 49; i++)
        {
            string name = "tile" + i;
            var tile = add<TileBtnCtrl>(name, tilePnl.transform);
            tile.gndImg = image(name + ".gnd", tile.transform);
            tile.grassImg = image(name + ".grass", tile.transform);
            tile.itemImg = image(name + ".item", tile.transform);
            tile.enemyImg = image(name + ".enemy", tile.transform);
            tile.enemyTMP = text(name + ".wait", tile.transform);
            tile.atkFxImg = image(name + ".attack", tile.transform, "attackFx");
            tile.grassFxImg = image(name + ".cut", tile.transform, "cutFx");
            tile.popupTMP = text(name + ".popup", tile.transform);
            // The attack and grass effects and the popup start inactive, so screen skips them
            // although the effect images carry sprites.
            tile.atkFxImg.gameObject.SetActive(false);
            tile.grassFxImg.gameObject.SetActive(false);
            tile.popupTMP.gameObject.SetActive(false);
        }
        // Runs only after all 49 tiles exist under the panel.
        tilePnl.resetInspector();
        view.tilePnl = tilePnl;

        // dungeon UI
        view.dngnUIs = make("dngnUIs", canvas);
        var ui = view.dngnUIs.transform;
        view.uiBgImg = image("uiBg", ui, "uiBg");
        view.floorTMP = text("floor", ui);
        view.turnTMP = text("turn", ui);
        view.grassTMP = text("grass", ui);
        view.lvTMP = text("lv", ui);
        view.hpTMP = text("hp", ui);
        view.hngTMP = text("hunger", ui);
        view.atkTMP = text("atk", ui);
        view.defTMP = text("def", ui);
        view.expBar = add<Slider>("expBar", ui);
        view.hpBar = add<Slider>("hpBar", ui);
        view.hungerBar = add<Slider>("hungerBar", ui);
        view.charImg = add<ActorImgCtrl>("charImg", ui);
        view.charImg.actorImg = image("charImg.img", view.charImg.transform);
        view.playerMenuBtn = button("menuBtn", ui, "Menu");
        view.waitBtn = add<WaitBtnCtrl>("waitBtn", ui);
        view.invBtnParent = make("inv", ui).transform;
        // The returned list is not kept here; view.invBtns is filled next from the children
        // instead.
        invBtns("inv", view.invBtnParent, invNum);
        // tSetAllChildToList clears view.invBtns and adds each child's InvBtnCtrl in child order,
        // so index i holds inv i; view.invBtns must already be a list, since the helper calls
        // Clear on it.
        GameMgr.tSetAllChildToList(view.invBtnParent, view.invBtns);
        view.itemInfoTMP = text("itemInfo", ui);
        view.logTMP = text("log", ui);
        view.playerPopupTMP = text("playerPopup", ui);
        view.hungerPopupTMP = text("hungerPopup", ui);

        // container panel
        var cntnPnl = add<CntnPnlCtrl>("cntnPnl", ui);
        cntnPnl.thisCG = cntnPnl.gameObject.AddComponent<CanvasGroup>();
        cntnPnl.outsideImg = image("cntnOutside", cntnPnl.transform);
        cntnPnl.bgImg = image("cntnBg", cntnPnl.transform);
        cntnPnl.invBtnParent = make("cntnSlots", cntnPnl.transform).transform;
        // Unlike the inventory, the container keeps the list returned by invBtns: cntn0..cntn7.
        cntnPnl.invBtns = invBtns("cntn", cntnPnl.invBtnParent, cntnNum);
        cntnPnl.resetInspector();
        view.cntnPnl = cntnPnl;

        // identify, dispel and merge panels
        var identifyPnl = add<IdentifyPnlCtrl>("identifyPnl", ui);
        identifyPnl.desTMP = text("identifyDes", identifyPnl.transform);
        identifyPnl.bgImg = image("identifyBg", identifyPnl.transform);
        identifyPnl.identifyItemBtn = invBtn("identifyItem", identifyPnl.transform);
        // Three buttons identify0..identify2, apart from the identifyItem button.
        identifyPnl.unknownBtns = invBtns("identify", identifyPnl.transform, 3);
        identifyPnl.cancelBtn = button("identifyCancel", identifyPnl.transform, "キャンセル");
        identifyPnl.doIdentifyBtn = button("identifyDo", identifyPnl.transform, "鑑定");
        view.identifyPnl = identifyPnl;

        var dispelPnl = add<DispelPnlCtrl>("dispelPnl", ui);
        dispelPnl.desTMP = text("dispelDes", dispelPnl.transform);
        dispelPnl.bgImg = image("dispelBg", dispelPnl.transform);
        dispelPnl.crntItemBtn = invBtn("dispelItem", dispelPnl.transform);
        dispelPnl.targetItemBtns = invBtns("dispel", dispelPnl.transform, 3);
        dispelPnl.cancelBtn = button("dispelCancel", dispelPnl.transform, "キャンセル");
        dispelPnl.doBtn = button("dispelDo", dispelPnl.transform, "解呪");
        view.dispelPnl = dispelPnl;

        var mergePnl = add<MergePnlCtrl>("mergePnl", ui);
        mergePnl.desTMP = text("mergeDes", mergePnl.transform);
        mergePnl.bgImg = image("mergeBg", mergePnl.transform);
        mergePnl.crntItemBtn = invBtn("mergeItem", mergePnl.transform);
        mergePnl.baseItemBtn = invBtn("mergeBase", mergePnl.transform);
        // Two material buttons merge0 and merge1, next to the current and base item buttons.
        mergePnl.materialBtns = invBtns("merge", mergePnl.transform, 2);
        mergePnl.cancelBtn = button("mergeCancel", mergePnl.transform, "キャンセル");
        mergePnl.doBtn = button("mergeDo", mergePnl.transform, "合成");
        view.mergePnl = mergePnl;

        // messages
        view.alertTMP = text("alert", canvas);
        view.floorMsgTMP = text("floorMsg", canvas);
        view.comboTMP = text("combo", canvas);

        // main menu with the character panel
        view.mainMenuPnl = make("mainMenu", canvas);
        var menu = view.mainMenuPnl.transform;
        // Six dungeon buttons dngn0..dngn5 with empty labels, one per DngnData row; they show
        // nothing on screen until their label text is set.
        view.dngnBtns = Enumerable.Range(0, 6).Select(i => button("dngn" + i, menu, "")).ToList();
        // Each label is found through objects by the button's name plus ".label", the child name
        // that button gives it, e.g. dngn2 to dngn2.label.
        view.dngnTMPs = view.dngnBtns.Select(x => objects[x.name + ".label"].GetComponent<TextMeshProUGUI>()).ToList();
        var charSel = add<CharSelPnlCtrl>("charSel", menu);
        charSel.crntCharBtn = add<CharBtnCtrl>("crntChar", charSel.transform);
        // The image sits on the button object itself rather than on a child, so screen reports it
        // under the button's own name.
        charSel.crntCharBtn.charImg = charSel.crntCharBtn.gameObject.AddComponent<Image>();
        charSel.charChangeBtn = button("charChange", charSel.transform, "キャラ変更");
        charSel.bgImg = make("charSelBg", charSel.transform);
        charSel.charImg = add<ActorImgCtrl>("charSel.img", charSel.bgImg.transform);
        charSel.charImg.actorImg = charSel.charImg.gameObject.AddComponent<Image>();
        charSel.charTMP = text("charSel.text", charSel.bgImg.transform);
        charSel.okBtn = button("charOk", charSel.bgImg.transform, "OK");
        charSel.allCharBtnParent = make("chars", charSel.bgImg.transform).transform;
        // Eight character buttons char0..char7, as many as CharData has rows.
        for (int i = 0; i < 8; i++)
        {
            var charBtn = add<CharBtnCtrl>("char" + i, charSel.allCharBtnParent);
            charBtn.charImg = charBtn.gameObject.AddComponent<Image>();
        }
        charSel.resetInspector();
        // Hiding comes only after resetInspector has run; the background and everything under it,
        // the eight buttons included, start hidden.
        charSel.bgImg.SetActive(false);
        view.charSelPnl = charSel;

        // player menu, result, how to play and continue
        view.playerMenuPnl = make("playerMenu", canvas);
        view.giveUpBtn = button("giveUp", view.playerMenuPnl.transform, "あきらめる");
        view.closeMenuBtn = button("closeMenu", view.playerMenuPnl.transform, "閉じる");
        view.resultPnl = make("result", canvas);
        view.resultTMP = text("resultText", view.resultPnl.transform);
        view.backBtn = button("resultBack", view.resultPnl.transform, "メニューへ");
        view.howToPlayImg = image("howToPlay", canvas, "howToPlay");
        var continuePnl = add<ContinuePnlCtrl>("continuePnl", canvas);
        text("continueText", continuePnl.transform, "続きから遊びますか?");
        continuePnl.okBtn = button("continueYes", continuePnl.transform, "はい");
        continuePnl.ngBtn = button("continueNo", continuePnl.transform, "いいえ");
        save.continuePnl = continuePnl;

        // the image that follows a dragged item
        entity.drgImg = add<DragImgCtrl>("dragImg", canvas);
        entity.drgImg.dragImg = image("dragImg.icon", entity.drgImg.transform);
        entity.drgImg.dragTMP = text("dragImg.name", entity.drgImg.transform);
        entity.drgImg.gameObject.SetActive(false);
    }

    #region input

    public GameObject find(string name)
    {
        GameObject go;
        // The ArgumentException for an unknown name is one of the exceptions the command loop
        // catches and prints.
        if (!objects.TryGetValue(name, out go)) throw new ArgumentException("no object named " + name);
        return go;
    }

    static PointerEventData ped()
    {
        // A new event per call, always at the origin, so handlers that read the position, such as
        // EntityMgr.moveDrgItem, see (0, 0).
        return new PointerEventData { position = new Vector2(0f, 0f) };
    }

    /// <summary>Pointer down, up and click on the object, then one frame.</summary>
    public void click(string name)
    {
        var go = find(name);
        // Down, up and click go in that order, each to the object's handlers of that interface.
        EngineLoop.Send<IPointerDownHandler>(go, h => h.OnPointerDown(ped()));
        EngineLoop.Send<IPointerUpHandler>(go, h => h.OnPointerUp(ped()));
        EngineLoop.Send<IPointerClickHandler>(go, h => h.OnPointerClick(ped()));
        frames(frameTime);
    }

    /// <summary>
    /// Drags from one object to another: the drop reaches the target before the end of the drag
    /// reaches the source.
    /// </summary>
    public void drag(string from, string to)
    {
        var src = find(from);
        var dst = find(to);
        EngineLoop.Send<IPointerDownHandler>(src, h => h.OnPointerDown(ped()));
        EngineLoop.Send<IBeginDragHandler>(src, h => h.OnBeginDrag(ped()));
        EngineLoop.Send<IDragHandler>(src, h => h.OnDrag(ped()));
        EngineLoop.Send<IPointerExitHandler>(src, h => h.OnPointerExit(ped()));
        // The pointer leaves the source and enters the target between the two drag updates, so the
        // second OnDrag happens while over the target.
        EngineLoop.Send<IPointerEnterHandler>(dst, h => h.OnPointerEnter(ped()));
        EngineLoop.Send<IDragHandler>(src, h => h.OnDrag(ped()));
        EngineLoop.Send<IPointerUpHandler>(src, h => h.OnPointerUp(ped()));
        // A source handler that clears the drag state on EndDrag therefore runs after the target
        // has already handled the drop.
        EngineLoop.Send<IDropHandler>(dst, h => h.OnDrop(ped()));
        EngineLoop.Send<IEndDragHandler>(src, h => h.OnEndDrag(ped()));
        // The target gets its exit last, after the source's EndDrag.
        EngineLoop.Send<IPointerExitHandler>(dst, h => h.OnPointerExit(ped()));
        frames(frameTime);
    }

    /// <summary>Holds the pointer down on the object while frames pass.</summary>
    public void hold(string name, float seconds)
    {
        var go = find(name);
        EngineLoop.Send<IPointerDownHandler>(go, h => h.OnPointerDown(ped()));
        // frames rounds the hold up to whole frames, e.g. 1.02 s holds for 21 frames, 1.05 s.
        frames(seconds);
        EngineLoop.Send<IPointerUpHandler>(go, h => h.OnPointerUp(ped()));
        frames(frameTime);
    }

    /// <summary>Runs frames until the seconds have passed.</summary>
    public void frames(float seconds)
    {
        // Counts whole frames while t is below seconds minus a small slack: 0.05 gives one frame,
        // 0.12 gives three, 0 or less gives none. The slack keeps float drift in t from adding an
        // extra frame when seconds is a whole multiple of frameTime.
        for (float t = 0f; t < seconds - 0.0001f; t += frameTime)
        {
            EngineLoop.Frame(frameTime);
        }
    }

    #endregion

    /// <summary>
    /// What the screen shows under the object: each active text that is not empty and each active
    /// image with a sprite other than the empty one, by object name.
    /// </summary>
    public OrderedDictionary<string, string> screen(Transform root = null)
    {
        // A null root starts at the canvas; OrderedDictionary keeps the order in which objects are
        // met, which is the order Program prints changes in.
        var ret = new OrderedDictionary<string, string>();
        screen(root == null ? canvas : root, ret);
        return ret;
    }

    void screen(Transform tf, OrderedDictionary<string, string> ret)
    {
        // An inactive object hides its whole subtree, so it returns before looking at any child.
        if (!tf.gameObject.activeInHierarchy) return;
        var tmp = tf.GetComponent<TextMeshProUGUI>();
        if (tmp != null && tmp.text != string.Empty) ret[tf.name] = tmp.text;
        var img = tf.GetComponent<Image>();
        // The empty sprite counts as nothing; when one object has both a text and such an image,
        // the image entry overwrites the text under the same name. This reads DBMgr.Instance, so
        // screen works only after Build.
        if (img != null && img.sprite != null && img.sprite != DBMgr.Instance.emptySpr) ret[tf.name] = "[" + img.sprite.name + "]";
        // Children are visited in order after their parent, giving a depth-first, parent-first
        // listing.
        for (int i = 0; i < tf.childCount; i++)
        {
            screen(tf.GetChild(i), ret);
        }
    }
}
