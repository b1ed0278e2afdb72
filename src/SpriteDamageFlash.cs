/*
 * Briefly swaps a sprite's material for a flash material, then restores it after flashTime
 * seconds. Calling PlayFlash again stops the running flash first, so the timer restarts.
 */
using UnityEngine;

public class SpriteDamageFlash : MonoBehaviour
{
   [SerializeField] private SpriteRenderer _sr;
   private Material baseMat;
   [SerializeField] private Material Mat;
   [SerializeField] private float flashTime = 0.1f;
   private Coroutine _routine;

   /// <summary>
   /// Gives the renderer its own copy of its material and keeps that copy as the one to restore,
   /// rather than the shared asset.
   /// </summary>
   private void Awake() => baseMat = _sr.material= new Material(_sr.material);
   public void PlayFlash()
   {
      if (_routine != null) StopCoroutine(_routine);
      _routine = StartCoroutine(FlashRoutine());
   }

   private System.Collections.IEnumerator FlashRoutine()
   {
      _sr.material = Mat;
      yield return new WaitForSeconds(flashTime);
      _sr.material = baseMat;
      _routine = null;
   }
}
