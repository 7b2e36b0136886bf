using System;
using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// The player's health and stamina. It is the player's hitbox: weapons attach their damage
    /// scripts to it, and touching a pickup collects it.
    /// </summary>
    public class PlayerStats : MonoBehaviour, IDamageableHitbox
    {
        /** Raised once when health reaches 0, with the last hit's direction and the player's AudioSource */
        public Action<Vector3, AudioSource> OnDeath;

        /** Raised whenever health is set or changes, with the player's AudioSource */
        public Action<(int current, int max), AudioSource> OnHealthChanged;

        /** Stamina regained per second, up to the maximum */
        [SerializeField] private float staminaRegenRate = 10f;

        /** How far a knockback hit pushes the player */
        [SerializeField] private float knockBackDistance = 1f;

        private AudioSource audioSource;

        private int maxHealth;
        private int currentHealth;
        private float maxStamina;
        private float currentStamina;
        private bool isDead;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Called by GameManager once the scene has started: the maximums are the base values plus
        /// one upgrade value per upgrade of that type placed on the saved grid; both stats start full.
        /// </summary>
        public void delayedStart()
        {
            maxHealth = Constants.BASE_VALUES[UpgradeType.Health]
                + Constants.UPGRADE_VALUES[UpgradeType.Health] * PlayerLoadout.getUpgradeCount(UpgradeType.Health);
            maxStamina = Constants.BASE_VALUES[UpgradeType.Stamina]
                + Constants.UPGRADE_VALUES[UpgradeType.Stamina] * PlayerLoadout.getUpgradeCount(UpgradeType.Stamina);

            currentHealth = maxHealth;
            currentStamina = maxStamina;
            OnHealthChanged?.Invoke((currentHealth, maxHealth), audioSource);
        }

        private void Update()
        {
            currentStamina = Mathf.Min(currentStamina + staminaRegenRate * Time.deltaTime, maxStamina);
        }

        /// <summary>
        /// Spends amount of stamina; when less than that is left, nothing is spent and false comes back.
        /// </summary>
        public bool useStamina(int amount)
        {
            if (currentStamina < amount)
            {
                return false;
            }
            currentStamina -= amount;
            return true;
        }

        /// <summary>
        /// Lowers health, never below 0; a knockback pushes the player along the hit direction,
        /// kept level with the ground. Returns whether the player is dead.
        /// </summary>
        public bool takeDamage(int amount, Vector3 direction, bool applyKnockBack = false)
        {
            // A dead player takes no more damage, so OnDeath is raised only once.
            if (isDead)
            {
                return true;
            }

            currentHealth = Mathf.Max(currentHealth - amount, 0);

            if (applyKnockBack)
            {
                Vector3 push = new Vector3(direction.x, 0f, direction.z).normalized;
                transform.position += push * knockBackDistance;
            }

            OnHealthChanged?.Invoke((currentHealth, maxHealth), audioSource);

            if (currentHealth == 0)
            {
                isDead = true;
                OnDeath?.Invoke(direction, audioSource);
            }
            return isDead;
        }

        /** Attaches the damage script of the DamageSO to the player */
        public bool applyDamageScript(DamageSO damageSO, Vector3 direction, bool applyKnockBack = false)
        {
            return damageSO.attachDamage(gameObject, direction, applyKnockBack);
        }

        public IDamageable getDamageable()
        {
            return this;
        }

        /** Touching a pickup collects it and removes it from the world */
        private void OnTriggerEnter(Collider other)
        {
            if (other.TryGetComponent(out PickupHandler pickup))
            {
                pickup.PickedUpFunction();
                Destroy(pickup.gameObject);
            }
        }
    }
}
