/*
 * Builds the whole game scene from code under the name "Game" and loads it. The build first makes
 * the explosion, enemy, weapon, healer and bait objects and marks them as prefabs, so they stay
 * out of the live scene. It then makes the car with four slots, the UI canvas and panels, the
 * managers, the spawn points and the waves. Private serialized fields are filled by the reflective
 * Set extension. A Bootstrap component is given every reference last. Each prefab is built before
 * anything that refers to it, so later objects can take it as a field value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ComponentSystem;
using ComponentSystem.Slots;
using Enemy;
using GameSystems;
using SerDic;
using SpawnEnemy;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Sets up in code what the game's scene holds: the car, the UI, the systems and the prefabs.
    /// Sprites and clips are blank placeholders.
    /// </summary>
    public static class GameScene
    {
        public const string Name = "Game";
        /// <summary>
        /// Layer numbers used both as object layers and as bit masks: 1 &lt;&lt; 8 is 256, 1
        /// &lt;&lt; 9 is 512, 1 &lt;&lt; 10 is 1024.
        /// </summary>
        public const int ModuleLayer = 8, EnemyLayer = 9, SlotLayer = 10;

        /// <summary>
        /// Each call makes a new half-second clip that carries only the given name.
        /// </summary>
        private static AudioClip Clip(string name) => AudioClip.Create(name, 0.5f);

        public static void Load()
        {
            // Registers Build under Name and then loads the scene by that name. Build therefore
            // runs inside the load, where new components are awakened only after the whole setup
            // returns.
            SceneManager.AddScene(Name, Build);
            SceneManager.LoadScene(Name);
        }

        private static void Build()
        {
            // The camera sits at z = -10 to look at the z = 0 plane where every object is placed.
            // An orthographic size of 10 shows 20 world units of height.
            Make("Main Camera", null, 0, 0, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -10);
            Camera.main.orthographicSize = 10;

            // Made first because the enemy and module prefabs store it as their explosion object.
            var explosion = Make("Explosion", null, 0, 0, typeof(SpriteRenderer), typeof(BoomAnimation), typeof(ExplosionClip));
            var enemy = EnemyPrefab(explosion);
            var weapon = WeaponPrefab(explosion);
            // The healer's extra components come first in the list, and Module then adds the
            // sprite, collider and ComponentCar.
            var healer = Module("Healer", ComponentType.Shield, 80, 25, 3, explosion, typeof(LineRenderer), typeof(AudioSource), typeof(AudioManager));
            healer.GetComponent<AudioManager>().audioSource = healer.GetComponent<AudioSource>();
            // Every Set returns the component, so the calls chain. A field name that the class
            // lacks throws MissingFieldException here and stops the build.
            healer.AddComponent<HealthCarComponent>().Set("_layerMask", (LayerMask)(1 << ModuleLayer)).Set("_radius", 3f)
                .Set("_heal", 10).Set("_timer", 2f).Set("_audioManager", healer.GetComponent<AudioManager>()).Set("_clips", new[] { Clip("heal") });
            var bait = Module("Bait", ComponentType.Bait, 150, 0, 0, explosion);
            // Must run after each prefab's children are made, since marking walks the hierarchy as
            // it is now. It must also run inside Build, before the deferred Awake pass, so that
            // prefabs are never awakened or updated.
            foreach (var prefab in new[] { explosion, enemy, weapon, healer, bait })
                Host.MarkPrefab(prefab);

            var car = Make("Car", null, 0, 0, typeof(Rigidbody2D), typeof(Character));
            var stats = car.AddComponent<PlayerStats>().Set("_damage", 25).Set("_speed", 5);
            Make("Body", car, 0, 0, typeof(SpriteRenderer));
            Make("WheelFront", car, 1.4f, -0.9f, typeof(SpriteRenderer), typeof(Rotate));
            Make("WheelBack", car, -1.4f, -0.9f, typeof(SpriteRenderer), typeof(Rotate));
            Make("Trail", car, -2.5f, 0, typeof(TrailRenderer), typeof(SuperSmoothTrail));
            // The four slots sit at x = -1.8 + 1.2 * i, giving -1.8, -0.6, 0.6 and 1.8. They are
            // on SlotLayer so that the Interact mask finds them.
            var slots = Make("Slots", car, 0, 0, typeof(ManagerSlots));
            for (int i = 0; i < 4; i++)
            {
                var slot = Make("Slot" + (i + 1), slots, -1.8f + 1.2f * i, 0.6f, typeof(Slot), typeof(CircleCollider2D));
                slot.layer = SlotLayer;
                Make("Highlight", slot, 0, 0, typeof(SpriteRenderer));
            }
            // The heart is a new live module, not a prefab copy, and it goes into the first slot.
            Module("Heart", ComponentType.Heart, 400, 0, 0, explosion).transform.SetParent(slots.transform.GetChild(0));
            // A live clone of the weapon prefab fills the second slot, leaving slots three and
            // four empty.
            UnityEngine.Object.Instantiate(weapon, slots.transform.GetChild(1));

            // The canvas is only a RectTransform root for the UI. HUD elements sit at y = 9 and
            // the panels lower down.
            var canvas = Make("Canvas", null, 0, 0, typeof(RectTransform));
            var healthBar = Make("HealthBar", canvas, -12, 9, typeof(RectTransform), typeof(Image), typeof(HealthBar));
            // Each UI script is given the Image, Slider or TMP_Text on its own object.
            healthBar.GetComponent<HealthBar>().Set("_healthBar", healthBar.GetComponent<Image>());
            var distanceBar = Make("DistanceBar", canvas, 0, 9, typeof(RectTransform), typeof(Slider), typeof(BarCounter));
            distanceBar.GetComponent<BarCounter>().Set("_counterBarSlider", distanceBar.GetComponent<Slider>());
            var money = Make("Money", canvas, 12, 9, typeof(RectTransform), typeof(TMP_Text), typeof(PlayerMoneyUI));
            money.GetComponent<PlayerMoneyUI>().Set("_playerMoneyText", money.GetComponent<TMP_Text>());

            var gameManager = Make("GameManager", null, 0, 0).AddComponent<GameManager>();
            // Both panels start inactive, so Show skips them until something activates them. Their
            // Restart buttons call gameManager.RestartGame.
            gameManager.Set("_loosePanel", Panel(canvas, "LosePanel", "You lost", gameManager)).Set("_winPanel", Panel(canvas, "WinPanel", "You won", gameManager));

            // A zero scale keeps the panel active, yet Commands treats it and its buy buttons as
            // not shown, so press cannot reach them.
            var buyPanel = Make("BuyPanel", canvas, 0, -6, typeof(RectTransform));
            buyPanel.transform.localScale = Vector3.zero;
            // Three offers at x -6, 0 and 6, costing 50, 40 and 20. Each buy button is named "Buy"
            // plus its title, such as BuyWeapon.
            var buySlots = new List<BuySlot>
            {
                BuySlot(buyPanel, -6, weapon, 50, "Weapon", "Shoots the nearest enemy"),
                BuySlot(buyPanel, 0, healer, 40, "Healer", "Heals the modules around it"),
                BuySlot(buyPanel, 6, bait, 20, "Bait", "Draws the enemies' fire"),
            };

            // Hidden by zero scale in the same way as the buy panel.
            var upgradePanel = Make("UpgradePanel", canvas, 0, -6, typeof(RectTransform), typeof(UpgradePanel));
            upgradePanel.transform.localScale = Vector3.zero;
            upgradePanel.GetComponent<UpgradePanel>()
                .Set("_removeButton", Make("Remove", upgradePanel, -4, 0, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>())
                .Set("curLevel", Make("Level", upgradePanel, 0, 1, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>())
                .Set("_costText", Make("Cost", upgradePanel, 0, -1, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>());
            // The Upgrade button is not stored in UpgradePanel; it is passed to Bootstrap instead.
            var upgradeButton = Make("Upgrade", upgradePanel, 4, 0, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
            var exit = Make("Exit", canvas, 14, -6, typeof(RectTransform), typeof(Image), typeof(Button));
            var moduleManager = Make("ModuleManager", null, 0, 0).AddComponent<ModuleManager>().Set("_exitButton", exit.GetComponent<Button>());

            var resources = Make("PlayerResources", null, 0, 0).AddComponent<PlayerResources>();
            Make("AudioManagerAll", null, 0, 0, typeof(AudioManagerAll));
            // The caster mask combines both layers: 512 | 256 = 768.
            var caster = Make("Caster", null, 0, 0).AddComponent<Caster>().Set("_groundLayerMask", (LayerMask)((1 << EnemyLayer) | (1 << ModuleLayer)));
            // Interact's mask holds only SlotLayer, 1024, so only the slot colliders match it.
            var interact = Make("Interact", null, 0, 0).AddComponent<Interact>().Set("_groundLayerMask", (LayerMask)(1 << SlotLayer));
            var spawnManager = Make("EnemySpawnManager", null, 0, 0).AddComponent<EnemySpawnManager>();
            // One spawn point on each side, at x = -16 and x = 16, made as children of the spawn
            // manager.
            spawnManager.leftSpawnPoints = new[] { Make("SpawnLeft", spawnManager.gameObject, -16, 1).transform };
            spawnManager.rightSpawnPoints = new[] { Make("SpawnRight", spawnManager.gameObject, 16, -1).transform };

            var waves = Make("Waves", null, 0, 0);
            var waveManager = waves.AddComponent<WaveManager>();
            // The first wave sends 3 enemies, 1 second apart, on both sides. The second sends one
            // enemy on the left and one on the right, with no interval set.
            waveManager.waveTemplates = new[]
            {
                Wave(new WaveData.SpawnGroup { enemyPrefab = enemy, count = 3, spawnInterval = 1f, side = SpawnSide.Both }),
                Wave(new WaveData.SpawnGroup { enemyPrefab = enemy, count = 1, side = SpawnSide.Left },
                    new WaveData.SpawnGroup { enemyPrefab = enemy, count = 1, side = SpawnSide.Right }),
            };
            waveManager.player = car.transform;
            waveManager.spawnManager = spawnManager;
            // Base enemy stats plus a StatsVariance created with no arguments. _baseMultiplayer is
            // 1.
            var configurator = waves.AddComponent<ConfiguratorSetup>()
                .Set("baseStats", new EnemyStats(damage: 5, timeBtwAttack: 2f, maxHealth: 50, attackRange: 7f, speed: 2f, money: 60))
                .Set("variance", new StatsVariance()).Set("_baseMultiplayer", 1f);
            // Two waypoints for each side, mirrored across x = 0.
            configurator.leftMovementPoints = new[] { Make("WaypointL1", waves, -5, 3).transform, Make("WaypointL2", waves, -4, -2).transform };
            configurator.rightMovementPoints = new[] { Make("WaypointR1", waves, 5, 3).transform, Make("WaypointR2", waves, 4, -2).transform };

            // Built last, because it is given references to nearly every object made above. Any
            // field name it lacks throws in Set.
            Make("Bootstrap", null, 0, 0).AddComponent<Bootstrap>()
                .Set("_playerStats", stats).Set("_healthBarPlayer", healthBar.GetComponent<HealthBar>())
                .Set("_player", car.GetComponent<Character>()).Set("_caster", caster)
                .Set("_managerComponentsCar", Make("ManagerComponentsCar", null, 0, 0).AddComponent<ManagerComponentsCar>())
                .Set("_slots", slots.GetComponent<ManagerSlots>()).Set("_healthPlayer", Make("HealthPlayer", null, 0, 0).AddComponent<HealthPlayer>())
                .Set("_gameManager", gameManager).Set("_barCounter", distanceBar.GetComponent<BarCounter>())
                .Set("_interact", interact).Set("_moduleManager", moduleManager).Set("_buySlots", buySlots).Set("_buyPanel", buyPanel)
                .Set("_upgradePanel", upgradePanel.GetComponent<UpgradePanel>()).Set("_upgradeButton", upgradeButton)
                .Set("_playerResources", resources).Set("_configuratorSetup", configurator).Set("_enemySpawnManager", spawnManager)
                .Set("_playerMoneyUI", money.GetComponent<PlayerMoneyUI>()).Set("_multiplayer", 1f).Set("_maxKm", 250f)
                .Set("buySound", Clip("buy")).Set("upgradeSound", Clip("upgrade"));
        }

        /// <summary>
        /// The enemy is on EnemyLayer so that weapon and caster masks include it. Its LineRenderer
        /// starts disabled, which makes Show print no laser until something enables it.
        /// </summary>
        private static GameObject EnemyPrefab(GameObject explosion)
        {
            var enemy = Make("Enemy", null, 0, 0, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(LineRenderer), typeof(AudioSource),
                typeof(AudioManager), typeof(PriorityManager));
            enemy.layer = EnemyLayer;
            enemy.GetComponent<LineRenderer>().enabled = false;
            enemy.GetComponent<AudioManager>().audioSource = enemy.GetComponent<AudioSource>();
            // The sprite child carries the damage flash, and the gun hangs from a pivot, so Attack
            // can turn the pivot and shoot from the gun's tip.
            var sprite = Make("Sprite", enemy, 0, 0, typeof(SpriteRenderer), typeof(SpriteDamageFlash));
            var pivot = Make("GunPivot", sprite, 0.3f, 0);
            var gun = Make("Gun", pivot, 0.4f, 0, typeof(SpriteRenderer));
            var flash = sprite.GetComponent<SpriteDamageFlash>().Set("_sr", sprite.GetComponent<SpriteRenderer>()).Set("Mat", new Material("Flash"));
            // Enemy attacks take only modules as targets.
            enemy.AddComponent<Attack>().Set("_targetLayers", (LayerMask)(1 << ModuleLayer)).Set("_rotateTransform", pivot.transform)
                .Set("_shootTransform", gun.transform).Set("audioManager", enemy.GetComponent<AudioManager>())
                .Set("clips", new List<AudioClip> { Clip("enemy shot") });
            // Written as Enemy.Enemy because the namespace Enemy has the same name as the class.
            enemy.AddComponent<Enemy.Enemy>().Set("priorityManager", enemy.GetComponent<PriorityManager>()).Set("clips", new[] { Clip("enemy death") })
                .Set("_animationBoom", explosion).Set("_spriteDamage", flash);
            return enemy;
        }

        /// <summary>
        /// The weapon is a module whose Attack targets EnemyLayer. Its turret serves as both the
        /// rotating part and the shot origin.
        /// </summary>
        private static GameObject WeaponPrefab(GameObject explosion)
        {
            var weapon = Module("Weapon", ComponentType.Weapon, 100, 30, 3, explosion, typeof(LineRenderer), typeof(AudioSource), typeof(AudioManager));
            weapon.GetComponent<AudioManager>().audioSource = weapon.GetComponent<AudioSource>();
            var turret = Make("Turret", weapon, 0, 0, typeof(SpriteRenderer));
            weapon.AddComponent<Attack>().Set("_targetLayers", (LayerMask)(1 << EnemyLayer)).Set("_rotateTransform", turret.transform)
                .Set("_shootTransform", turret.transform).Set("audioManager", weapon.GetComponent<AudioManager>())
                .Set("clips", new List<AudioClip> { Clip("weapon shot") });
            // WeaponCarComponent gets its own copy of the enemy mask next to the one in Attack.
            weapon.AddComponent<WeaponCarComponent>().Set("damage", 10).Set("_timer", 3f).Set("layerMask", (LayerMask)(1 << EnemyLayer));
            return weapon;
        }

        /// <summary>
        /// Makes a module on ModuleLayer from the given components. It disables any laser, then
        /// adds a sprite, a collider of radius 0.4 and a ComponentCar holding a new ComponentData.
        /// </summary>
        private static GameObject Module(string name, ComponentType type, int health, int cost, int maxLevel, GameObject explosion, params Type[] components)
        {
            var module = Make(name, null, 0, 0, components);
            module.layer = ModuleLayer;
            if (module.GetComponent<LineRenderer>() is { } laser) laser.enabled = false;
            module.AddComponent<SpriteRenderer>();
            module.AddComponent<CircleCollider2D>().radius = 0.4f;
            // CostUpgrade and MaxLevelUpgrade go through Set, which also reaches an
            // auto-property's backing field.
            var data = new ComponentData(type, health).Set("CostUpgrade", cost).Set("MaxLevelUpgrade", maxLevel);
            module.AddComponent<ComponentCar>().Set("_componentData", data).Set("_animatorBoom", explosion);
            return module;
        }

        /// <summary>
        /// Makes a panel with a message and a Restart button, and returns it inactive.
        /// </summary>
        private static GameObject Panel(GameObject canvas, string name, string message, GameManager gameManager)
        {
            var panel = Make(name, canvas, 0, 0, typeof(RectTransform), typeof(Image));
            Make("Message", panel, 0, 2, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>().text = message;
            Make("Restart", panel, 0, -2, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(gameManager.RestartGame);
            panel.SetActive(false);
            return panel;
        }

        /// <summary>
        /// Makes one shop entry: a DataModuleForBuy asset holding the prefab, cost, a named
        /// placeholder icon, title and description, plus its UI children stacked from y = 2 down to
        /// y = -2.
        /// </summary>
        private static BuySlot BuySlot(GameObject panel, float x, GameObject prefab, int cost, string title, string description)
        {
            var slot = Make("Buy" + title + "Slot", panel, x, 0, typeof(RectTransform));
            var data = ScriptableObject.CreateInstance<DataModuleForBuy>();
            (data.prefab, data.cost, data.icon, data.title, data.description) = (prefab, cost, new Sprite { name = title }, title, description);
            var buySlot = slot.AddComponent<BuySlot>();
            buySlot.dataModuleForBuy = data;
            // Returns the BuySlot after its five UI references are filled.
            return buySlot.Set("_image", Make("Icon", slot, 0, 2, typeof(RectTransform), typeof(Image)).GetComponent<Image>())
                .Set("_name", Make("Title", slot, 0, 1, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>())
                .Set("_description", Make("Description", slot, 0, 0, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>())
                .Set("_cost", Make("Price", slot, 0, -1, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>())
                .Set("_buttonBuy", Make("Buy" + title, slot, 0, -2, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>());
        }

        /// <summary>
        /// Wraps the spawn groups in a new WaveData asset. Each call gives a separate instance.
        /// </summary>
        private static WaveData Wave(params WaveData.SpawnGroup[] groups)
        {
            var wave = ScriptableObject.CreateInstance<WaveData>();
            wave.spawnGroups = groups;
            return wave;
        }

        /// <summary>
        /// With a null parent the object becomes a root. The position is local, with z left at 0.
        /// </summary>
        private static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
        {
            var gameObject = new GameObject(name, components);
            gameObject.transform.SetParent(parent?.transform);
            gameObject.transform.localPosition = new Vector3(x, y);
            return gameObject;
        }

        /// <summary>
        /// Sets a serialized field, as the inspector does; an auto-property's backing field too.
        /// </summary>
        private static T Set<T>(this T target, string field, object value)
        {
            // DeclaredOnly makes each loop pass look at one class. Walking the base types then
            // finds private fields declared in a base class, which GetField on the derived type
            // would not return.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                // An auto-property's field is tried by its compiler name, so "Data" also matches
                // "<Data>k__BackingField".
                var info = type.GetField(field, flags) ?? type.GetField($"<{field}>k__BackingField", flags);
                if (info == null) continue;
                info.SetValue(target, value);
                return target;
            }
            // Reached only when no class in the chain has either name.
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }

    /// <summary>
    /// Plays the explosion clip's animation event: BoomAnimation.Delete when the clip ends.
    /// </summary>
    public class ExplosionClip : MonoBehaviour
    {
        /// <summary>
        /// Seconds the explosion lasts before Delete is called.
        /// </summary>
        [SerializeField] private float _length = 0.5f;
        private float _time;

        private void Update()
        {
            // Adds each frame's deltaTime. With a deltaTime of 0.25, the second Update reaches 0.5
            // and calls Delete.
            if ((_time += Time.deltaTime) >= _length)
                GetComponent<BoomAnimation>().Delete();
        }
    }
}
