/*
 * Contract for anything that takes integer damage and exposes its Transform.
 */
using UnityEngine;

namespace Health
{
    public interface IDamageable
    {
        public void TakeDamage(int damage);
        public Transform Transform {get;}
    }
}
