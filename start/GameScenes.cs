/*
 * Builds in code the physics layers, the hole prefab, each game mode's scene and the City map.
 * CreateGameData runs once during the shared data setup: it names the layers, sets which of them
 * ignore each other and builds HolePrefab, which every mode's GameManager then receives. Each mode
 * builder starts with BuildGameScene for the camera, transparency and skins, then adds its
 * GameManager and UIManager. It nests widget parts with Under so that hiding a parent hides them,
 * and ends with the shared Arrange and Continue steps. BuildCity lays out ground, walls, two spawn
 * rings and a striped grid of props made by Prop.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

namespace Game
{
    /// <summary>
    /// The modes' scenes, the City map and the hole prefab. Layers (project settings): Ground,
    /// OnGround (what stands on it), InvisibleWall, and InHole1..InHole7, one per hole: what falls
    /// into a hole turns to its layer, which ignores the ground and the other holes.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Hole layers run from IN_HOLE to IN_HOLE + HOLE_LAYERS - 1, that is 11 to 17; the engine
        /// has 32 layers, so a larger HOLE_LAYERS must keep the last index below that.
        /// </summary>
        public const int GROUND = 8, ON_GROUND = 9, INVISIBLE_WALL = 10, IN_HOLE = 11, HOLE_LAYERS = 7;

        public static Hole HolePrefab;

        /// <summary>
        /// Must run before any mode scene is built, since every mode builder hands HolePrefab to
        /// its GameManager.
        /// </summary>
        private static void CreateGameData()
        {
            LayerMask.SetLayerName(GROUND, "Ground");
            LayerMask.SetLayerName(ON_GROUND, "OnGround");
            LayerMask.SetLayerName(INVISIBLE_WALL, "InvisibleWall");
            for (int i = 0; i < HOLE_LAYERS; i++)
            {
                LayerMask.SetLayerName(IN_HOLE + i, $"InHole{i + 1}");
                Physics.IgnoreLayerCollision(GROUND, IN_HOLE + i);
                // j < i visits each pair of distinct hole layers once, 21 pairs for 7 holes; a
                // hole layer still collides with itself, so objects inside the same hole keep
                // hitting each other.
                for (int j = 0; j < i; j++)
                    Physics.IgnoreLayerCollision(IN_HOLE + j, IN_HOLE + i);
            }
            HolePrefab = BuildHole();
        }

        /// <summary>
        /// The hole: under its size transform (scaled to the hole's size) the mouth, the pipe's
        /// bottom and destroy triggers right below the ground, the core that kills smaller holes and
        /// the skin; the pseudo and the crown (shown as an image) above. The pipe's triggers start
        /// just under the ground and are wider than the mouth, so what falls in meets them before a
        /// moving hole has left it behind (the stand-in's physics has no pipe walls carrying it).
        /// </summary>
        private static Hole BuildHole()
        {
            Hole hole = Stage.Asset<Hole>("Hole");
            Hole.EditorReferences r = hole.references;
            // Trigger sets centre and size only on boxes, so this sphere, like the core's, keeps
            // its default centre and radius and the zero vectors have no effect.
            Trigger<SphereCollider>(r.holeTrigger.gameObject, Vector3.zero, Vector3.zero);
            Under(r.sizeTransform, r.holeTrigger, r.skinContainer);
            // In size-transform units the bottom spans y -0.50 to -0.02 (centre -0.26, height
            // 0.48) and the destroy box y -1.00 to -0.02 (centre -0.51, height 0.98); both top out
            // just under the ground and are 1.2 and 1.4 wide.
            GameObject bottom = Trigger<BoxCollider>(Stage.Object("PipeBottom", r.sizeTransform), new Vector3(0, -0.26f, 0), new Vector3(1.2f, 0.48f, 1.2f));
            GameObject destroy = Trigger<BoxCollider>(Stage.Object("PipeDestroy", r.sizeTransform), new Vector3(0, -0.51f, 0), new Vector3(1.4f, 0.98f, 1.4f));
            GameObject core = Trigger<SphereCollider>(Stage.Object("PipeCore", r.sizeTransform), Vector3.zero, Vector3.zero);
            core.AddComponent<HoleCore>();
            bottom.tag = "PipeBottom";
            destroy.tag = "PipeDestroy";
            core.tag = "PipeCore";
            // The core is left out of this list, so only the mouth, bottom and destroy triggers
            // are handed over as layerObjects.
            r.layerObjects = new[] { r.holeTrigger.gameObject, bottom, destroy };
            r.crown.references.rotationSpeed = 90f;
            r.crown.gameObject.AddComponent<Image>().sprite = Stage.Sprite("Crown");
            // As the last sibling the crown is drawn after its siblings; it stays inactive until
            // shown.
            r.crown.transform.SetAsLastSibling();
            r.crown.gameObject.SetActive(false);
            return hole;
        }

        /// <summary>
        /// Returns the object rather than the collider so calls can be chained with tags and
        /// components; centre and size are applied only when T is BoxCollider.
        /// </summary>
        private static GameObject Trigger<T>(GameObject go, Vector3 center, Vector3 size) where T : Collider
        {
            T collider = go.AddComponent<T>();
            collider.isTrigger = true;
            if (collider is BoxCollider box)
            {
                box.center = center;
                box.size = size;
            }
            return go;
        }

        /// <summary>What every mode's scene holds: the camera following the hole, transparency, the skins and their banner.</summary>
        private static void BuildGameScene()
        {
            GameObject camera = Stage.Object("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            CameraManager cameraManager = camera.AddComponent<CameraManager>();
            // The follow component sits on the camera itself and trails at distance 13 and height
            // 16, with height damping 3.
            cameraManager.references.follow = camera.AddComponent<SmoothFollow>();
            cameraManager.references.follow.distance = 13;
            cameraManager.references.follow.height = 16;
            cameraManager.references.follow.heightDamping = 3;
            Stage.Fill(cameraManager);
            Stage.Add<TransparencyManager>("TransparencyManager");
            SkinManagement();
        }

        /// <summary>The banner: each panel slides down into view with its parts and back up out of it.</summary>
        private static void SkinNotification()
        {
            UISkinNotification.EditorReferences n = Stage.Add<UISkinNotification>("SkinNotification").references;
            Under(n.skinNotification, n.skinIcon, n.unlockTitleText, n.unlockConditionText, n.unlockCheckTransform);
            Under(n.normalNotif, n.skinNotification);
            Under(n.animalNotification, n.animalNameText, n.animalProgressImage);
            Under(n.animalNotif, n.animalNotification);
            // Both panels start at y = OFF_SCREEN_TOP (300), so Program.Visible treats them and
            // their children as off screen until one slides below it.
            n.skinNotification.anchoredPosition = n.animalNotification.anchoredPosition = new Vector2(0, Program.OFF_SCREEN_TOP);
        }

        /// <summary>Each widget's parts inside the object it shows and hides.</summary>
        private static void Arrange(UILoading loading, UICountdown countdown, CanvasGroup continueGroup, GameObject continueNormal, GameObject continueRewarded)
        {
            // Passing true also gathers inactive graphics; the casts produce the Object array that
            // Under's params takes.
            Under(loading.loadingGameObject, loading.GetComponentsInChildren<Graphic>(true).Cast<Object>().ToArray());
            Under(countdown.content, countdown.GetComponentsInChildren<Text>(true).Cast<Object>().ToArray());
            Under(continueGroup, continueNormal, continueRewarded);
            loading.loadingBarImage.sprite = Stage.Sprite("Loading bar");
        }

        private static void BuildTimer()
        {
            BuildGameScene();
            hole.defaultgame.GameManager manager = Stage.Object("GameManager").AddComponent<hole.defaultgame.GameManager>();
            manager.references.holePrefab = HolePrefab;
            hole.defaultgame.UIManager ui = Stage.Object("UI").AddComponent<hole.defaultgame.UIManager>();
            hole.defaultgame.UIManager.EditorReferences r = ui.references;
            // The ranking and its five rows are created before Stage.Fill runs on the ranking and
            // then on the UI manager.
            r.ranking = Stage.Object("ranking", ui.transform).AddComponent<UIRealTimeRankingTimer>();
            r.ranking.rankingElements = Stage.Components<UIRealTimeRankingElement>(5, r.ranking.transform);
            Stage.Fill(r.ranking);
            Stage.Fill(ui);
            r.indicators.prefab.gameObject.SetActive(false);
            FloatingTexts(r.floatingText);
            // With the HUD widgets under gameGameObject, one object toggles the whole in-game
            // display; Alerts then adds the alert popups to the same object.
            Under(r.gameGameObject, r.death, r.tutorial, r.countdown, r.ranking, r.timer, r.killCounter, r.indicators, r.floatingText, r.remainingTimeAlert, r.finalRemainingTimeAlert);
            Alerts(r.remainingTimeAlert, r.gameGameObject);
            r.killCounter.countLocalizationLabel = "TXT_GAME_KILLS";
            Under(r.gameOverGameObject, r.gameOver);
            r.gameOver.ranks = Stage.Rows<hole.defaultgame.UIGameOverTimer.GameOverRank>(7, r.gameOver.transform);
            Under(r.death.contentGroup, r.death.killerText);
            Arrange(r.loading, r.countdown, r.gameOver.continueGroup, r.gameOver.continueNormalObject, r.gameOver.continueRVObject);
            Continue(ui, r.gameOver.continueNormalObject, r.gameOver.continueRVObject);
        }

        private static void BuildBattleRoyale()
        {
            BuildGameScene();
            // Battle royale has no timer, death screen or time alerts and counts remaining players
            // instead; its ranking and bot indicators get freshly built EditorReferences.
            hole.battleroyalegame.GameManager manager = Stage.Object("GameManager").AddComponent<hole.battleroyalegame.GameManager>();
            manager.references.holePrefab = HolePrefab;
            hole.battleroyalegame.UIManager ui = Stage.Object("UI").AddComponent<hole.battleroyalegame.UIManager>();
            hole.battleroyalegame.UIManager.EditorReferences r = ui.references;
            hole.battleroyalegame.UIRealTimeRanking ranking = Stage.Object("ranking", ui.transform).AddComponent<hole.battleroyalegame.UIRealTimeRanking>();
            ranking.references = new hole.battleroyalegame.UIRealTimeRanking.EditorReferences { slots = Stage.Components<hole.battleroyalegame.UIRealTimeRankingSlot>(5, ranking.transform) };
            // Fill's return value is stored back, so r.ranking and r.indicators point at the
            // filled components before the UI manager itself is filled.
            r.ranking = Stage.Fill(ranking);
            hole.battleroyalegame.UIIndicatorManager indicators = Stage.Object("indicators", ui.transform).AddComponent<hole.battleroyalegame.UIIndicatorManager>();
            indicators.references = new hole.battleroyalegame.UIIndicatorManager.EditorReferences { botIndicatorPrefab = Stage.Asset<UIBotIndicator>("botIndicator") };
            UIBotIndicator.EditorReferences b = indicators.references.botIndicatorPrefab.references;
            Under(b.content, b.arrowTransform, b.arrowImage, b.nameText);
            r.indicators = Stage.Fill(indicators);
            Stage.Fill(ui);
            FloatingTexts(r.floatingText);
            Under(r.gameGameObject, r.tutorial, r.countdown, r.ranking, r.playerCounter, r.killCounter, r.indicators, r.floatingText);
            r.playerCounter.countLocalizationLabel = "TXT_GAME_PLAYERS";
            r.killCounter.countLocalizationLabel = "TXT_GAME_KILLS";
            Under(r.gameOverGameObject, r.gameOver);
            Arrange(r.loading, r.countdown, r.gameOver.continueGroup, r.gameOver.continueNormalObject, r.gameOver.continueRVObject);
            Continue(ui, r.gameOver.continueNormalObject, r.gameOver.continueRVObject);
        }

        private static void BuildSpeedRun()
        {
            BuildGameScene();
            hole.speedrungame.GameManager manager = Stage.Object("GameManager").AddComponent<hole.speedrungame.GameManager>();
            manager.references.holePrefab = HolePrefab;
            hole.speedrungame.UIManager ui = Stage.Add<hole.speedrungame.UIManager>("UI");
            hole.speedrungame.UIManager.EditorReferences r = ui.references;
            FloatingTexts(r.floatingText);
            r.progression.progressionImage.sprite = r.gameOver.progressionImage.sprite = Stage.Sprite("Progression bar");
            // One scale object per entry of STAR_REWARD_TABLE, so the count follows the table's
            // length.
            r.gameOver.scaleObjects = Stage.Components<RectTransform>(hole.speedrungame.GameManager.STAR_REWARD_TABLE.Length, r.gameOver.transform);
            Under(r.gameGameObject, r.tutorial, r.countdown, r.timer, r.progression, r.floatingText, r.remainingTimeAlert, r.finalRemainingTimeAlert);
            Alerts(r.remainingTimeAlert, r.gameGameObject);
            Under(r.gameOverGameObject, r.gameOver);
            Arrange(r.loading, r.countdown, r.gameOver.continueGroup, r.gameOver.continueNormalObject, r.gameOver.continueRVObject);
            Continue(ui, r.gameOver.continueNormalObject, r.gameOver.continueRVObject);
        }

        /// <summary>
        /// The alert's popups sit beside it, not under it: the UI manager hides the alert's own
        /// object at the start of the round and only switches the popups on.
        /// </summary>
        private static void Alerts(UIRemainingTime alert, GameObject game)
        {
            UIRemainingTime.EditorReferences a = alert.references;
            Under(a.normalObject, a.normalText);
            Under(a.dangerObject, a.dangerText);
            // The danger fade moves beside the popups as well, so all three hide with the in-game
            // object.
            Under(game, a.normalObject, a.dangerObject, a.dangerFade);
        }

        /// <summary>The floating texts' pool clones an inactive text beside it.</summary>
        private static void FloatingTexts(UIFloatingText floatingText)
        {
            // The template Text is made a child of the floating text and switched off at once, so
            // it neither shows nor passes Program.Visible's activeInHierarchy test.
            floatingText.textPool.prefab = Stage.Add<Text>("floatingText", floatingText.transform).gameObject;
            floatingText.textPool.prefab.SetActive(false);
        }

        /// <summary>The end screen's continue buttons, plain and with a rewarded video.</summary>
        private static void Continue(BaseUIManager ui, GameObject normal, GameObject rewarded)
        {
            // Stage.Button wires the named callback; a Text on the same object gives the button
            // the label that Program.Screen prints.
            Stage.Button(normal, ui, nameof(BaseUIManager.CALLBACK_BUTTON_ReloadGame)).gameObject.AddComponent<Text>().text = "CONTINUE";
            Stage.Button(rewarded, ui, nameof(BaseUIManager.CALLBACK_BUTTON_ReloadGameWithRewarded)).gameObject.AddComponent<Text>().text = "CONTINUE x2 (video)";
        }

        /// <summary>
        /// The City map: ground, walls, two spawn points of 20 positions on free ground, and a grid
        /// of falling objects: people (some cops), animals, cars and buildings.
        /// </summary>
        private static void BuildCity()
        {
            Map map = Stage.Object("City").AddComponent<Map>();
            GameObject ground = Stage.Object("Ground", map.transform);
            ground.layer = GROUND;
            ground.AddComponent<BoxCollider>().size = new Vector3(160, 1, 160);
            // Centre -0.5 with height 1 puts the ground's top face at y = 0, where props rest.
            ground.GetComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
            map.references.groundObjects = new[] { ground };
            for (int i = 0; i < 4; i++)
            {
                GameObject wall = Stage.Object($"Wall {i}", map.transform);
                wall.layer = INVISIBLE_WALL;
                // Rotating (0, 0, 70) in 90° steps gives walls at z = 70, x = 70, z = -70 and x =
                // -70; even walls run along x and odd ones along z, enclosing about 140 by 140 of
                // the 160-wide ground.
                wall.transform.position = Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, 70);
                wall.AddComponent<BoxCollider>().size = i % 2 == 0 ? new Vector3(160, 20, 2) : new Vector3(2, 20, 160);
            }
            map.references.spawnPoints = new MapSpawnPoint[2];
            for (int s = 0; s < 2; s++)
            {
                MapSpawnPoint spawn = map.references.spawnPoints[s] = Stage.Object($"Spawn {s}", map.transform).AddComponent<MapSpawnPoint>();
                spawn.references.spawnPosition = Enumerable.Range(0, 20).Select(i =>
                {
                    Transform position = Stage.Object($"Position {i}", spawn.transform).transform;
                    // Spawn 0 is a ring of radius 50 at 0°, 18° … 342°; spawn 1 is a ring of
                    // radius 35 offset by 9°, so s = 1, i = 2 sits at 45° and 35 units out.
                    position.position = Quaternion.Euler(0, 18 * i + 9 * s, 0) * new Vector3(0, 0, 50 - 15 * s);
                    return position;
                }).ToArray();
            }

            string[][] animals = { new[] { "ANIMAL_DOG", "Dog" }, new[] { "ANIMAL_COW", "Cow" }, new[] { "ANIMAL_HORSE", "Horse" } };
            PlayerData.Instance.animalList = animals.Select(a => a[0]).ToArray();
            Vector3[] spawns = map.references.spawnPoints.SelectMany(s => s.references.spawnPosition).Select(t => t.position).ToArray();
            for (int x = -60; x <= 60; x += 5)
            {
                for (int z = -60; z <= 60; z += 5)
                {
                    // x + z is always a multiple of 5, so the division is exact, and & 7 maps
                    // negatives into 0..7 too: x + z = -5 gives -1 & 7 = 7, a building, while x =
                    // z = 0 gives 0, a person; the kinds repeat in diagonal stripes every eight
                    // steps.
                    int cell = (x + z) / 5 & 7;
                    Vector3 position = new Vector3(x, 0, z);
                    // Drops grid points closer than 4 units to any of the 40 spawn positions, e.g.
                    // spawn 0's first position (0, 0, 50) removes the point (0, 50).
                    if (spawns.Any(spawn => (spawn - position).magnitude < 4f))
                        continue;
                    // A person is a cop only on cell 0 with x a multiple of 20, negative ones
                    // included. For animals x / 5 + 12 runs 0..24, so the index is never negative:
                    // x = -60 is a dog, -55 a cow, -50 a horse, and the pair holds both key and
                    // name as tags.
                    if (cell < 3)
                        Prop(map, position, "Person", FallingObject.FallingObjectType.People, 1, 0.6f, cell == 0 && x % 20 == 0 ? new[] { "PEOPLE_COP" } : new string[0]);
                    else if (cell == 3)
                        Prop(map, position, "Animal", FallingObject.FallingObjectType.Animal, 2, 1f, animals[(x / 5 + 12) % 3]);
                    else if (cell < 6)
                        Prop(map, position, "Car", FallingObject.FallingObjectType.Vehicle, 3, 1.5f, new[] { "CAR" });
                    else if (cell == 6)
                        Prop(map, position, "Tree", FallingObject.FallingObjectType.Other, 4, 2f, new string[0]);
                    else
                        Prop(map, position, "Building", FallingObject.FallingObjectType.Building, 7, 4f, new string[0]);
                }
            }
        }

        /// <summary>
        /// An object standing on the ground, kinematic until a hole takes it: the lowest hole level
        /// it falls into (and that bots aim for it) and its points both follow its size.
        /// </summary>
        private static void Prop(Map map, Vector3 position, string name, FallingObject.FallingObjectType type, int level, float size, string[] tags)
        {
            GameObject go = Stage.Object(name, map.transform);
            go.tag = "FallingObject";
            go.layer = ON_GROUND;
            // Raised by half its size so the cube's bottom meets the ground's top at y = 0; a
            // building of size 4 is centred at y = 2.
            go.transform.position = position + new Vector3(0, size / 2, 0);
            go.AddComponent<BoxCollider>().size = Vector3.one * size;
            go.AddComponent<Rigidbody>().isKinematic = true;
            FallingObject fallingObject = go.AddComponent<FallingObject>();
            // These private fields are set by their names as strings, so renaming them is not
            // caught by the compiler; points and both size requirements take the level: 1 people,
            // 2 animals, 3 cars, 4 trees, 7 buildings.
            Stage.Set(fallingObject, "_objectType", type);
            Stage.Set(fallingObject, "_objectTags", tags);
            Stage.Set(fallingObject, "_points", level);
            Stage.Set(fallingObject, "_sizeRequired", level);
            Stage.Set(fallingObject, "_botSizeRequired", level);
        }
    }
}
