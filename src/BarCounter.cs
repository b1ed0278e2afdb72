/*
 * Fills a slider each frame with CounterKm progress as current over max; 250 of 1000 gives 0.25.
 * Initialize must run before the first Update reads _counterKm.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarCounter : MonoBehaviour
{
    [SerializeField] private Slider _counterBarSlider;

    private CounterKm _counterKm;
    public void Initialize(CounterKm counterKm)
    {
        _counterKm = counterKm;
        UpdateCounter(_counterKm.CurrentCount);
    }
    private void Update()
    {
        UpdateCounter(_counterKm.CurrentCount);
    }
    private void UpdateCounter(float count)
    {
        _counterBarSlider.value = count / _counterKm.MaxCount;
    }
}
