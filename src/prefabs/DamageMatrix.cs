/*
 * Compares one unit's power with each unit of the opposing class and passes each ratio, with the
 * lowest and highest found, to the matching icon.
 */
using System.Collections.Generic;
using mercApp.models;
using UnityEngine;

namespace prefabs
{
    public class DamageMatrix : MonoBehaviour
    {
        public DamageMatrixIcon[] icons;

        public void ShowWith(Constants.Unit unit)
        {
            var ratios = new Dictionary<string, float>();

            // Battle units are compared with defense units; every other class is compared with
            // battle units.
            var list = unit.clazz == "battle" ? Models.con.defenseUnits : Models.con.battleUnits;
            // Min and max start at 1, so the range always includes 1; ratios 1.5 and 2 give min 1
            // and max 2.
            var min = 1f;
            var max = 1f;
            foreach (var opponent in list)
            {
                var num = unit.power[opponent.type];
                var denum = opponent.power[unit.type];
                // The unit's power against the opponent over the opponent's power against it, e.g.
                // 30 / 20 = 1.5.
                var ratio = ((float) num/(float) denum);
                ratios.Add(opponent.type, ratio);

                if (ratio < min)
                {
                    min = ratio;
                }

                if (ratio > max)
                {
                    max = ratio;
                }
            }

            

            foreach (var icon in icons)
            {
                // For a battle unit, the icon's type is mapped through battleUnit2defenseUnit to
                // find its ratio.
                var type = unit.clazz == "battle" ? Models.con.battleUnit2defenseUnit[icon.unitType] : icon.unitType;
                icon.SetRatio(ratios[type], min, max);
            }
        }
    }
}
