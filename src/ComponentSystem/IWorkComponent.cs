/*
 * Contract for a leveled component; UpgradeSystem compares Level with the module's maximum and
 * calls Upgrade with a factor.
 */
using UnityEngine;

namespace ComponentSystem
{
    public interface IWorkComponent
    {
        public int Level { get; }
        public void Initialize();
        public void Update();
        public void Upgrade(float value);
    }
}
