/*
 * Colours one unit icon of the damage matrix and writes its ratio as a pair.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp.core;
using System;

namespace prefabs {

    public class DamageMatrixIcon : MonoBehaviour {

        public string unitType;
        public Image unitIcon;
        public Text ratioText;

        public void SetRatio(float ratio, float min, float max) {
            // Color.Lerp clamps its factor to 0..1. Below 1 the inverse is shown, so 0.4 reads
            // "2.5 : 1". Above 1, a ratio of 2 with max 3 lands halfway from yellow to green and
            // reads "1 : 2".
            if (ratio < 1) {
                unitIcon.color = Color.Lerp(Color.red, Color.yellow, ratio - min);
                ratioText.text = string.Format("{0} : 1", Math.Round(1 / ratio, 1));
            } else if (ratio > 1) {
                unitIcon.color = Color.Lerp(Color.yellow, Color.green, (ratio - 1) / (max - 1));
                ratioText.text = string.Format("1 : {0}", Math.Round(ratio, 1));
            } else {
                unitIcon.color = Color.white;
                ratioText.text = "1 : 1";
            }
        }

    }

}
