/*
 * Reloads the active scene by name, rebuilding every object in it from the scene's saved state.
 */
using UnityEngine.SceneManagement;

public class RestartGame
{
    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
