// Stand-in for the DestroyIt asset (namespace DestroyIt): not the asset itself; only the members this game calls, written from its callers.
// No debris: a Destructible keeps its hit points and, at 0, raises DestroyedEvent once and destroys its GameObject.

using UnityEngine;

namespace DestroyIt
{
    public delegate void DestroyedEventHandler();

    public class Destructible : MonoBehaviour
    {
        public float TotalHitPoints = 50f;
        public float CurrentHitPoints = 50f;

        // Runtime state, not copied by Instantiate (as Unity serializes neither).
        [field: System.NonSerialized] public bool IsDestroyed { get; private set; }

        [field: System.NonSerialized] public event DestroyedEventHandler DestroyedEvent;

        private void Awake()
        {
            CurrentHitPoints = TotalHitPoints;
        }

        public void ApplyDamage(int amount)
        {
            if (IsDestroyed) return;
            CurrentHitPoints -= amount;
            if (CurrentHitPoints > 0f) return;
            CurrentHitPoints = 0f;
            IsDestroyed = true;
            DestroyedEvent?.Invoke();
            Object.Destroy(gameObject);
        }
    }
}
