/*
 * Builds the player's health and XP bars from barPrefab under the "Bars" child of the object
 * tagged PlayerUI, then keeps them in step through events. Damage and heal shift the health bar by
 * the event amount, and XP gains add to the XP bar. A level-up empties the XP bar and sets its
 * maximum to the new threshold. Bar values change by event amounts and are not read back from
 * Health or PlayerStats.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    [RequireComponent(typeof(Health.Health))]
    [RequireComponent(typeof(PlayerStats))]
    public class PlayerUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject barPrefab;

        [SerializeField]
        private Color healthColor;

        [SerializeField]
        private Color xpColor;

        private GameObject _ui;
        private GameObject _bars;

        private Slider _healthBar;
        private Slider _xpBar;

        private Health.Health _health;

        private void Start()
        {
            _health = GetComponent<Health.Health>();
            _ui = GameObject.FindWithTag("PlayerUI");
            _bars = _ui.GetChildByName("Bars");

            // Without a Bars child no bars are built and no events are subscribed.
            if (_bars == null) return;

            _healthBar = CreateSlider(healthColor, _health.currentHealth, _health.maxHealth);
            _xpBar = CreateSlider(xpColor, 0, PlayerStats.Instance.xpToLevel);

            _xpBar.maxValue = PlayerStats.Instance.xpToLevel;

            _health.OnDamage += OnDamage;
            _health.OnHeal += OnHeal;
            PlayerStats.Instance.OnXpGained += UpdateXpBar;
            PlayerStats.Instance.OnLevelUp += ResetXpBar;
        }

        private void OnDestroy()
        {
            PlayerStats.Instance.OnXpGained -= UpdateXpBar;
            PlayerStats.Instance.OnLevelUp -= ResetXpBar;
        }

        private Slider CreateSlider(Color color, float defaultValue, float maxValue)
        {
            var obj = Instantiate(barPrefab, _bars.transform);
            var bar = obj.GetComponent<Slider>();

            bar.maxValue = maxValue;
            bar.value = defaultValue;
            
            SetSliderColor(bar.gameObject, color);

            return bar;
        }

        private void OnDamage(float dmg)
        {
            // Clamped to 0..maxHealth; for example, a bar at 20 hit for 30 shows 0.
            _healthBar.value = Mathf.Clamp(_healthBar.value - dmg, 0, _health.maxHealth);
        }

        private void OnHeal(float health)
        {
            _healthBar.value = Mathf.Clamp(_healthBar.value + health, 0, _health.maxHealth);
        }

        private void UpdateXpBar(long xp)
        {
            // A gain that triggers a level-up reaches this handler before OnLevelUp resets the
            // bar, because IncreaseXp raises OnXpGained first.
            _xpBar.value = Mathf.Clamp(_xpBar.value + xp, 0, PlayerStats.Instance.xpToLevel);
        }

        private void ResetXpBar(long level)
        {
            _xpBar.value = 0;
            _xpBar.maxValue = PlayerStats.Instance.xpToLevel;
        }

        private void SetSliderColor(GameObject obj, Color color)
        {
            var fillArea = obj.GetChildByName("Fill Area");
            
            if (fillArea == null) return;

            fillArea.transform.GetChild(0).GetComponent<Image>().color = color;
        }
    }
}
