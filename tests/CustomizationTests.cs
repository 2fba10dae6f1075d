/*
 * Tests the customization screens: paint jobs and wheels for a vehicle, and costume pieces for the
 * driver. They check tile order, lock state, what a tap selects, what the preview wears, and that
 * committed choices are saved in GamePreferences and worn in later scenes. Each test builds its
 * own scene objects with the factories at the bottom: Vehicle, Tile and Screen for the vehicle
 * lists, and CostumeScreen for the costume pages with their shared preview. The factories write
 * serialized fields by their string names through EngineHost.Set, so those strings must match the
 * game types' field names. Restart followed by Managers begins a new scene before each check of a
 * saved choice.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Piece = PlayerCostumePiece.Piece;

public class CustomizationTests : GameTest
{
    [Fact]
    public void PaintJobsListUnlockedFirstTapEquipsAndTheChoiceIsWornInTheGarageAndALevel()
    {
        Managers();
        // Index 1 is the buggy, the second prefab passed to Screen below, so the buggy is the
        // vehicle previewed and the one whose "tiger stripes" paint job is unlocked.
        GamePreferences.Instance.SetSelectedVehicleIndex(1);
        GamePreferences.Instance.SetVehiclePaintJobUnlocked("buggy", "tiger stripes");
        // The paint jobs are given out of display order on purpose. The expected list puts the
        // unlocked default and tiger stripes first, then the locked stripes (COMMON) and gold
        // (LEGENDARY).
        VehiclePaintJobSetting[] paints = { Paint("gold", ItemRarity.LEGENDARY), Paint("tiger stripes", ItemRarity.RARE), Paint("stripes", ItemRarity.COMMON), Paint("default", ItemRarity.DEFAULT) };
        GameObject jeep = Vehicle("jeep", paints, new VehicleWheelSetting[0]);
        GameObject buggy = Vehicle("buggy", paints, new VehicleWheelSetting[0]);
        // The lambda hands the manager its tile prefab, whose Image field named "icon" is created
        // by Tile.
        PaintJobManager manager = Screen<PaintJobManager>(m => m.paintJobPrefab = Tile<PaintJob>("icon"), jeep, buggy);
        // Paint names each body sprite "<id> body", so this renderer's sprite name shows which
        // paint job the previewed buggy wears.
        SpriteRenderer body = manager.vehicleSpot.vehicle.GetComponent<VehiclePaintJobs>().bodyParts[0];

        PaintJob[] tiles = manager.GetComponentsInChildren<PaintJob>();
        Assert.Equal(new[] { "default", "tiger stripes", "stripes", "gold" }, tiles.Select(t => t.paintJob._UniqueID));
        // Each tile's background is the manager's sprite for its rarity. Screen fills every field
        // ending in "Back" with its own sprite, so the four can be told apart.
        Assert.Equal(new[] { manager.defaultBack, manager.rareBack, manager.commonBack, manager.legendaryBack }, tiles.Select(t => t.background.sprite));
        Assert.Equal(new[] { false, false, true, true }, tiles.Select(t => t.lockIcon.activeSelf));
        // The locked gold tile's icon is dimmed to a quarter grey.
        Assert.Equal(new Color(.25f, .25f, .25f), tiles[3].icon.color);
        Assert.Same(tiles[0], manager.selectedPaintJob);
        // The buggy opens wearing the default body rather than the prefab's "factory body", so the
        // saved (default) paint job was applied on open.
        Assert.Equal("default body", body.sprite.name);

        // Tile 2 is the locked stripes, so the tap must leave the default tile selected.
        tiles[2].OnButtonPressed();
        Assert.Same(tiles[0], manager.selectedPaintJob);
        tiles[1].OnButtonPressed();
        Assert.Equal("tiger stripes body", body.sprite.name);
        // Only the tapped tile keeps its highlight; the default tile's highlight is switched off.
        Assert.Equal(new[] { false, true, false, false }, tiles.Select(t => t.selectedHighlight.activeSelf));

        manager.CommitChangesOnExit();
        // The stored value is "tiger_stripes" with an underscore, while the unique id has a space,
        // so the saved key is not the same string as _UniqueID. The jeep was never previewed and
        // keeps "default".
        Assert.Equal("tiger_stripes", GamePreferences.Instance.GetSelectedVehiclePaintJob("buggy"));
        Assert.Equal("default", GamePreferences.Instance.GetSelectedVehiclePaintJob("jeep"));
        // The saved paint job must also reach a buggy made from the prefab in the garage and in a
        // level, after one step in a new scene.
        foreach (string scene in new[] { "Garage", "LevelItaly" })
        {
            Restart(scene);
            Managers();
            GameObject vehicle = UnityEngine.Object.Instantiate(buggy);
            EngineHost.Step();
            Assert.Equal("tiger stripes body", vehicle.GetComponent<VehiclePaintJobs>().bodyParts[0].sprite.name);
        }

        Restart("Customizations");
        Managers();
        // Reopening the screen must select and highlight the saved paint job instead of the
        // default one.
        manager = Screen<PaintJobManager>(m => m.paintJobPrefab = Tile<PaintJob>("icon"), jeep, buggy);
        Assert.Equal("tiger stripes", manager.selectedPaintJob.paintJob._UniqueID);
        Assert.True(manager.selectedPaintJob.selectedHighlight.activeSelf);
    }

    [Fact]
    public void WheelsListLikePaintJobsAndTheChosenWheelKeepsTheWheelsSize()
    {
        Managers();
        GamePreferences.Instance.SetVehicleWheelUnlocked("jeep", "off road");
        // The widths 3, 2 and 1 make each wheel's sprite a different size, so AssertWheel can
        // check that the chosen wheel is rescaled to the wheel's original size.
        VehicleWheelSetting[] wheels = { Wheel("monster", ItemRarity.PREMIUM, 3f), Wheel("off road", ItemRarity.COMMON, 2f), Wheel("default", ItemRarity.DEFAULT, 1f) };
        GameObject jeep = Vehicle("jeep", new VehiclePaintJobSetting[0], wheels);
        // wheelPrefab is a GameObject field, so the tile's gameObject is passed rather than the
        // Wheel component.
        WheelManager manager = Screen<WheelManager>(m => m.wheelPrefab = Tile<Wheel>("icon").gameObject, jeep);

        Wheel[] tiles = manager.GetComponentsInChildren<Wheel>();
        Assert.Equal(new[] { "default", "off road", "monster" }, tiles.Select(t => t.wheelSetting._UniqueID));
        Assert.Equal(new[] { manager.defaultBack, manager.commonBack, manager.premiumBack }, tiles.Select(t => t.background.sprite));
        Assert.Equal(new[] { false, false, true }, tiles.Select(t => t.lockIcon.activeSelf));
        Assert.Equal(new Color(.25f, .25f, .25f), tiles[2].icon.color);

        // Tile 2 is the locked PREMIUM monster wheel, so the tap leaves the default wheel
        // selected.
        tiles[2].OnButtonPressed();
        Assert.Same(tiles[0], manager.selectedWheel);
        tiles[1].OnButtonPressed();
        Assert.Same(tiles[1], manager.selectedWheel);
        Assert.Equal(new[] { false, true, false }, tiles.Select(t => t.selectedHighlight.activeSelf));
        // Both wheels of the previewed jeep must wear the chosen wheel at the original size.
        foreach (WheelSpriteChanger wheel in manager.vehicleSpot.vehicle.GetComponentsInChildren<WheelSpriteChanger>())
        {
            AssertWheel(wheel, "off road");
        }

        manager.CommitChangesOnExit();
        // The committed wheel is checked on a jeep instantiated in a level scene.
        Restart("LevelItaly");
        Managers();
        GameObject vehicle = UnityEngine.Object.Instantiate(jeep);
        EngineHost.Step();
        AssertWheel(vehicle.GetComponentInChildren<WheelSpriteChanger>(), "off road");

        Restart("Customizations");
        Managers();
        manager = Screen<WheelManager>(m => m.wheelPrefab = Tile<Wheel>("icon").gameObject, jeep);
        Assert.Equal("off road", manager.selectedWheel.wheelSetting._UniqueID);
        Assert.True(manager.selectedWheel.selectedHighlight.activeSelf);
    }

    [Fact]
    public void CarouselsDressThePreviewPartByPartAndTheLevelWearsTheSavedChoice()
    {
        Managers();
        CostumePageView screen = CostumeScreen();
        CostumeManager carousel = screen.selectorManager;

        // default_male is built without a hat or prop sprite, so it gets no hat tile. Lists with a
        // default entry show it first, then pirate and clown, which is not the order Catalogue
        // returns them in.
        Assert.Equal(new[] { "pirate", "clown" }, Tags<CostumeHat>(carousel.hatSelector.itemList));
        Assert.Equal(new[] { "default_male", "pirate", "clown" }, Tags<CostumeHead>(carousel.headSelector.itemList));
        Assert.Equal(new[] { "default_male", "pirate", "clown" }, Tags<CostumeBottom>(carousel.bottomSelector.itemList));
        // The preview opens on the default head, and its hat piece is hidden.
        Assert.Equal("default_male head", Worn(carousel, Piece.HEAD));
        Assert.Null(Worn(carousel, Piece.HAT));

        // CostumeScreen unlocks every part of the pirate costume, so pressing each pirate tile
        // equips it.
        foreach (CustomizationItem tile in new CustomizationItem[] {
            Tile<CostumeHat>(carousel.hatSelector.itemList, "pirate"), Tile<CostumeHead>(carousel.headSelector.itemList, "pirate"),
            Tile<CostumeTop>(carousel.topSelector.itemList, "pirate"), Tile<CostumeBottom>(carousel.bottomSelector.itemList, "pirate"),
            Tile<CostumeProp>(carousel.propSelector.itemList, "pirate") })
        {
            Press(tile);
        }
        // Worn indexes the preview's pieces by enum value, which matches the order CostumeScreen
        // builds them in. Every piece must now show a pirate sprite.
        foreach (Piece piece in Enum.GetValues(typeof(Piece)))
        {
            Assert.StartsWith("pirate ", Worn(carousel, piece));
        }
        carousel.hatSelector.emptyHat.OnButtonPressed();
        carousel.propSelector.emptyProp.OnButtonPressed();
        // The empty hat and empty prop tiles hide those pieces. The ?? makes the assertion pass
        // only if both are null.
        Assert.Null(Worn(carousel, Piece.HAT) ?? Worn(carousel, Piece.PROP));

        carousel.CommitChangesOnExit();
        Restart("LevelItaly");
        // The level scene gets a new catalogue on its own PlayerCustomizations, and the saved tags
        // are resolved against it.
        Managers().AddComponent<PlayerCustomizations>().costumes = Catalogue();
        foreach (Piece piece in Enum.GetValues(typeof(Piece)))
        {
            // A sprite's first word is its costume tag, because Costume names sprites "<tag>
            // <part>". Hat and prop were emptied before the commit, so they must come back null.
            Assert.Equal(piece == Piece.HAT || piece == Piece.PROP ? null : "pirate", PlayerCustomizations.Instance.GetEquipedPiece(piece)?.name.Split(' ')[0]);
        }
    }

    [Fact]
    public void ListPageShowsACardPerCostumeDressesThePreviewAndSwitchingPagesKeepsTheChoice()
    {
        Managers();
        CostumePageView screen = CostumeScreen();
        CostumeManager carousel = screen.selectorManager;
        CostumeListManager list = screen.listManager;
        // The carousel choice is set to an empty prop and a pirate hat before the page switch, so
        // the list page has something to mirror.
        carousel.propSelector.emptyProp.OnButtonPressed();
        Press(Tile<CostumeHat>(carousel.hatSelector.itemList, "pirate"));

        // The view starts with isSelectorShown set, so this first press switches to the list page.
        screen.OnButtonPressed();
        PlayerCostumeInstance[] cards = list.GetComponentsInChildren<PlayerCostumeInstance>(true);
        // One card per catalogue costume, inactive ones included. The default costume is titled
        // "Default", and the others are titled "costume_" plus their tag.
        Assert.Equal(new[] { "Default", "costume_pirate", "costume_clown" }, cards.Select(c => c.nameFront.text));
        Assert.Equal("clown shin", cards[2].bottom.shin.sprite.name);
        // Only pirate parts are unlocked, so the clown card's bottom tile shows its art and its
        // lock icon.
        Assert.True(cards[2].bottom.lockIcon.activeSelf);
        // The list's selection mirrors the carousel: the pirate hat, the default top, and no prop
        // because the prop was emptied.
        Assert.Same(cards[1].hat, list.selectedHat);
        Assert.Same(cards[0].top, list.selectedTop);
        Assert.Null(list.selectedProp);
        // Pressing parts on a list card dresses the same preview that the carousel uses.
        Press(cards[1].prop);
        Press(cards[1].bottom);
        Assert.Equal("pirate prop", Worn(carousel, Piece.PROP));
        Assert.Equal("pirate thigh", Worn(carousel, Piece.THIGH));

        // Switching back, the carousel must hold the choices made on the list page: pirate hat,
        // bottom and prop, and default head and top.
        screen.OnButtonPressed();
        Assert.Equal(new[] { "pirate", "default_male", "default_male", "pirate", "pirate" },
            new[] { carousel.selectedHat.costume, carousel.selectedHead.costume, carousel.selectedTop.costume, carousel.selectedBottom.costume, carousel.selectedProp.costume }.Select(c => c._CostumeTag));
        // Two round trips between the pages must keep the choice. Exactly the selected tiles are
        // highlighted, in FindTiles order (hat, head, top, bottom, prop), and neither empty tile
        // is highlighted.
        for (int again = 0; again < 2; again++)
        {
            CustomizationItem[] selected = { carousel.selectedHat, carousel.selectedHead, carousel.selectedTop, carousel.selectedBottom, carousel.selectedProp };
            Assert.Equal(selected, FindTiles(carousel).Where(tile => tile.selectedHighlight.activeSelf));
            Assert.False(carousel.propSelector.emptyProp.selectedHighlight.activeSelf || carousel.hatSelector.emptyHat.selectedHighlight.activeSelf);
            screen.OnButtonPressed();
            screen.OnButtonPressed();
        }
    }

    [Theory]
    [InlineData("hat", 0)]
    [InlineData("hat", 1)]
    [InlineData("bottom", 1)]
    [InlineData("bottom", 9)]
    public void LockedPartsCannotBeWornByTapOrSwipe(string part, int swipedTiles)
    {
        Managers();
        CostumeManager carousel = CostumeScreen().selectorManager;

        // With 0, the locked clown hat is tapped directly. Otherwise the part's carousel is
        // dragged left by swipedTiles items, because the delta of -100 per tile matches the
        // itemSpacing of 100 set in Selector.
        if (swipedTiles == 0)
        {
            Press(Tile<CostumeHat>(carousel.hatSelector.itemList, "clown"));
        }
        else
        {
            ItemListScrollView scroll = part == "hat" ? carousel.hatSelector.itemScroll : carousel.bottomSelector.itemScroll;
            PointerEventData drag = new PointerEventData { delta = new Vector2(-100f * swipedTiles, 0f) };
            scroll.OnDrag(drag);
            scroll.OnDragEnd(drag);
        }

        // A tap on a locked tile wears nothing. Each swipe must end on the pirate part. For the
        // bottom list (default_male, pirate, clown), a 9-tile swipe overshoots the three tiles but
        // must still not wear the locked clown bottom.
        Assert.Equal(swipedTiles == 0 ? null : "pirate " + part, Worn(carousel, part == "hat" ? Piece.HAT : Piece.BOTTOM));
    }

    [Fact]
    public void ReopenedScreenMarksAndWearsTheSavedChoices()
    {
        Managers();
        // The hat is saved as the string "null", which the screen must read as the empty hat.
        GamePreferences.Instance.SetCostumeHat("null");
        GamePreferences.Instance.SetCostumeProp("pirate");
        CostumePageView screen = CostumeScreen();
        CostumeManager carousel = screen.selectorManager;

        // The empty hat, not a tile, holds the highlight, and no hat is worn.
        Assert.Null(carousel.selectedHat);
        Assert.True(carousel.hatSelector.emptyHat.selectedHighlight.activeSelf);
        Assert.Null(Worn(carousel, Piece.HAT));
        // The saved pirate prop is worn and highlighted on the carousel, and it is also selected
        // on the list page.
        Assert.Equal("pirate prop", Worn(carousel, Piece.PROP));
        Assert.True(carousel.selectedProp.selectedHighlight.activeSelf);
        Assert.False(carousel.propSelector.emptyProp.selectedHighlight.activeSelf);
        Assert.Equal("pirate", screen.listManager.selectedProp.costume._CostumeTag);
        Assert.Null(screen.listManager.selectedHat);
    }

    // ---- the host's part: the scenes' objects ----

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static Sprite Art(string name, float width = 1f)
    {
        // The rect is 100 × width on each side, so the width argument sets the sprite's size. The
        // name is what the assertions compare.
        Sprite sprite = Sprite.Create(null, new Rect(0, 0, 100 * width, 100 * width), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    private static VehiclePaintJobSetting Paint(string id, ItemRarity rarity)
    {
        VehiclePaintJobSetting paint = ScriptableObject.CreateInstance<VehiclePaintJobSetting>();
        // Private serialized fields are written by name. Set returns the object it was given,
        // which is why Paint can return the result of its last call.
        EngineHost.Set(paint, "uniqueID", id);
        EngineHost.Set(paint, "rarity", rarity);
        EngineHost.Set(paint, "icon", Art(id));
        return EngineHost.Set(paint, "sprites", new[] { Art(id + " body") });
    }

    private static VehicleWheelSetting Wheel(string id, ItemRarity rarity, float width)
    {
        VehicleWheelSetting wheel = ScriptableObject.CreateInstance<VehicleWheelSetting>();
        EngineHost.Set(wheel, "uniqueID", id);
        EngineHost.Set(wheel, "rarity", rarity);
        return EngineHost.Set(wheel, "sprite", Art(id, width));
    }

    private static PlayerCostumeSetting Costume(string tag, ItemRarity rarity, bool hatAndProp = true)
    {
        PlayerCostumeSetting costume = ScriptableObject.CreateInstance<PlayerCostumeSetting>();
        EngineHost.Set(costume, "costumeTag", tag);
        EngineHost.Set(costume, "costumeRarity", rarity);
        foreach (string part in new[] { "hat", "head", "torso", "shoulder", "forearmFront", "forearmBack", "bottom", "thigh", "shin", "foot", "prop" })
        {
            // With hatAndProp false the hat and prop fields stay unset, which gives a costume
            // without those parts.
            if (hatAndProp || (part != "hat" && part != "prop"))
            {
                EngineHost.Set(costume, part, Art(tag + " " + part));
            }
        }
        return costume;
    }

    /// <summary>A vehicle prefab: body, two wheels, upgrades at level 0, its paint jobs and wheels.</summary>
    private static GameObject Vehicle(string id, VehiclePaintJobSetting[] paints, VehicleWheelSetting[] wheels)
    {
        GameObject vehicle = EngineHost.Prefab(id);
        vehicle.AddComponent<Rigidbody2D>();
        vehicle.AddComponent<VehicleController>().centerOfMass = Child(vehicle, "Center").transform;
        vehicle.AddComponent<VehicleFuelController>();
        vehicle.AddComponent<VehicleMotionController>();
        VehicleUpgradeManager upgrades = vehicle.AddComponent<VehicleUpgradeManager>();
        upgrades.nonChangeableID = id;
        // Every upgrade table, meaning each public field ending in "Upgrades", gets a one-element
        // array holding a default-constructed entry, so the vehicle has only level 0.
        foreach (FieldInfo table in typeof(VehicleUpgradeManager).GetFields().Where(f => f.Name.EndsWith("Upgrades")))
        {
            Array level0 = Array.CreateInstance(table.FieldType.GetElementType(), 1);
            level0.SetValue(Activator.CreateInstance(level0.GetType().GetElementType()), 0);
            table.SetValue(upgrades, level0);
        }
        VehiclePaintJobs paintJobs = vehicle.AddComponent<VehiclePaintJobs>();
        paintJobs.paintJobs = paints;
        paintJobs.bodyParts = new[] { Child(vehicle, "Body").AddComponent<SpriteRenderer>() };
        // The body starts on a "factory body" sprite, so any other name proves that a paint job
        // was applied.
        paintJobs.bodyParts[0].sprite = Art("factory body");
        vehicle.AddComponent<VehicleWheels>().wheels = wheels;
        for (int i = 0; i < 2; i++)
        {
            GameObject wheel = Child(vehicle, "Wheel");
            WheelSpriteChanger changer = wheel.AddComponent<WheelSpriteChanger>();
            changer.wheelSR = wheel.AddComponent<SpriteRenderer>();
            changer.wheelMaskSR = Child(wheel, "Mask").AddComponent<SpriteRenderer>();
            changer.wheelCollider = wheel.AddComponent<CircleCollider2D>();
            // The wheel collider radius of 0.5 and the partial-ground radius of 0.4 are the sizes
            // that AssertWheel expects to survive a wheel change.
            changer.wheelCollider.radius = 0.5f;
            changer.partialGroundedCollider = Child(wheel, "Partial").AddComponent<CircleCollider2D>();
            changer.partialGroundedCollider.radius = 0.4f;
        }
        return vehicle;
    }

    /// <summary>The wheel wears <paramref name="id"/> and is as big as before: a 0.5 radius, drawn as wide as its collider.</summary>
    private static void AssertWheel(WheelSpriteChanger wheel, string id)
    {
        // Radii and sprite width are multiplied by the wheel's x scale, so the check holds for any
        // scale the changer picks. The sprite must draw 1 unit wide, and the colliders must keep
        // world radii of 0.5 and 0.4.
        float scale = wheel.transform.localScale.x;
        Assert.Equal(id, wheel.wheelSR.sprite.name);
        // The mask renderer must show the same sprite as the wheel.
        Assert.Same(wheel.wheelSR.sprite, wheel.wheelMaskSR.sprite);
        Assert.Equal(0.5f, wheel.wheelCollider.radius * scale, 4);
        Assert.Equal(0.4f, wheel.partialGroundedCollider.radius * scale, 4);
        Assert.Equal(1f, wheel.wheelSR.sprite.bounds.size.x * scale, 4);
    }

    /// <summary>A customization tile prefab: its art under child 0, then background, lock and highlight.</summary>
    private static T Tile<T>(params string[] images) where T : CustomizationItem
    {
        GameObject tile = EngineHost.Prefab(typeof(T).Name);
        GameObject art = Child(tile, "Art");
        T item = tile.AddComponent<T>();
        foreach (string image in images)
        {
            // Each string names an Image field on the tile. The field is filled with a child Image
            // under "Art", so child 0 holds the art.
            EngineHost.Set(item, image, Child(art, image).AddComponent<Image>());
        }
        item.background = Child(tile, "Back").AddComponent<Image>();
        item.lockIcon = Child(tile, "Lock");
        item.selectedHighlight = Child(tile, "Highlight");
        return item;
    }

    /// <summary>The paint job or wheel list of the Customizations screen, over a spot holding <paramref name="vehicles"/>.</summary>
    private static T Screen<T>(Action<T> tilePrefab, params GameObject[] vehicles) where T : MonoBehaviour
    {
        GameObject spot = new GameObject("Vehicle spot");
        // The spot is kept inactive while vehiclePrefabs is assigned, so its Awake and OnEnable
        // run only on activation, with the prefabs already in place.
        spot.SetActive(false);
        spot.AddComponent<CustomizationVehicleSpot>().vehiclePrefabs = vehicles;
        spot.SetActive(true);
        T manager = Add<T>(typeof(T).Name);
        EngineHost.Set(manager, "vehicleSpot", spot.GetComponent<CustomizationVehicleSpot>());
        // Each public field ending in "Back" gets a sprite named after the field, so the
        // rarity-background assertions can compare them.
        foreach (FieldInfo back in typeof(T).GetFields().Where(f => f.Name.EndsWith("Back")))
        {
            back.SetValue(manager, Art(back.Name));
        }
        // The tile prefab is assigned before the step, so it is in place when the manager builds
        // its list.
        tilePrefab(manager);
        EngineHost.Step();
        return manager;
    }

    private static CostumeHat HatTile() => Tile<CostumeHat>("hat");
    private static CostumeHead HeadTile() => Tile<CostumeHead>("head");
    /// <summary>
    /// The strings are the Image field names on each tile type; a top tile has three images and a
    /// bottom tile has four.
    /// </summary>
    private static CostumeTop TopTile() => Tile<CostumeTop>("torso", "shoulder", "frontArm");
    private static CostumeBottom BottomTile() => Tile<CostumeBottom>("bottom", "thigh", "shin", "foot");
    private static CostumeProp PropTile() => Tile<CostumeProp>("prop");

    private static T Selector<T>(Component prefab) where T : MonoBehaviour
    {
        T selector = Add<T>(typeof(T).Name);
        ItemListScrollView scroll = selector.gameObject.AddComponent<ItemListScrollView>();
        scroll.content = Child(selector.gameObject, "Items").transform;
        // The 100-unit item spacing is what the swipe test's drag deltas are measured in.
        scroll.itemSpacing = 100f;
        EngineHost.Set(selector, "prefab", prefab);
        // itemList and itemScroll point at the same scroll view: itemList is its content
        // transform, where the tiles are created.
        EngineHost.Set(selector, "itemList", scroll.content);
        return EngineHost.Set(selector, "itemScroll", scroll);
    }

    private static T Empty<T>(Component selector, string field) where T : MonoBehaviour
    {
        // The empty tile is a child of its selector and is stored in the selector's field of the
        // same name.
        T empty = Child(selector.gameObject, field).AddComponent<T>();
        EngineHost.Set(empty, "selectedHighlight", Child(empty.gameObject, "Highlight"));
        EngineHost.Set(selector, field, empty);
        return empty;
    }

    /// <summary>The costumes: a locked COMMON one, a RARE one with every part unlocked and the default one, with no hat and no prop.</summary>
    private static PlayerCostumeSetting[] Catalogue()
    {
        // The costumes are listed clown, pirate, default_male, which is the reverse of the order
        // the screens are expected to show.
        return new[] { Costume("clown", ItemRarity.COMMON), Costume("pirate", ItemRarity.RARE), Costume("default_male", ItemRarity.DEFAULT, false) };
    }

    /// <summary>The Customizations screen's costume pages, over the persistent objects holding the catalogue.</summary>
    private static CostumePageView CostumeScreen()
    {
        // Every part of the pirate costume is unlocked, while the clown stays locked. The tests
        // depend on this split.
        foreach (string part in new[] { CostumeHat.costumePart, CostumeHead.costumePart, CostumeTop.costumePart, CostumeBottom.costumePart, CostumeProp.costumePart })
        {
            GamePreferences.Instance.SetCostumePartUnlocked("pirate", part);
        }
        // The catalogue goes on the persistent object tagged "GameStateManager", which Managers()
        // is expected to have created.
        GameObject.FindGameObjectWithTag("GameStateManager").AddComponent<PlayerCustomizations>().costumes = Catalogue();
        CustomizationPlayerController preview = Add<CustomizationPlayerController>("Preview");
        // One piece per enum value, in enum order, so Worn can index pieces by (int)piece.
        preview.pieces = Enum.GetValues(typeof(Piece)).Cast<Piece>().Select(piece =>
        {
            GameObject part = Child(preview.gameObject, piece.ToString());
            part.AddComponent<SpriteRenderer>();
            PlayerCostumePiece costumePiece = part.AddComponent<PlayerCostumePiece>();
            costumePiece.piece = piece;
            return costumePiece;
        }).ToArray();

        CostumeManager carousel = Add<CostumeManager>("Selector page");
        carousel.player = preview;
        carousel.hatSelector = Selector<HatSelector>(HatTile());
        Empty<EmptyHat>(carousel.hatSelector, "emptyHat");
        carousel.headSelector = Selector<HeadSelector>(HeadTile());
        carousel.topSelector = Selector<TopSelector>(TopTile());
        carousel.bottomSelector = Selector<BottomSelector>(BottomTile());
        carousel.propSelector = Selector<PropSelector>(PropTile());
        Empty<EmptyProp>(carousel.propSelector, "emptyProp");

        GameObject card = EngineHost.Prefab("Costume card");
        PlayerCostumeInstance instance = card.AddComponent<PlayerCostumeInstance>();
        // Each card is built from one tile of each part type. The assignments inside the array
        // fill the card's fields and give the loop the tiles to parent.
        foreach (CustomizationItem part in new CustomizationItem[] { instance.hat = HatTile(), instance.head = HeadTile(), instance.top = TopTile(), instance.bottom = BottomTile(), instance.prop = PropTile() })
        {
            part.transform.SetParent(card.transform);
        }
        instance.nameFront = Child(card, "Name").AddComponent<TMPro.TextMeshProUGUI>();
        instance.nameBack = Child(card, "Name back").AddComponent<TMPro.TextMeshProUGUI>();
        CostumeListManager list = Add<CostumeListManager>("List page");
        list.player = preview;
        list.costumePrefab = card;

        CostumePageView view = Add<CostumePageView>("Costume pages");
        view.selectorManager = carousel;
        view.listManager = list;
        view.costumePageSelector = carousel.gameObject;
        view.costumePageList = list.gameObject;
        // The carousel page is the one shown first, so the first OnButtonPressed on the view
        // switches to the list page.
        view.isSelectorShown = true;
        EngineHost.Step();
        return view;
    }

    private static string[] Tags<T>(Transform list) where T : Component
    {
        // Tags read each tile's private "costume" field, inactive tiles included, in hierarchy
        // order.
        return list.GetComponentsInChildren<T>(true).Select(t => ((PlayerCostumeSetting)EngineHost.Get(t, "costume"))._CostumeTag).ToArray();
    }

    private static T Tile<T>(Transform list, string tag) where T : Component
    {
        return list.GetComponentsInChildren<T>(true).First(t => ((PlayerCostumeSetting)EngineHost.Get(t, "costume"))._CostumeTag == tag);
    }

    private static CustomizationItem[] FindTiles(CostumeManager page)
    {
        return new Component[] { page.hatSelector, page.headSelector, page.topSelector, page.bottomSelector, page.propSelector }
            .SelectMany(s => s.GetComponentsInChildren<CustomizationItem>(true)).ToArray();
    }

    private static void Press(Component tile)
    {
        // OnButtonPressed is looked up on the tile's runtime type, so any tile component can be
        // pressed through Component.
        tile.GetType().GetMethod("OnButtonPressed").Invoke(tile, null);
    }

    private static string Worn(CostumeManager page, Piece piece)
    {
        PlayerCostumePiece part = page.player.pieces[(int)piece];
        // A piece counts as worn only while its object is active; otherwise Worn returns null.
        return part.gameObject.activeSelf ? part.GetComponent<SpriteRenderer>().sprite.name : null;
    }
}
