/*
 * Builds the game's only scene in code, object by object, with fixed designer values, then starts
 * it. Small Make helpers create, name and parent each object and add one component. Build then
 * creates the camera and level corners, the player, and the obstacle, collectible and character
 * prefabs registered through Host.Prefab. It goes on to the canvas and UI and the managers, wiring
 * each field to objects made earlier. The player, the scene storm cloud and the canvas are made
 * before GameController, and Localisation after it, as their comments require. Start must follow
 * Build, since it runs the first frame before ending the splash screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SpilGames.Unity;

/// <summary>
/// The game's one scene, built as the engine loads it, with the values a designer sets in the
/// inspector. Art is a blank placeholder.
/// </summary>
public static class Scene
{
    /// <summary>The setting that points the gem frequency request at a server.</summary>
    public const string gemFrequencyUrlSetting = "GEM_FREQUENCY_URL";

    /// <summary>
    /// Parenting with worldPositionStays false keeps the new object's local values, so the position
    /// set next is relative to the parent. With no parent the object stays at the root and the
    /// position is in world space.
    /// </summary>
    private static GameObject Make(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Places the object at its parent's origin, or at the world origin when it has no parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent)
    {
        return Make(name, parent, Vector3.zero);
    }

    private static RectTransform MakeRect(string name, Transform parent, Vector2 position, Vector2 size)
    {
        // Adding a RectTransform gives the plain object a UI rect; position becomes its anchored
        // position and size its size delta.
        RectTransform rect = Make(name, parent).AddComponent<RectTransform>();
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
        return rect;
    }

    /// <summary>A UI object with an empty rect.</summary>
    private static GameObject MakeUI(string name, Transform parent)
    {
        // Anchored position and size are both zero; objects such as the pause and free gift
        // buttons are reported by Describe only by whether they are active.
        return MakeRect(name, parent, Vector2.zero, Vector2.zero).gameObject;
    }

    private static Text MakeText(string name, Transform parent)
    {
        return MakeUI(name, parent).AddComponent<Text>();
    }

    private static SpriteRenderer MakeSprite(string name, Transform parent)
    {
        // Each renderer gets a new empty sprite named after its own object, so the background
        // layers, each obstacle's art and the screenshot preview hold distinct sprites.
        SpriteRenderer sprite = Make(name, parent).AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite { name = name };
        return sprite;
    }

    private static ParticleSystem MakeParticles(string name, Transform parent, float duration)
    {
        // Only the duration is set, for example 0.6 s for the player's electricity and 1 s for its
        // smoke.
        ParticleSystem particles = Make(name, parent).AddComponent<ParticleSystem>();
        particles.duration = duration;
        return particles;
    }

    private static AudioSource MakeAudio(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<AudioSource>();
    }

    private static Rigidbody2D Body(GameObject go, bool kinematic)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        // Every obstacle that has a body gets a kinematic one; the player and the physics coins
        // get dynamic bodies.
        body.isKinematic = kinematic;
        return body;
    }

    private static Collider2D Collider(GameObject go, bool trigger)
    {
        Collider2D collider = go.AddComponent<Collider2D>();
        // Coins, gems and the destructor get trigger colliders, while the player, physics coins
        // and every obstacle get solid ones.
        collider.isTrigger = trigger;
        return collider;
    }

    private static Obstacle MakeObstacle(string name, ObstacleType type, bool bouncy, float speed)
    {
        GameObject go = new GameObject(name);
        Obstacle obstacle = go.AddComponent<Obstacle>();
        obstacle.type = type;
        obstacle.bouncy = bouncy;
        obstacle.MoveSpeed = speed;
        obstacle.speedVariance = 0.25f;
        Collider(go, false);
        MakeSprite("Sprite", go.transform);
        // The root has no renderer, so the first SpriteRenderer found in its children is the
        // Sprite child made just above, which becomes the mirror object.
        obstacle.mirrorObject = go.transform.GetComponentInChildren<SpriteRenderer>().gameObject;
        return obstacle;
    }

    private static Obstacle MakeCloud(string name, GameObject lightningPrefab)
    {
        // Both storm clouds, the prefab and the one kept in the scene, are bouncy hazards moving
        // at 1.5 with the Cloud tag, like the white cloud. Unlike it, they carry a CloudTransform.
        Obstacle cloud = MakeObstacle(name, ObstacleType.hazard, true, 1.5f);
        cloud.tag = "Cloud";
        Body(cloud.gameObject, true);
        CloudTransform transform = cloud.gameObject.AddComponent<CloudTransform>();
        transform.cloudSprite = cloud.GetComponentInChildren<SpriteRenderer>();
        transform.lightningPrefab = lightningPrefab;
        // The lightning prefab sits one unit below the cloud's centre, and the cloud's transform
        // colour is a dark blue-grey.
        transform.lightningLocalPos = new Vector3(0f, -1f, 0f);
        transform.cloudTransformColour = new Color(0.35f, 0.35f, 0.4f);
        return cloud;
    }

    private static GameObject MakeCharacter(string name, CritterAttributes.Rarity rarity, Color colour)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Animator>();
        CritterAttributes attributes = go.AddComponent<CritterAttributes>();
        attributes.rarity = rarity;
        // The character colour is blended in at different strengths. For FOX (1, 0.6, 0.3), the
        // light moves 30% from white to (1, 0.88, 0.79), the ambient sits halfway from (0.2, 0.2,
        // 0.3) at (0.6, 0.4, 0.3), and the cloud tint moves 15% to (1, 0.94, 0.895).
        attributes.directionalLightColour = Color.Lerp(Color.white, colour, 0.3f);
        attributes.ambientColour = Color.Lerp(new Color(0.2f, 0.2f, 0.3f), colour, 0.5f);
        attributes.cloudTintColour = Color.Lerp(Color.white, colour, 0.15f);
        attributes.backgroundSprites = new[] { new Sprite { name = name + " sky" }, new Sprite { name = name + " hills" }, new Sprite { name = name + " trees" } };
        attributes.tintMaterials = new[] { new Material { name = name, color = Color.white } };
        // The Trail child is the one object listed for enabling during gameplay, and each
        // character also gets three background sprites and one white tint material named after it.
        attributes.enableDuringGameplay = new[] { Make("Trail", go.transform) };
        // The character list keeps whatever Host.Prefab returns for the built object.
        return Host.Prefab(go);
    }

    private static Achievement[] Tiers(string key, params int[] targets)
    {
        // Each target becomes one achievement whose key is the same on both platforms, the key and
        // target joined by an underscore. For example, Tiers("jumps", 5, 50) gives jumps_5 and
        // jumps_50.
        return Array.ConvertAll(targets, t => new Achievement { target = t, androidKey = key + "_" + t, iosKey = key + "_" + t });
    }

    private static Objective Goal(ObjectiveType type, int target, bool singleGame, int gems)
    {
        return new Objective { type = type, target = target, singleGame = singleGame, gemsReward = gems };
    }

    /// <summary>Builds every object of the scene; they wake when the first frame runs.</summary>
    public static void Build()
    {
        // Camera and the level's corners.
        GameObject cameraObject = Make("Main Camera", null, new Vector3(0f, 0f, -10f));
        // The MainCamera tag is what Camera.main finds. An orthographic size of 8 shows 16 units
        // from the bottom to the top of the view, and z -10 keeps the camera in front of objects
        // at z 0.
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 8f;
        CameraController cameraController = cameraObject.AddComponent<CameraController>();
        cameraController.bottomLeftPos = new Vector2(0.35f, 0.3f);
        cameraController.topRightPos = new Vector2(0.65f, 0.6f);
        cameraController.trackingSpeed = 4f;
        Screenshot screenshot = cameraObject.AddComponent<Screenshot>();
        screenshot.captureKey = KeyCode.F12;
        screenshot.fileName = "Screenshot";
        screenshot.superSize = 2;

        // Background layers move against the camera they hang from.
        BackgroundAnimator background = Make("Background", cameraObject.transform, new Vector3(0f, 0f, 20f)).AddComponent<BackgroundAnimator>();
        background.moveAmount = 1.5f;
        background.skyLayer = MakeSprite("Sky", background.transform).transform;
        background.backgroundLayer1 = MakeSprite("Hills", background.transform).transform;
        background.backgroundLayer2 = MakeSprite("Trees", background.transform).transform;

        GameObject bounds = Make("Level Bounds", null);
        LevelBounds levelBounds = bounds.AddComponent<LevelBounds>();
        // The corners span 12 units across, x -6 to 6, and 20 units up, y -6 to 14. The obstacle
        // spawner later takes these same four transforms.
        levelBounds.topLeft = Make("Top Left", bounds.transform, new Vector3(-6f, 14f, 0f)).transform;
        levelBounds.topRight = Make("Top Right", bounds.transform, new Vector3(6f, 14f, 0f)).transform;
        levelBounds.bottomLeft = Make("Bottom Left", bounds.transform, new Vector3(-6f, -6f, 0f)).transform;
        levelBounds.bottomRight = Make("Bottom Right", bounds.transform, new Vector3(6f, -6f, 0f)).transform;

        // The destructor's trigger sits at y -14, 8 units below the level's bottom edge.
        GameObject destructor = Make("Destructor", null, new Vector3(0f, -14f, 0f));
        destructor.AddComponent<Destructor>();
        Collider(destructor, true);

        // The player, made before GameController, whose PreGame returns it to its start point.
        GameObject playerObject = Make("Player", null, new Vector3(0f, -2f, 0f));
        playerObject.tag = "Player";
        Body(playerObject, false);
        Collider(playerObject, false);
        playerObject.AddComponent<Animator>();
        playerObject.AddComponent<AudioSource>();
        PlayerController player = playerObject.AddComponent<PlayerController>();
        player.jumpPower = 60f;
        player.jumpTime = 0.3f;
        player.jumpDirection = 0.35f;
        player.turnSpeed = 720f;
        player.bouncePower = 12f;
        player.critterParent = Make("Critter", playerObject.transform).transform;
        player.electricity = MakeParticles("Electricity", playerObject.transform, 0.6f);
        player.smoke = MakeParticles("Smoke", playerObject.transform, 1f);
        player.twinkle = MakeParticles("Twinkle", playerObject.transform, 0.5f);
        player.electrocuteBurnColour = new Color(0.15f, 0.1f, 0.1f);
        player.electrocuteFallSpeed = 6f;
        player.electrocuteFallTime = 1f;
        player.deathSpinSpeed = 360f;
        player.blastOffStartPos = 9f;
        player.blastOffEndPos = -6f;
        player.blastOffFallTime = 1f;
        player.blastOffDelayTime = 0.6f;
        player.blastOffScale = 0.5f;

        // Obstacle prefabs.
        Obstacle lightning = MakeObstacle("Lightning", ObstacleType.cloud, false, 0f);
        Host.Prefab(lightning.gameObject);

        Obstacle whiteCloud = MakeObstacle("WhiteCloud", ObstacleType.whiteCloud, true, 1.5f);
        whiteCloud.tag = "Cloud";
        Body(whiteCloud.gameObject, true);
        Host.Prefab(whiteCloud.gameObject);

        Obstacle cloud = MakeCloud("Cloud", lightning.gameObject);
        Host.Prefab(cloud.gameObject);

        // Physics coins get a dynamic body, a solid collider and a 4 s Lifetime, unlike the
        // trigger-only coin that stays in place.
        GameObject physicsCoin = new GameObject("PhysicsCoin");
        physicsCoin.AddComponent<Collectible>().type = Collectible.Type.physicsCoin;
        physicsCoin.GetComponent<Collectible>().appearTime = 0.1f;
        Body(physicsCoin, false);
        Collider(physicsCoin, false);
        physicsCoin.AddComponent<Lifetime>().duration = 4f;
        Host.Prefab(physicsCoin);

        GameObject fountain = new GameObject("CoinFountain");
        // The fountain's three directions point up-left, straight up and up-right, with a
        // frequency of 0.2 s over a duration of 0.6 s. Its own 1.5 s Lifetime outlasts that burst.
        CoinRepeater repeater = fountain.AddComponent<CoinRepeater>();
        repeater.prefab = physicsCoin;
        repeater.directions = new[] { new Vector2(-2f, 6f), new Vector2(0f, 7f), new Vector2(2f, 6f) };
        repeater.frequency = 0.2f;
        repeater.delay = 0f;
        repeater.duration = 0.6f;
        fountain.AddComponent<Lifetime>().duration = 1.5f;
        Host.Prefab(fountain);

        Obstacle balloon = MakeObstacle("Balloon", ObstacleType.balloon, true, 1f);
        balloon.destroyOnBounce = true;
        balloon.spawnPrefabOnDestroy = true;
        // Balloons are flagged to be destroyed on a bounce and to spawn a prefab on destroy, and
        // their SpawnPrefab holds the coin fountain.
        balloon.gameObject.AddComponent<SpawnPrefab>().spawnPrefab = fountain;
        Body(balloon.gameObject, true);
        Host.Prefab(balloon.gameObject);

        Obstacle plane = MakeObstacle("Plane", ObstacleType.plane, false, 4f);
        // Planes wait 0.5 s before moving at 4 and are flagged to destroy balloons, while rockets
        // wait 1 s and move at 6. Both carry a sound source, planes a 12 s Lifetime and rockets a
        // 10 s one.
        plane.destroysBalloons = true;
        plane.waitBeforeMove = 0.5f;
        plane.gameObject.AddComponent<AudioSource>();
        plane.gameObject.AddComponent<Lifetime>().duration = 12f;
        Body(plane.gameObject, true);
        Host.Prefab(plane.gameObject);

        Obstacle rocket = MakeObstacle("Rocket", ObstacleType.rocket, false, 6f);
        rocket.waitBeforeMove = 1f;
        rocket.gameObject.AddComponent<AudioSource>();
        rocket.gameObject.AddComponent<Lifetime>().duration = 10f;
        Body(rocket.gameObject, true);
        Host.Prefab(rocket.gameObject);

        // A storm cloud that stays in the scene through every game, made before GameController,
        // whose new games turn it back.
        Obstacle sceneCloud = MakeCloud("StormCloud", lightning.gameObject);
        // Unlike the storm cloud prefab, this one has no speed and is never registered as a
        // prefab. It sits at (3, 4) inside the level, and "touch StormCloud" finds it by its exact
        // name.
        sceneCloud.MoveSpeed = 0f;
        sceneCloud.persistsThroughGames = true;
        sceneCloud.transform.position = new Vector3(3f, 4f, 0f);

        // Collectible prefabs.
        GameObject coin = new GameObject("Coin");
        // The coin's Collectible type keeps its default value; Describe counts it as a coin
        // because it is not a gem.
        coin.AddComponent<Collectible>().appearTime = 0.2f;
        Collider(coin, true);
        coin.AddComponent<Rotate>();
        Host.Prefab(coin);

        GameObject gem = new GameObject("Gem");
        Collectible gemCollectible = gem.AddComponent<Collectible>();
        gemCollectible.type = Collectible.Type.gem;
        gemCollectible.appearTime = 0.2f;
        Collider(gem, true);
        SinMovement sin = gem.AddComponent<SinMovement>();
        // Gems take SinMovement speeds of 2 across and 3 up, a magnitude of 0.6 and a lifetime of
        // 9 s, and GemRotator turns them at 120.
        sin.xSpeed = 2f;
        sin.ySpeed = 3f;
        sin.sinMagnitude = 0.6f;
        sin.lifeTime = 9f;
        gem.AddComponent<GemRotator>().rotateSpeed = 120f;
        Host.Prefab(gem);

        // Characters: every rarity, each with its own colours and backgrounds.
        GameObject[] characters =
        {
            MakeCharacter("BUNNY", CritterAttributes.Rarity.common, new Color(1f, 0.85f, 0.9f)),
            MakeCharacter("PANDA", CritterAttributes.Rarity.uncommon, new Color(0.8f, 1f, 0.8f)),
            MakeCharacter("FOX", CritterAttributes.Rarity.rare, new Color(1f, 0.6f, 0.3f)),
            MakeCharacter("OWL", CritterAttributes.Rarity.legendary, new Color(0.5f, 0.5f, 1f)),
            MakeCharacter("MONEY CAT", CritterAttributes.Rarity.legendary, new Color(1f, 0.9f, 0.3f))
        };

        // The UI canvas, made before GameController, whose first state fills it.
        GameObject canvas = Make("Canvas", null);
        canvas.AddComponent<RectTransform>();
        // The chest plays over the game-over screen on a layer of its own.
        canvas.AddComponent<Animator>().ownLayerTriggers.Add(Animator.StringToHash("ChestAnimation"));
        Transform c = canvas.transform;

        // Only the prefab is made here. Its copies are named FloatingText(Clone), the name
        // Program.Describe searches for when it prints new floating texts.
        GameObject floatingText = new GameObject("FloatingText");
        floatingText.AddComponent<RectTransform>();
        floatingText.AddComponent<Text>();
        Host.Prefab(floatingText);

        GameObject[] warnings = new GameObject[2];
        // Index 0 is the horizontal warning and 1 the vertical one, and they are handed to the UI
        // in that order. Both have zero size and a flash time of 0.25 s on their own canvas group.
        for (int i = 0; i < 2; i++)
        {
            warnings[i] = new GameObject(i == 0 ? "HorizontalWarning" : "VerticalWarning");
            warnings[i].AddComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
            UIFlash flash = warnings[i].AddComponent<UIFlash>();
            flash.canvasGroup = warnings[i].AddComponent<CanvasGroup>();
            flash.flashTime = 0.25f;
            Host.Prefab(warnings[i]);
        }

        GameObject shop = MakeUI("Shop", c);
        List<Text> prices = new List<Text>();
        // Four labels, Price 0 to Price 3, are made under the shop and later become the IAP
        // manager's price displays in the same order.
        for (int i = 0; i < 4; i++)
        {
            prices.Add(MakeText("Price " + i, shop.transform));
        }

        UI ui = canvas.AddComponent<UI>();
        ui.overlayBox = MakeUI("Overlay", c);
        ui.shopObject = shop;
        // The first entry of each text array is the one Describe prints: Score for the score, Gems
        // for the gems and Best for the best score.
        ui.scoreText = new[] { MakeText("Score", c), MakeText("Game Over Score", c) };
        ui.highScoreText = new[] { MakeText("Best", c) };
        ui.gemsText = new[] { MakeText("Gems", c), MakeText("Shop Gems", shop.transform) };
        ui.newGameObjects = new[] { MakeUI("Logo", c) };
        ui.highScoreObject = MakeUI("Best Label", c);
        ui.newHighScoreText = MakeUI("New High Score", c);
        ui.adContinueButton = MakeUI("Ad Continue", c).AddComponent<Button>();
        ui.gemsContinueButton = MakeUI("Gems Continue", c).AddComponent<Button>();
        ui.adContinueText = MakeText("Ad Continue Text", ui.adContinueButton.transform);
        ui.gemsContinueText = MakeText("Gems Continue Text", ui.gemsContinueButton.transform);
        ui.continueActive = Color.white;
        // The inactive continue colour is mid grey at half alpha.
        ui.continueInactive = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        ui.fadeOutAnimTime = 0.5f;
        ui.fadeOutAnimDistance = 80f;
        ui.defaultFloatingTextTime = 0.6f;
        ui.smallFloatingFontSize = 48;
        ui.mediumFloatingFontSize = 64;
        ui.largeFloatingFontSize = 160;
        ui.floatingTextPrefab = floatingText;
        ui.messageVerticalPosition = 0.75f;
        GameObject transition = MakeUI("Transition", c);
        // The transition's CanvasGroup goes to the UI, and the same object later parents the
        // transition title that Localisation holds.
        ui.fullscreenTransition = transition.AddComponent<CanvasGroup>();
        ui.transitionTime = 0.3f;
        ui.horizontalObstacleWarningPrefab = warnings[0];
        ui.verticalObstacleWarningPrefab = warnings[1];
        ui.characterUnlockParticles = MakeParticles("Unlock Particles", c, 1f);
        ui.chestParticles = MakeParticles("Chest Particles", c, 1f);
        ui.characterUnlockParent = MakeRect("Unlocked Character", c, Vector2.zero, Vector2.zero);
        ui.characterUnlockText = MakeText("Unlocked Text", c);
        ui.freeGiftButton = MakeUI("Free Gift", c);
        // Free gift and spin start inactive, so Describe lists them only once the game turns them
        // on. Pause and ad-ready are left active as made.
        ui.freeGiftButton.SetActive(false);
        ui.spinToWinButton = MakeUI("Spin To Win", c);
        ui.spinToWinButton.SetActive(false);
        ui.pregameIconsObject = MakeUI("Pregame Icons", c);
        ui.pauseButton = MakeUI("Pause", c);
        ui.chestText = MakeText("Chest", c);
        ui.adReadyObject = MakeUI("Ad Ready", c);
        ui.doubleGemsButton = MakeUI("Double Gems", shop.transform);

        GameObject eventSystem = Make("EventSystem", null);
        eventSystem.AddComponent<EventSystem>();

        // Character select: a scroll view across the middle of the screen.
        RectTransform viewport = MakeRect("Character Scroll", c, new Vector2(0f, 660f), new Vector2(1080f, 600f));
        RectTransform content = MakeRect("Character Panel", viewport, Vector2.zero, new Vector2(0f, 600f));
        ScrollRect scrollRect = viewport.gameObject.AddComponent<ScrollRect>();
        scrollRect.content = content;
        scrollRect.viewport = viewport;
        CharacterSelect characterSelect = Make("Character Select", null).AddComponent<CharacterSelect>();
        // The five characters are given in order from BUNNY to MONEY CAT. Costs are set per rarity
        // rather than per character, and OWL and MONEY CAT share the legendary rarity.
        characterSelect.characterPrefabs = characters;
        characterSelect.commonCharacterCost = 100;
        characterSelect.uncommonCharacterCost = 250;
        characterSelect.rareCharacterCost = 500;
        characterSelect.legendaryCharacterCost = 1000;
        characterSelect.characterSize = 1f;
        characterSelect.characterHoverSize = 1.5f;
        characterSelect.hoverGrowSpeed = 3f;
        characterSelect.hoverSnapSpeed = 50f;
        characterSelect.spaceWidth = 300f;
        characterSelect.rotateSpeed = 60f;
        characterSelect.scrollPanel = content;
        characterSelect.scrollRect = scrollRect;
        characterSelect.characterSelectButton = MakeUI("Select Button", c);
        characterSelect.characterUnlockButton = MakeUI("Unlock Button", c);
        characterSelect.unlockButtonText = MakeText("Unlock Price", characterSelect.characterUnlockButton.transform);
        characterSelect.nameText = MakeText("Character Name", c);
        characterSelect.lockedColour = new Color(0.1f, 0.1f, 0.1f);

        // Objectives: every kind, single-game and not, each with its entry on the objective screen.
        GameObject objectiveScreen = MakeUI("Objective Screen", c);
        ObjectiveManager objectiveManager = Make("Objective Manager", null).AddComponent<ObjectiveManager>();
        // The eight objectives include jump twice: a target of 3 not limited to one game, and a
        // target of 50 within a single game.
        objectiveManager.objectives = new[]
        {
            Goal(ObjectiveType.jump, 3, false, 5),
            Goal(ObjectiveType.coin, 3, true, 10),
            Goal(ObjectiveType.bounce, 2, false, 10),
            Goal(ObjectiveType.gem, 2, false, 15),
            Goal(ObjectiveType.longJump, 1, true, 15),
            Goal(ObjectiveType.score, 30, true, 20),
            Goal(ObjectiveType.time, 60, false, 25),
            Goal(ObjectiveType.jump, 50, true, 30)
        };
        // One entry is built per objective, named Objective 0 to Objective 7 under the objective
        // screen. Each has description and reward texts and a canvas group with a completed fade
        // of 0.4.
        for (int i = 0; i < objectiveManager.objectives.Length; i++)
        {
            GameObject entry = MakeUI("Objective " + i, objectiveScreen.transform);
            UIObjective uiObjective = entry.AddComponent<UIObjective>();
            uiObjective.description = MakeText("Description", entry.transform);
            uiObjective.gems = MakeText("Reward", entry.transform);
            uiObjective.canvasGroup = entry.AddComponent<CanvasGroup>();
            uiObjective.completedFade = 0.4f;
        }

        // Spawners and the combo counter.
        ObstacleSpawnController obstacleSpawn = Make("Obstacle Spawner", null).AddComponent<ObstacleSpawnController>();
        obstacleSpawn.distanceFromBounds = 2f;
        obstacleSpawn.bottomLeft = levelBounds.bottomLeft;
        obstacleSpawn.topLeft = levelBounds.topLeft;
        obstacleSpawn.bottomRight = levelBounds.bottomRight;
        obstacleSpawn.topRight = levelBounds.topRight;
        obstacleSpawn.cloudSpawnRate = 1f;
        // The waves, with lengths 15, 40 and 90, change their content. The first sends white
        // clouds and balloons, the second white clouds, storm clouds and planes, and the third
        // storm clouds, planes and rockets from the bottom.
        obstacleSpawn.spawnWaves = new[]
        {
            new ObstacleSpawnController.WaveInfo { length = 15, obstacles = new[]
            {
                new ObstacleSpawnController.ObstacleInfo { prefab = whiteCloud.gameObject, frequency = 2f },
                new ObstacleSpawnController.ObstacleInfo { prefab = balloon.gameObject, frequency = 4f }
            } },
            new ObstacleSpawnController.WaveInfo { length = 40, obstacles = new[]
            {
                new ObstacleSpawnController.ObstacleInfo { prefab = whiteCloud.gameObject, frequency = 2.5f },
                new ObstacleSpawnController.ObstacleInfo { prefab = cloud.gameObject, frequency = 3f },
                new ObstacleSpawnController.ObstacleInfo { prefab = plane.gameObject, frequency = 5f }
            } },
            new ObstacleSpawnController.WaveInfo { length = 90, obstacles = new[]
            {
                new ObstacleSpawnController.ObstacleInfo { prefab = cloud.gameObject, frequency = 2.5f },
                new ObstacleSpawnController.ObstacleInfo { prefab = plane.gameObject, frequency = 4f },
                new ObstacleSpawnController.ObstacleInfo { prefab = rocket.gameObject, frequency = 5f, spawnFromBottom = true }
            } }
        };

        CollectibleSpawnController collectibleSpawn = Make("Collectible Spawner", null).AddComponent<CollectibleSpawnController>();
        collectibleSpawn.collectiblesInScene = 5;
        // The web request manager's fallback gem frequency of 6 lies inside this 4 to 8 range.
        collectibleSpawn.minGemFrequency = 4f;
        collectibleSpawn.maxGemFrequency = 8f;
        collectibleSpawn.gemSpawnDistance = 1f;
        collectibleSpawn.coinPrefab = coin;
        collectibleSpawn.gemPrefab = gem;

        ComboCounter comboCounter = Make("Combo Counter", null).AddComponent<ComboCounter>();
        comboCounter.longJumpDistance = 6f;
        comboCounter.longJumpBonus = 10;

        // Services.
        SocialManager social = Make("Social Manager", null).AddComponent<SocialManager>();
        social.androidLeaderboardKey = "leaderboard_best";
        social.iosLeaderboardKey = "leaderboard_best";
        // The same leaderboard key serves both platforms. The tiers give unlock_1, unlock_3,
        // jumps_5, jumps_50, bounces_2, bounces_20, score_20 and score_200, and the single-target
        // first-game tier yields first_game_1 through [0].
        social.characterUnlocks = Tiers("unlock", 1, 3);
        social.jumps = Tiers("jumps", 5, 50);
        social.bounces = Tiers("bounces", 2, 20);
        social.score = Tiers("score", 20, 200);
        social.firstGame = Tiers("first_game", 1)[0];
        social.screenshotTestRenderer = MakeSprite("Screenshot Preview", c);
        social.screenshotTestRenderer.material = new Material { name = "Screenshot Preview" };
        social.screenshotWidth = 400;
        social.screenshotHeight = 400;

        GiftManager gifts = Make("Gift Manager", null).AddComponent<GiftManager>();
        gifts.gamesBeforeFirstGift = 2;
        gifts.hoursBetweenGifts = 6;
        gifts.minutesBetweenGifts = 30;
        gifts.giftAmount = 25;
        gifts.timeBetweenAds = 10;
        gifts.adReward = 20;
        gifts.notificationMessage = "Your free gift is ready";
        // The SDK's reward amount is copied from adReward once here; being an int, it does not
        // follow later changes to adReward.
        Spil.Instance.rewardVideoAmount = gifts.adReward;

        IAPManager iap = Make("IAP Manager", null).AddComponent<IAPManager>();
        iap.priceDisplays = prices.ToArray();

        Make("Analytics Manager", null).AddComponent<AnalyticsManager>();

        SFX sfx = Make("SFX", null).AddComponent<SFX>();
        sfx.music = MakeAudio("Music Sound", sfx.transform);
        sfx.coin = MakeAudio("Coin Sound", sfx.transform);
        sfx.coinBonus = MakeAudio("Coin Bonus Sound", sfx.transform);
        sfx.gem = MakeAudio("Gem Sound", sfx.transform);
        sfx.balloon = MakeAudio("Balloon Sound", sfx.transform);
        sfx.cloud = MakeAudio("Cloud Sound", sfx.transform);
        sfx.electricity = MakeAudio("Electricity Sound", sfx.transform);
        sfx.drumRoll = MakeAudio("Drum Roll Sound", sfx.transform);
        sfx.button = MakeAudio("Button Sound", sfx.transform);
        sfx.playMusicToggle = MakeUI("Music Toggle", c).AddComponent<Toggle>();
        // The music toggle calls SFX.PlayMusic with its new value, and "press SFX.PlayMusic true"
        // reaches the same method by name.
        sfx.playMusicToggle.onValueChanged.AddListener(sfx.PlayMusic);
        sfx.masterMixer = new AudioMixer { name = "Master" };

        WebRequestManager web = Make("Web Request Manager", null).AddComponent<WebRequestManager>();
        // With GEM_FREQUENCY_URL unset, the URL stays an empty string; the asset bundle URL is set
        // empty here.
        web.versionNoURL = Environment.GetEnvironmentVariable(gemFrequencyUrlSetting) ?? string.Empty;
        web.assetBundleURL = string.Empty;
        web.fallbackGemFrequency = 6f;

        GameObject reporter = Make("Reporter", null);
        reporter.AddComponent<Reporter>();
        reporter.AddComponent<ReporterGUI>();

        // GameController, then Localisation, whose first language change replaces the menu message.
        GameController game = Make("Game Controller", null).AddComponent<GameController>();
        // GameController gets a directional light of its own, a new cloud tint material and the
        // background animator made under the camera.
        game.directionalLight = Make("Directional Light", null).AddComponent<Light>();
        game.cloudTintMaterial = new Material { name = "Cloud Tint" };
        game.backgroundAnimator = background;
        game.continueGemsPerSecond = 0.5f;
        // There are three tutorial messages with 0.5 s set between them.
        game.tutorialMessages = new[] { "Tap", "Hold", "Bounce" };
        game.timeBetweenTutorialMessages = 0.5f;
        game.gemsPerSpin = 100;

        Localisation localisation = Make("Localisation", null).AddComponent<Localisation>();
        localisation.pregame = new Localisation.Pregame { title = MakeText("Title", c), earnGems = MakeText("Earn Gems", c) };
        localisation.settings = new Localisation.Settings { title = MakeText("Settings Title", c), sound = MakeText("Sound", c), language = MakeText("Language", c) };
        localisation.shop = new Localisation.Shop
        {
            title = MakeText("Shop Title", shop.transform),
            doubleValue = MakeText("Double Value", shop.transform),
            firstIAP = MakeText("First IAP", shop.transform), firstIAPAmount = 500,
            secondIAP = MakeText("Second IAP", shop.transform), secondIAPAmount = 1100,
            thirdIAP = MakeText("Third IAP", shop.transform), thirdIAPAmount = 2500,
            doubler = MakeText("Doubler", shop.transform),
            firstExtraGems = MakeText("First Extra", shop.transform), firstExtraGemsAmount = 100,
            secondExtraGems = MakeText("Second Extra", shop.transform), secondExtraGemsAmount = 500
        };
        localisation.characterSelect = new Localisation.CharacterSelect { select = MakeText("Select", c), locked = MakeText("Locked", c) };
        localisation.paused = new Localisation.Paused { title = MakeText("Paused Title", c), back = MakeText("Paused Back", c) };
        localisation.continueBox = new Localisation.Continue { title = MakeText("Continue Title", c), ad = MakeText("Continue Ad", c), gem = MakeText("Continue Gem", c) };
        localisation.gameOver = new Localisation.GameOver
        {
            newHigh = MakeText("New High", c), best = MakeText("Best Title", c), freeGift = MakeText("Free Gift Title", c),
            unlockCharacter = MakeText("Unlock Character", c), again = MakeText("Again", c)
        };
        localisation.characterUnlock = new Localisation.CharacterUnlock { unlock = MakeText("Unlock", c) };
        localisation.fullScreenTransition = new Localisation.FullScreenTransition { title = MakeText("Transition Title", transition.transform) };
    }

    /// <summary>Runs the first frame, which wakes the scene, then the UI animator's splash event.</summary>
    public static void Start()
    {
        // The frame must come first, because it wakes every object Build made; only then is the
        // splash handler called through UI.instance.
        Host.Frame();
        UI.instance.SplashScreenEnd();
    }
}
