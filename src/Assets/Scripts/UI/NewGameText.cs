/*
 * Picks one of two promotional messages at startup by comparing the current UTC time with a fixed
 * release moment.
 */
using System;
using TMPro;
using UnityEngine;

namespace UI
{
    public class NewGameText : MonoBehaviour
    {
        private static readonly DateTime ReleaseDate = new(2025, 11, 3, 0, 0, 0, DateTimeKind.Utc);

        [SerializeField]
        private TextMeshProUGUI text;

        private void Start()
        {
            DateTime now = DateTime.UtcNow;
            // The teaser is shown up to and including the release moment and the launch message
            // after it; the check runs once, in Start.
            text.text = now <= ReleaseDate
                ? "Check out our NEW GAME!"
                : "Our new game is OUT NOW!";
        }
    }
}
