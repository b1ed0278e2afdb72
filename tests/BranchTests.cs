/*
 * Tests the branches that the game's modules and waves rest on, in a scene that SceneTest builds.
 * The selection test builds a SelectionOfComponents directly. The other tests drive the scene
 * through command strings given to Play, set money through Money, and then read objects found by
 * name. A click at a slot's coordinates chooses that slot, and the buttons then act on it, so the
 * order of commands decides which slot a purchase or upgrade targets.
 */
using System.Collections.Generic;
using ComponentSystem;
using Enemy;
using SpawnEnemy;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The branches and error paths that the jobs rest on.
    /// </summary>
    public class BranchTests : SceneTest
    {
        /// <summary>
        /// A slot's highlight is the sprite colour of its first child; the last test expects green
        /// on the chosen slot and white on the one chosen before it.
        /// </summary>
        private static Color Highlight(string slot) => Find(slot).transform.GetChild(0).GetComponent<SpriteRenderer>().color;

        [Fact]
        public void SelectionPicksByPriorityAmongLiveModulesInRange()
        {
            var heart = Module("Heart");
            var weapon = Module("Weapon");
            var enemy = new GameObject().transform;
            enemy.position = new Vector3(-0.6f, 3f);
            var modules = new List<ComponentCar> { heart, weapon };
            var priorities = new Dictionary<ComponentType, float> { { ComponentType.Heart, 100f } };

            // At range 5 both modules qualify, and the heart wins on its priority of 100 because
            // the weapon has no entry.
            Assert.True(new SelectionOfComponents(modules, enemy, 5f, priorities).TryGetComponent(out var target));
            Assert.Same(heart, target);

            // At 2.5 only the weapon counts, so the heart lies farther than 2.5 from the enemy at
            // (-0.6, 3).
            var near = new SelectionOfComponents(modules, enemy, 2.5f, priorities);
            Assert.Equal(1, near.CountComponents());
            Assert.True(near.TryGetComponent(out target));
            Assert.Same(weapon, target);

            // After 100 damage the weapon no longer counts, and with nothing in range
            // TryGetComponent returns false.
            weapon.TakeDamage(100);
            Assert.Equal(0, near.CountComponents());
            Assert.False(near.TryGetComponent(out target));
        }

        [Fact]
        public void WavesScaleCountsOnACopyAndGiveEachSideItsConfigurator()
        {
            Find("Car").transform.position = new Vector3(5000, 0);
            Play("wait 4");
            Assert.Equal(4, Enemies.Length);
            var waves = WaveManager.Instance;
            // The template still holds a count of 1 after four enemies have spawned, so any
            // scaling has acted on a copy.
            Assert.Equal(1, waves.waveTemplates[1].spawnGroups[0].count);

            Assert.NotSame(waves.leftSideConfigurator, waves.rightSideConfigurator);
            Assert.Same(waves.leftSideConfigurator, waves.GetConfigurator(SpawnSide.Left));
            Assert.Same(waves.rightSideConfigurator, waves.GetConfigurator(SpawnSide.Right));
            // Both maps to the left side's configurator.
            Assert.Same(waves.leftSideConfigurator, waves.GetConfigurator(SpawnSide.Both));
        }

        [Fact]
        public void BuyAndUpgradeRefuseWithoutMoneyASlotOrAWorkComponent()
        {
            Play("click -0.6 0.6", "press Upgrade");
            Assert.True(Shown("UpgradePanel"));
            // Pressing Upgrade before any money is given leaves the level at 0 of 3 and the panel
            // open.
            Assert.Equal("level:  0/3", Get<TMP_Text>("Level").text);

            Play("press Exit");
            Money(10);
            Get<Button>("BuyWeapon").onClick.Invoke();
            Get<Button>("Upgrade").onClick.Invoke();
            Play("click -1.8 0.6", "press Upgrade");
            Assert.Equal(100, PlayerResources.Instance.Money);
            // Slot3 keeps only its highlight child and the money is unchanged, so neither button
            // invoked with no slot chosen had any effect, and neither did Upgrade on Slot1.
            Assert.Equal(1, Find("Slot3").transform.childCount);
            Assert.True(Shown("UpgradePanel"));
        }

        [Fact]
        public void UpgradeIsRefusedPastTheMaxLevel()
        {
            Money(16);
            for (int i = 0; i < 3; i++)
                Play("click -0.6 0.6", "press Upgrade");
            Assert.Equal(5, PlayerResources.Instance.Money);

            Money(20);
            Play("click -0.6 0.6", "press Upgrade");
            // The fourth press, at level 3 of 3, is expected to spend nothing and to leave the
            // Upgrade button red.
            Assert.Equal(205, PlayerResources.Instance.Money);
            Assert.Equal("level:  3/3", Get<TMP_Text>("Level").text);
            Assert.Equal(Color.red, Get<Image>("Upgrade").color);
        }

        [Fact]
        public void UpgradedHealerReachesFarther()
        {
            Money(7);
            Play("click 1.8 0.6", "press BuyHealer");
            var heart = Module("Heart");
            heart.TakeDamage(50);
            Play("wait 2.1");
            // Health is still 350 after 2.1 seconds, so before the upgrade the heart is beyond the
            // healer's reach.
            Assert.Equal(350, heart.CurrentHealth);

            Play("click 1.8 0.6", "press Upgrade");
            Assert.True(Until(2.1f, () => heart.CurrentHealth > 355));
        }

        [Fact]
        public void ModuleManagerSwitchesFromOnePanelToTheOther()
        {
            Play("click -0.6 0.6", "click 0.6 0.6");
            Assert.True(Shown("BuyPanel") && Shown("Exit") && !Shown("UpgradePanel"));
            Assert.Equal((Color.white, Color.green), (Highlight("Slot2"), Highlight("Slot3")));

            Play("click -1.8 0.6");
            Assert.True(Shown("UpgradePanel") && Shown("Exit") && !Shown("BuyPanel"));
            Assert.Equal((Color.white, Color.green), (Highlight("Slot3"), Highlight("Slot1")));
        }
    }
}
