/*
 * Holds the game-over state. While the game is running, it advances the shared CounterKm every
 * frame. It shows the win panel when CounterKm raises OnGameWin and the lose panel when Lose is
 * called from outside.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameSystems
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private GameObject _loosePanel;
        [SerializeField] private GameObject _winPanel;

        public bool IsAlive => _isAlive;

        /// <summary>
        /// Set false by both Lose and Win; nothing in this class sets it back, so after either one
        /// CounterKm stops advancing.
        /// </summary>
        bool _isAlive = true;

        private CounterKm _counterKm;
        private RestartGame _restartGame;

        public void Initialize(CounterKm counterKm)
        {
            _counterKm = counterKm;
            _counterKm.OnGameWin += Win;
            // The restart helper is created here, so RestartGame can be called only after
            // Initialize.
            _restartGame = new RestartGame();
        }
        
        private void Update()
        {
            // Once the game has ended, kilometres stop being counted.
            if (!_isAlive)
                return;
            
            _counterKm.Update();
        }

        public void Lose()
        {
            _isAlive = false;
            _loosePanel.SetActive(true);
            Debug.Log("Loose");
        }

        public void RestartGame()
        {
            _restartGame.Restart();
        }

        public void Win()
        {
            _winPanel.SetActive(true);
            Debug.Log("Win");
            _isAlive = false;
        }
    }
}
