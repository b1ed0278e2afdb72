/*
 * Plays the game scene one job at a time and checks what the player sees: labels, bars, panels,
 * positions, sounds and module health. Each test drives frames with Play commands or Until, finds
 * objects by name and reads their components. Clicks at (-1.8, 0.6), (-0.6, 0.6) and (0.6, 0.6)
 * hit the Heart, the Weapon and the empty Slot3. The Heart starts with 400 health and the Weapon
 * with 100, so together they hold 500.
 */
using System.Linq;
using ComponentSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test for each job of the game, from the start through Bootstrap.
    /// </summary>
    public class JobTests : SceneTest
    {
        /// <summary>
        /// Mathf.DeltaAngle folds the 0 to 360 Euler z into -180 to 180, so a tilt the other way
        /// reads -20 rather than 340 and tilts compare as signed numbers.
        /// </summary>
        private static float Tilt(string name) => Mathf.DeltaAngle(0, Find(name).transform.eulerAngles.z);

        [Fact]
        public void Job01StartShowsTheOpeningScreen()
        {
            // The baseline later tests build on: no money, a full health bar, no distance and no
            // panel open.
            Assert.Equal("Money: 0", Get<TMP_Text>("Money").text);
            Assert.Equal(1f, Get<Image>("HealthBar").fillAmount);
            Assert.Equal(0f, Get<Slider>("DistanceBar").value);
            Assert.False(Shown("BuyPanel") || Shown("UpgradePanel") || Shown("Exit") || Shown("LosePanel") || Shown("WinPanel"));
        }

        [Fact]
        public void Job02DriveMovesTheCarAndTiltsItsBody()
        {
            var car = Find("Car").transform;
            // The one-second wait comes before x is sampled; the single 0.02 second frame after it
            // must move the car 0.1 left, which is 5 units a second.
            Play("move -1 0", "wait 1");
            float x = car.position.x;
            Play("wait 0.02");
            Assert.Equal(-0.1f, car.position.x - x, 3);
            Assert.InRange(Tilt("Body"), 19f, 20f);
            // The Heart rides 1.8 units left of the car, the offset that the clicks at -1.8 rely
            // on.
            Assert.Equal(car.position.x - 1.8f, Find("Heart").transform.position.x, 3);
        }

        [Fact]
        public void Job03DistanceFillsTheBarAndWinsAtTheGoal()
        {
            // A bar at 0.2 after 10 seconds puts the goal near 50 seconds at that rate, so 42 more
            // seconds carry the run past it.
            Play("wait 10");
            Assert.Equal(0.2f, Get<Slider>("DistanceBar").value, 2);
            Play("wait 42");
            Assert.True(Shown("WinPanel"));
            Assert.Equal(1f, Get<Slider>("DistanceBar").value);
            // Frames keep running after the goal, yet exactly one log line may read Win.
            Assert.Single(Log.ToString().Split('\n'), line => line.Trim() == "Win");
        }

        [Fact]
        public void Job04WavesSpawnRoamAndFollowOneAnother()
        {
            Play("wait 4");
            // Within 4 seconds the first wave holds two enemies, the first left of zero and the
            // second right of it; six seconds later each roams 3.4 to 5.6 units out on its own
            // side.
            Assert.Equal(new[] { true, false }, Enemies.Select(e => e.transform.position.x < 0));
            Play("wait 6");
            Assert.True(Enemies[0].transform.position.x is < -3.4f and > -5.6f);
            Assert.True(Enemies[1].transform.position.x is > 3.4f and < 5.6f);

            foreach (var enemy in Enemies)
                Kill(enemy);
            Assert.Contains("Wave 1 completed!", Log.ToString());
            // The next wave comes between 4.9 and 5.1 seconds after the kills: none yet at 4.9,
            // one by 5.1.
            Play("wait 4.9");
            Assert.Empty(Enemies);
            Play("wait 0.2");
            Assert.Single(Enemies);

            // Enemies destroyed directly, without a kill, still end the wave, and the next one
            // again appears about five seconds later.
            Play("wait 5");
            foreach (var enemy in Enemies)
                Object.Destroy(enemy.gameObject);
            Play("wait 5.2");
            Assert.Single(Enemies);
        }

        [Fact]
        public void Job05EnemyShootsAModuleInRange()
        {
            var modules = new[] { Module("Heart"), Module("Weapon") };
            // Lost sums the damage that either module has taken out of the 500.
            int Lost() => 500 - (int)modules.Sum(m => m.CurrentHealth);
            Assert.True(Until(8, () => Lost() > 0));
            float first = Time.time;
            Assert.Equal(5, Lost());
            // A shot enables the shooter's LineRenderer, plays the enemy shot clip and turns the
            // child two levels down away from zero.
            Assert.True(Until(1, () => Enemies.Any(e => e.GetComponent<LineRenderer>().enabled)));
            var enemy = Enemies.First(e => e.GetComponent<LineRenderer>().enabled);
            Assert.True(enemy.GetComponent<AudioSource>().isPlaying);
            Assert.Equal("enemy shot", enemy.GetComponent<AudioSource>().clip.name);
            Assert.NotEqual(0f, Mathf.DeltaAngle(0, enemy.transform.GetChild(0).GetChild(0).eulerAngles.z), 1);

            // The second shot, again 5, comes 1.7 to 2.4 seconds after the first.
            Assert.True(Until(3, () => Lost() > 5));
            Assert.Equal(10, Lost());
            Assert.InRange(Time.time - first, 1.7f, 2.4f);
        }

        [Fact]
        public void Job06ClickDamagesAndFlashesAnEnemyButNotTheCar()
        {
            Play("wait 1");
            var enemy = Enemies.Single();
            int health = Health(enemy);
            // One click takes 25 health and swaps the sprite to the Flash material.
            Click(enemy.transform.position);
            Assert.Equal(health - 25, Health(enemy));
            Assert.Equal("Flash", enemy.transform.GetChild(0).GetComponent<SpriteRenderer>().material.name);

            // Clicks on the Heart and the Weapon leave both at full health.
            Play("click -1.8 0.6", "click -0.6 0.6");
            Assert.Equal(400, Module("Heart").CurrentHealth);
            Assert.Equal(100, Module("Weapon").CurrentHealth);
        }

        [Fact]
        public void Job07KilledEnemyPaysExplodesAndSounds()
        {
            Play("wait 1");
            // A kill pays 45 to 75, updates the label, spawns an Explosion, plays enemy death
            // through the AudioManagerAll pool and removes the enemy.
            Kill(Enemies.Single());
            Assert.Equal("Money: " + PlayerResources.Instance.Money, Get<TMP_Text>("Money").text);
            Assert.InRange(PlayerResources.Instance.Money, 45, 75);
            Assert.NotNull(Find("Explosion"));
            Assert.Contains(Get<AudioManagerAll>("AudioManagerAll").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "enemy death");
            Assert.Empty(Enemies);
        }

        [Fact]
        public void Job08WeaponShootsTheNearestEnemyEveryTimerSeconds()
        {
            Play("wait 8");
            var hits = new System.Collections.Generic.List<(float time, int damage)>();
            int last = Enemies.Sum(Health);
            // The callback records every drop in the enemies' summed health and always returns
            // false, so Until runs the full 7 seconds.
            Until(7, () =>
            {
                int now = Enemies.Sum(Health);
                if (now < last) hits.Add((Time.time, last - now));
                last = now;
                return false;
            });
            Assert.Equal(2, hits.Count);
            Assert.Equal(3f, hits[1].time - hits[0].time, 1);
            Assert.All(hits, h => Assert.Equal(10, h.damage));
        }

        [Fact]
        public void Job09HealerHealsModulesInItsRadiusUpToTheirMax()
        {
            // 40 money buys a healer into Slot3; the Heart, hurt to 385, is at 395 after 2.1
            // seconds, while the full Weapon stays at 100.
            Money(4);
            Play("click 0.6 0.6", "press BuyHealer");
            Module("Heart").TakeDamage(15);
            Play("wait 2.1");
            Assert.Equal(395, Module("Heart").CurrentHealth);
            Assert.Equal(100, Module("Weapon").CurrentHealth);
            Assert.Equal("heal", Get<AudioSource>("Healer").clip.name);
        }

        [Fact]
        public void Job10SlotSelectionOpensThePanelThatFitsAndExitClosesIt()
        {
            // The empty slot opens the buy panel and Exit and turns the slot's first child green;
            // Exit hides both and restores white.
            Play("click 0.6 0.6");
            Assert.True(Shown("BuyPanel") && Shown("Exit") && !Shown("UpgradePanel"));
            Assert.Equal(Color.green, Find("Slot3").transform.GetChild(0).GetComponent<SpriteRenderer>().color);

            Play("press Exit");
            Assert.False(Shown("BuyPanel") || Shown("Exit"));
            Assert.Equal(Color.white, Find("Slot3").transform.GetChild(0).GetComponent<SpriteRenderer>().color);

            Play("click -0.6 0.6");
            Assert.True(Shown("UpgradePanel") && !Shown("BuyPanel"));
            Assert.Equal("level:  0/3", Get<TMP_Text>("Level").text);
            Assert.Equal("Upgrade: 30", Get<TMP_Text>("Cost").text);
        }

        [Fact]
        public void Job11BuyChargesPlacesTheModuleAndCloses()
        {
            // With no money the button shows red and nothing is placed; Slot3 keeps only its one
            // child.
            Play("click 0.6 0.6", "press BuyWeapon");
            Assert.Equal(Color.red, Get<Image>("BuyWeapon").color);
            Assert.Equal(1, Find("Slot3").transform.childCount);

            // 50 money turns the button white; the purchase spends all of it and places a
            // registered module with 100 health as the slot's second child.
            Money(5);
            Assert.Equal(Color.white, Get<Image>("BuyWeapon").color);
            Play("press BuyWeapon");
            Assert.Equal(0, PlayerResources.Instance.Money);
            Assert.False(Shown("BuyPanel"));
            var bought = Find("Slot3").transform.GetChild(1).GetComponent<ComponentCar>();
            Assert.Contains(bought, Get<ManagerComponentsCar>("ManagerComponentsCar").ComponentCars);
            Assert.Equal(100, bought.CurrentHealth);
            Assert.Contains(Get<AudioManagerAll>("AudioManagerAll").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "buy");
        }

        [Fact]
        public void Job12UpgradeChargesRaisesTheLevelAndStrengthensTheModule()
        {
            Play("click -1.8 0.6");
            Assert.Equal("", Get<TMP_Text>("Level").text);

            // The 30 upgrade spends the whole balance; reopening shows level 1 of 3 and a next
            // cost of 48, 1.6 times 30.
            Play("click -0.6 0.6");
            Assert.Equal(Color.red, Get<Image>("Upgrade").color);
            Money(3);
            Assert.Equal(Color.white, Get<Image>("Upgrade").color);
            Play("press Upgrade");
            Assert.Equal(0, PlayerResources.Instance.Money);
            Assert.False(Shown("UpgradePanel"));
            Play("click -0.6 0.6");
            Assert.Equal("level:  1/3", Get<TMP_Text>("Level").text);
            Assert.Equal("Upgrade: 48", Get<TMP_Text>("Cost").text);

            var enemy = Enemies.Single();
            int before = Health(enemy);
            Assert.True(Until(10, () => Health(enemy) < before));
            // The upgraded weapon's hit takes 12 where Job08 saw 10.
            Assert.Equal(12, before - Health(enemy));
        }

        [Fact]
        public void Job13RemoveDestroysTheModuleButNotTheHeart()
        {
            Play("click -1.8 0.6");
            Assert.False(Shown("Remove"));

            Play("click -0.6 0.6");
            var weapon = Module("Weapon");
            Play("press Remove");
            // Unity's overloaded == reports a destroyed object as null even though the C#
            // reference remains.
            Assert.True(weapon == null);
            Assert.NotNull(Find("Explosion"));
            Assert.DoesNotContain(weapon, Get<ManagerComponentsCar>("ManagerComponentsCar").ComponentCars);
            Assert.False(Shown("UpgradePanel"));
        }

        [Fact]
        public void Job14LostModuleExplodesAndTheHeartsLossIsADefeat()
        {
            // With the Heart's panel open, 100 damage destroys the Weapon within one frame and the
            // panel stays up.
            var weapon = Module("Weapon");
            Play("click -0.6 0.6", "press Exit", "click -1.8 0.6");
            weapon.TakeDamage(100);
            Play("wait 0.02");
            Assert.True(weapon == null);
            Assert.True(Shown("UpgradePanel"));
            Assert.NotNull(Find("Explosion"));
            Assert.DoesNotContain(weapon, Get<ManagerComponentsCar>("ManagerComponentsCar").ComponentCars);

            // Losing the Heart shows the lose panel and freezes the distance bar.
            Module("Heart").TakeDamage(400);
            Play("wait 0.02");
            Assert.True(Shown("LosePanel"));
            float distance = Get<Slider>("DistanceBar").value;
            Play("wait 1");
            Assert.Equal(distance, Get<Slider>("DistanceBar").value);
        }

        [Fact]
        public void Job15HealthBarFollowsTheHeart()
        {
            var heart = Module("Heart");
            Assert.True(Until(20, () => heart.CurrentHealth < 400));
            Assert.Equal(heart.CurrentHealth / 400f, Get<Image>("HealthBar").fillAmount, 4);
        }

        [Fact]
        public void Job16RestartReloadsTheScene()
        {
            var heart = Module("Heart");
            Money(2);
            heart.TakeDamage(400);
            // The restart destroys the old Heart, resets the 20 money to 0 and brings a new Heart
            // at 400.
            Play("wait 0.02", "press Restart");
            Assert.True(heart == null);
            Assert.False(Shown("LosePanel"));
            Assert.Equal("Money: 0", Get<TMP_Text>("Money").text);
            Assert.Equal(400, Module("Heart").CurrentHealth);
        }

        [Fact]
        public void Job17SoundsPlayThroughOneSourceOrThePool()
        {
            var one = Get<AudioManager>("Weapon");
            one.Play(new[] { AudioClip.Create("a", 1f) }, 1f, false, false);
            one.Play(AudioClip.Create("b", 1f), 1f, false);
            Assert.Equal("b", Get<AudioSource>("Weapon").clip.name);
            // An empty array and a null clip each log one AudioManager warning, two in all.
            one.Play(new AudioClip[0]);
            one.Play((AudioClip)null);
            Assert.Equal(2, Log.ToString().Split('\n').Count(l => l.StartsWith("Warning: AudioManager")));

            var all = Get<AudioManagerAll>("AudioManagerAll");
            var clip = AudioClip.Create("c", 0.2f);
            // Thirteen 0.2 second clips play at once on thirteen pooled sources; after 0.4 seconds
            // all have ended, so thirteen more reuse them and the pool stays at thirteen.
            for (int i = 0; i < 13; i++)
                all.Play(clip, 1f, false);
            Assert.Equal(13, all.GetComponents<AudioSource>().Count(s => s.isPlaying));
            Play("wait 0.4");
            for (int i = 0; i < 13; i++)
                all.Play(clip, 1f, false);
            Assert.Equal(13, all.GetComponents<AudioSource>().Length);
        }

        [Fact]
        public void Job18EditorMenuAddsAndRemovesMoney()
        {
            Play("menu PlayerResources add money", "menu PlayerResources add money", "menu PlayerResources remove money");
            Assert.Equal("Money: 10", Get<TMP_Text>("Money").text);
        }

        [Fact]
        public void Job19EffectsSpinTrailFlashAndExplode()
        {
            Play("wait 1");
            // After one second the front wheel reads 50 degrees; the trail keeps 100 points and
            // its first point moves every frame.
            Assert.Equal(50f, Tilt("WheelFront"), 1);
            var trail = Get<TrailRenderer>("Trail");
            var point = trail.GetPosition(0);
            Play("wait 0.02");
            Assert.Equal(100, trail.positionCount);
            Assert.NotEqual(point, trail.GetPosition(0));

            var enemy = Enemies.Single();
            var sprite = enemy.transform.GetChild(0).GetComponent<SpriteRenderer>();
            Click(enemy.transform.position);
            Assert.Equal("Flash", sprite.material.name);
            // The Flash material is back to Default within 0.12 seconds, and a lost module's
            // Explosion is gone by 0.6.
            Play("wait 0.12");
            Assert.Equal("Default", sprite.material.name);

            Module("Weapon").TakeDamage(100);
            Play("wait 0.1");
            Assert.NotNull(Find("Explosion"));
            Play("wait 0.5");
            Assert.Null(Find("Explosion"));
        }

        [Fact]
        public void Job20RotationHandlerTurnsAt720DegreesASecond()
        {
            var transform = new GameObject().transform;
            var handler = new RotationHandler(null, transform);
            handler.UpdateRotation(Vector3.right);
            // One call turns 14.4 degrees, 720 a second over a 0.02 second step; ten more would
            // add 144, yet the yaw stops at 90, facing right, and a zero direction leaves it
            // there.
            Assert.Equal(14.4f, Quaternion.Angle(Quaternion.identity, transform.rotation), 2);
            for (int i = 0; i < 10; i++)
                handler.UpdateRotation(Vector3.right);
            Assert.Equal(90f, transform.eulerAngles.y, 2);
            handler.UpdateRotation(Vector3.zero);
            Assert.Equal(90f, transform.eulerAngles.y, 2);
        }
    }
}
