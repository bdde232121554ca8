/*
 * Shows a paused level-up choice whenever PlayerStats raises a level-up. Item input is disabled,
 * time is frozen, and buttons are built for randomStatsToGive random stat changes and
 * randomItemsToGive random items, drawn with repetition from the configured lists. Clicking any
 * button re-enables input and applies its stat change or item pickup. It then hides the container,
 * destroys all buttons and restores normal time.
 */
using System;
using System.Collections.Generic;
using Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Player
{
    public class PlayerLevelUpUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject buttonPrefab;
        [SerializeField]
        private GameObject buttonContainer;
        [SerializeField]
        private List<StatsChangeItem> stats;
        [SerializeField]
        private List<ItemDetails> dropableItems;
        [SerializeField]
        private int randomStatsToGive = 3;
        [SerializeField]
        private int randomItemsToGive = 2;
        
        public static PlayerLevelUpUI Instance;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            // Subscribing in Start relies on PlayerStats.Instance being set in its Awake, which
            // for objects loaded with the scene runs before any Start.
            PlayerStats.Instance.OnLevelUp += ShowLevelUpButtons;
        }

        private void OnDestroy()
        {
            PlayerStats.Instance.OnLevelUp -= ShowLevelUpButtons;
        }

        private void ShowLevelUpButtons(long level)
        {
            PlayerActions.Instance.OnDisable();
            
            buttonContainer.SetActive(true);
            // Scaled time stays frozen until DestroyUi sets it back to 1 after a choice.
            Time.timeScale = 0f;

            var randomStats = new List<StatsChangeItem>();
            for (var i = 0; i < randomStatsToGive; i++)
            {
                // Picks are independent, so the same stat or item can appear on more than one
                // button.
                var randomIndex = Random.Range(0, stats.Count);
                randomStats.Add(stats[randomIndex]);
            }

            var randomItems = new List<ItemDetails>();
            for (var i = 0; i < randomItemsToGive; i++)
            {
                var randomIndex = Random.Range(0, dropableItems.Count);
                randomItems.Add(dropableItems[randomIndex]);
            }

            foreach (var curStats in randomStats)
            {
                var button = Instantiate(buttonPrefab, buttonContainer.transform);
                // The value is rolled once when the button is built, so its label and the applied
                // amount match. A negative roll reads "Decrease", and rolls below the midpoint get
                // "+" rather than "++". For example, with a range of -2 to 6 the midpoint is 2, so
                // a roll of 1 shows "Increase … +" and a roll of 4 shows "Increase … ++".
                var value = Random.Range(curStats.minValue, curStats.maxValue);
                var statsText = value < 0 ? "Decrease" : "Increase";
                var hRatingText = value < ((curStats.minValue + curStats.maxValue) / 2) ? "+" : "++";

                var text = button.GetComponentInChildren<TextMeshProUGUI>();
                text.text = statsText + " " + curStats.buttonText + " " + hRatingText;

                // foreach declares a fresh variable each pass, so each lambda keeps its own stat
                // and roll.
                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    PlayerActions.Instance.OnEnable();
                    OnLevelUpButtonClicked(curStats, value);
                });
            }

            foreach (var item in randomItems)
            {
                var button = Instantiate(buttonPrefab, buttonContainer.transform);

                var text = button.GetComponentInChildren<TextMeshProUGUI>();
                text.text = $"Get Item {item.name}";

                button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    PlayerActions.Instance.OnEnable();
                    OnLevelUpButtonClicked(item);
                });
            }
        }

        private void OnLevelUpButtonClicked(StatsChangeItem item, float value)
        {
            Debug.Log("Level Up Button Clicked chosen " + item.buttonText);

            // If the stats asset is missing or the name is not found, PlayerStats leaves
            // everything unchanged.
            PlayerStats.Instance.IncreaseStatByName(item.statName, value);

            DestroyUi();
        }
        
        private void OnLevelUpButtonClicked(ItemDetails item)
        {
            Debug.Log("Level Up Button Clicked chosen Item " + item.name);

            PlayerInventory.Instance.HandleItemPickup(item);

            DestroyUi();
        }

        private void DestroyUi()
        {
            buttonContainer.SetActive(false);
            DestroyButtons();

            Time.timeScale = 1f;
        }

        private void DestroyButtons()
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // the transform does not disturb the loop.
            foreach (Transform button in buttonContainer.transform)
            {
                Destroy(button.gameObject);
            }
        }
    }
}
