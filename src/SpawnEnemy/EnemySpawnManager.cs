/*
 * Spawns an enemy at a random point on a chosen side and prepares it. After instantiating the
 * prefab, it checks for an Enemy component and picks the left or right movement configurator from
 * the WaveManager singleton by the spawn point's world x. It then initializes the enemy with
 * components and scaled stats from the given configurator. Enemies on the right side get their
 * sprites mirrored.
 */
using ComponentSystem;
using Enemy;
using UnityEngine;
using UnityEngine.Serialization;

namespace SpawnEnemy
{
  public class EnemySpawnManager : MonoBehaviour
  {
    [Header("Spawn Points")]
    public Transform[] leftSpawnPoints;
    public Transform[] rightSpawnPoints;

    public GameObject SpawnEnemy(GameObject enemyPrefab, SpawnSide side, ConfiguratorEnemy configurator)
    {
      Transform spawnPoint = GetRandomSpawnPoint(side);

      GameObject enemyObject = Instantiate(enemyPrefab, spawnPoint.position, Quaternion.identity);
      Enemy.Enemy enemyComponent = enemyObject.GetComponent<Enemy.Enemy>();

      // A prefab without an Enemy component is destroyed and null is returned, so callers must
      // handle null.
      if (enemyComponent == null)
      {
        Debug.LogError("Enemy prefab needs Enemy script!");
        Destroy(enemyObject);
        return null;
      }

      // The side comes from world x rather than from the requested side: x below 0 counts as left,
      // and 0 or more counts as right.
      WaveManager.MovementSide movementSide = spawnPoint.position.x < 0f 
        ? WaveManager.MovementSide.Left 
        : WaveManager.MovementSide.Right;
      
      var enemyMoveConfigurator = movementSide == WaveManager.MovementSide.Left 
        ? WaveManager.Instance.leftSideConfigurator 
        : WaveManager.Instance.rightSideConfigurator;

      // Movement comes from the WaveManager side configurator, not from the configurator passed
      // in.
      var movement = enemyMoveConfigurator.GetMovement(enemyObject.transform);

      enemyComponent.Initialize(configurator.GetComponentCars(), movement, configurator.GetEnemyStats());

      if (movementSide == WaveManager.MovementSide.Right)
      {
        // Expects the first child to hold a SpriteRenderer and a child chain beneath it. The
        // grandchild's x offset is negated so that it sits on the mirrored side.
        enemyComponent.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = true;
        Transform grandchild = enemyComponent.transform.GetChild(0).GetChild(0);
        grandchild.localPosition = new Vector3(-grandchild.localPosition.x, grandchild.localPosition.y, grandchild.localPosition.z);
        grandchild.GetChild(0).GetComponent<SpriteRenderer>().flipY = false;


      }      return enemyObject;

    }

    private Transform GetRandomSpawnPoint(SpawnSide side)
    {
      // Both picks left when Random.value exceeds 0.5 and right otherwise. Any other enum value
      // falls back to the first left point.
      return side switch
      {
        SpawnSide.Left => leftSpawnPoints[Random.Range(0, leftSpawnPoints.Length)],
        SpawnSide.Right => rightSpawnPoints[Random.Range(0, rightSpawnPoints.Length)],
        SpawnSide.Both => Random.value > 0.5f ? leftSpawnPoints[Random.Range(0, leftSpawnPoints.Length)] 
          : rightSpawnPoints[Random.Range(0, rightSpawnPoints.Length)],
      _ => leftSpawnPoints[0]
      };
    }
    
    /// <summary>
    /// Replaces both spawn point arrays from code.
    /// </summary>
    public void SetPoints(Transform[] leftSpawnPoints, Transform[] rightSpawnPoints)
    {
      this.leftSpawnPoints = leftSpawnPoints;
      this.rightSpawnPoints = rightSpawnPoints;
    }
  }
}
