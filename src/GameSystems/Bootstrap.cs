/*
 * Scene entry point. Awake builds and wires every gameplay system in dependency order. It creates
 * the plain C# objects (CounterKm, the movement classes, BuySystem and UpgradeSystem) and passes
 * them to the Inspector-assigned MonoBehaviours that use them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComponentSystem;
using ComponentSystem.Slots;
using UnityEngine;
using UnityEngine.UI;

namespace GameSystems
{
    public class Bootstrap : MonoBehaviour
    {
        [SerializeField] private PlayerStats _playerStats;
        [SerializeField] private HealthBar _healthBarPlayer;
        [SerializeField] private Character _player;
        [SerializeField] private Caster _caster;
        [SerializeField] private ManagerComponentsCar _managerComponentsCar;
        [SerializeField] private ManagerSlots _slots;
        [SerializeField] private HealthPlayer _healthPlayer;
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private BarCounter _barCounter;
        [SerializeField] private Interact _interact;
        [SerializeField] private ModuleManager _moduleManager;

        private BuySystem _buySystem;
        private UpgradeSystem _upgradeSystem;

        [SerializeField] private List<BuySlot> _buySlots;

        [SerializeField] private GameObject _buyPanel;
        [SerializeField] private UpgradePanel _upgradePanel;
        [SerializeField] private Button _upgradeButton;

        [SerializeField] private PlayerResources _playerResources;

        private SpawnEnemy.ConfiguratorEnemy _configuratorEnemy;
        private SpawnEnemy.MoveConfigurator _moveConfigurator;

        [SerializeField] private ConfiguratorSetup _configuratorSetup;

        [SerializeField] private SpawnEnemy.EnemySpawnManager _enemySpawnManager;

        [SerializeField] private PlayerMoneyUI _playerMoneyUI;
        
        [Header("Components for win")]
        [SerializeField] private float _multiplayer;
        [SerializeField] private float _maxKm;

        [SerializeField] private AudioClip buySound, upgradeSound;
        
        private void Awake()
        {
            // One CounterKm is shared by GameManager, BarCounter and the enemy configurator.
            var counterKm = new CounterKm(_playerStats, _maxKm, _multiplayer);
            
            _gameManager.Initialize(counterKm);
            _barCounter.Initialize(counterKm);
            
            // Movement drives the player's Rigidbody2D through this controller.
            var movementController = new MovementSystem.MovementController(_player.gameObject.GetComponent<Rigidbody2D>());

            // The player's first child transform is passed to Movement alongside the controller.
            var graph = _player.transform.GetChild(0).transform;
            
            var movement = new MovementSystem.Movement(movementController, graph, _playerStats.Speed);
            
            _player.Initialize(movement);

            // The slots initialize first because ManagerComponentsCar reads their components.
            _slots.Initialize();
            _managerComponentsCar.Initialize(_slots);

            // Picks the first part whose Inspector data is of type Heart; if there is none,
            // FirstOrDefault passes null to HealthPlayer.
            var healthComponent = _managerComponentsCar.ComponentCars
                .FirstOrDefault(s => s._componentData.Type == ComponentType.Heart);

            _healthPlayer.Initialize(healthComponent, _gameManager);
            _configuratorSetup.Initialize(_managerComponentsCar.ComponentCars, _enemySpawnManager, counterKm);
            _caster.Initialize(_playerStats.Damage);

            // BuySystem must exist before ModuleManager, which receives it together with
            // UpgradeSystem.
            _buySystem = new BuySystem(_buySlots, _buyPanel, _playerResources, buySound);

            // The panel is initialized before UpgradeSystem receives it.
            _upgradePanel.Initialize();

            _upgradeSystem = new UpgradeSystem(_upgradePanel, _playerResources, _upgradeButton,upgradeSound);


            _moduleManager.Initialize(_buySystem, _upgradeSystem);

            _interact.Initialize(_moduleManager);

            // Runs after BuySystem has subscribed to its money event.
            _playerResources.Initialize();

            _playerMoneyUI.Initialize(_playerResources);
            
            // Comes last because it reads the health system from the already initialized
            // HealthPlayer.
            _healthBarPlayer.Initialize(_healthPlayer.GetHealthSystem());
        }
    }
}
