/*
 * Holds the map's sectors and derives values from their unit counts: the loot a sector yields,
 * whether a sector may switch opponent, the earliest liberation time, and localized region names.
 * Unit costs come from Models.con and texts from Models.i18n.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using mercApp.models.types;

namespace mercApp.models {

    public sealed class Map : ChangeEventSource<Map> {

        /// <summary>
        /// Share of the summed unit cost returned as loot; 10 units costing 20 food each give
        /// RoundToInt(20 * 10 * 0.5) = 100 food.
        /// </summary>
        private const float LOOT_FACTOR = 0.5f;
        /// <summary>
        /// Minimum total of units, summed over all unit types, for a sector to switch opponent.
        /// </summary>
        private const int SWITCH_MIN_UNITS = 15;

        // ------------------------------------------------------------------------
        // P U B L I C
        // ------------------------------------------------------------------------

        public int version;
        public List<Sector> sectors;

        public sealed class Sector {
            
            public int sectorID;
            public Dictionary<string, int> units;
            public DateTime? dtBattleEnd;
            public DateTime? dtLiberation;
            
            public bool MaySwitchOpponent() {
                // Sums counts across every unit type, so 8 + 7 = 15 passes while 14 fails.
                int n = units.Sum(u => u.Value);
                return n >= SWITCH_MIN_UNITS;
            }
        }

        /// <summary>
        /// sectorID is used as a list index, so it must be a position within sectors. Every unit is
        /// priced as the first battle unit, whatever its type key.
        /// </summary>
        public Ware GetSectorLoot(int sectorID) {
            Ware r = new Ware(0, 0, 0, 0);

            // only units count, because they carry all the stuff :)
            Sector sector = sectors[sectorID];
            Constants.Unit unit = Models.con.battleUnits[0];
            int n = sector.units.Sum(u => u.Value);
            r.food        = Mathf.RoundToInt(unit.costs.food        * n * LOOT_FACTOR);
            r.fuel        = Mathf.RoundToInt(unit.costs.fuel        * n * LOOT_FACTOR);
            r.ammo        = Mathf.RoundToInt(unit.costs.ammo        * n * LOOT_FACTOR);
            r.buildingMat = Mathf.RoundToInt(unit.costs.buildingMat * n * LOOT_FACTOR);

            return r;
        }

        public DateTime? GetNextDtLiberation() {
            // Min over nullable dates skips null entries and returns null when no sector has a
            // liberation time.
            return sectors.Min(sector => sector.dtLiberation);
        }

        public string GetRegionName(int region) {
            return Models.i18n.Get("map.region."+region);
        }
    }
}
