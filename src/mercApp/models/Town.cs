/*
 * Keeps a town's buildings, research levels, units, wares and its queue of pending jobs, and
 * derives rules from them. Upgrade and research checks combine level caps, required levels of
 * other buildings or research, queue occupancy and ware comparisons through Ware's <= operator.
 * Pending jobs are NextEntry items matched by clazz ("building", "research" or a unit class's
 * next-class string) and optionally type; their coin price and remaining count follow
 * App.ServerNow. Several methods read Models.town instead of this instance, so they assume this
 * town is the one Models exposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using mercApp.models.types;

namespace mercApp.models {

    public sealed class Town : ChangeEventSource<Town> {

        // ------------------------------------------------------------------------
        // P U B L I C
        // ------------------------------------------------------------------------

        public int version;
        public int townID;
        public Dictionary<string, Building> buildings;
        public Dictionary<string, int> research;
        public Dictionary<string, int> units;
        public Dictionary<string, int> defensePositions;
        public List<string> defenseBoosters;
        public Dictionary<string, int> recruitableUnits;
        /// <summary>
        /// Pending jobs keyed by nextID; the private GetNext and HasNext helpers scan the values,
        /// returning the first match in enumeration order.
        /// </summary>
        public Dictionary<int, NextEntry> next;
        public Ware wares;
        public Ware maxWares;
        public Ware production;

        public sealed class NextEntry {

            public int nextID;
            public string clazz;
            public string type;
            public int num;
            public DateTime dtStart;
            public DateTime dtEnd;

            /// <summary>
            /// Coins to finish now, from seconds left on the server clock. Up to 60000 seconds LOW
            /// applies, so 6000 s gives floor(0.0025 * 6000 + 1) = 16; beyond that HIGH gives 0.016
            /// per minute plus 135. Once dtEnd has passed it returns 0.
            /// </summary>
            public int GetCompletionCoins() {
                double s = (dtEnd - App.ServerNow).TotalSeconds;
                if(s <= 0) return 0;
                if(s <= Parameter.LOW) return Parameter.LOW.DoCalcCoins(s);
                return Parameter.HIGH.DoCalcCoins(s);
            }

            /// <summary>
            /// Assumes units finish evenly between dtStart and dtEnd: 10 units over 100 s with 25 s
            /// left give ceil(2.5) = 3. After dtEnd the result drops to zero or below.
            /// </summary>
            public int GetNumLeft() {
                double totalSeconds = (dtEnd - dtStart).TotalSeconds;
                double leftSeconds = (dtEnd - App.ServerNow).TotalSeconds;
                return (int) Math.Ceiling(num * leftSeconds / totalSeconds);
            }

            /// <summary>
            /// Linear coin price: t is the upper bound in seconds, m coins per second (converted
            /// from per minute), b the base coins.
            /// </summary>
            private class Parameter {
                public static readonly Parameter LOW = new Parameter(   60000, 0.15, 1);
                /// <summary>
                /// MaxValue as threshold lets HIGH cover every duration above LOW's.
                /// </summary>
                public static readonly Parameter HIGH = new Parameter(double.MaxValue, 0.016, 135);

                private double t;
                public double m, b;

                private Parameter(double threshold, double coinsPerMinute, double baseCoins) { t = threshold; m = coinsPerMinute/60; b = baseCoins; }

                /// <summary>
                /// Allows comparing a Parameter directly with a number of seconds, as
                /// GetCompletionCoins does.
                /// </summary>
                public static implicit operator double(Parameter p) { return p.t; }

                public int DoCalcCoins(double seconds) {
                    // Floored, then raised to at least 1 coin.
                    return (int) Math.Max(1, Math.Floor(m * seconds + b));
                }
            }
        }
        
        public sealed class Building {

            public string type;
            public int level;
            public int upgradeDuration;
            public Ware upgradeCosts;
            public Dictionary<string, int> buildingRequirements;
            public int energy;
            public int primaryEffect;
            public int nextPrimaryEffect;

            public string GetName() {
                return Models.i18n.Get(string.Format("building.{0}.name", type));
            }

            public Sprite GetIcon() {
                return GetCon().icon;
            }

            public Sprite GetProductionIcon() {
                return GetCon().productionIcon;
            }

            public string GetPrimaryEffect() {
                return Models.i18n.Get(string.Format("building.{0}.effect", type), "value", primaryEffect.ToString("N0"));
            }

            /// <summary>
            /// Shows the gain of the next level with sign and thousands separators, e.g. 1200 to
            /// 1500 gives "+300".
            /// </summary>
            public string GetPrimaryEffectGain() {
                return Models.i18n.Get(string.Format("building.{0}.effectGain", type), "value", string.Format("+{0:N0}", nextPrimaryEffect - primaryEffect));
            }

            public string GetDescription() {
                return Models.i18n.Get(string.Format("building.{0}.info", type));
            }

            public NextEntry GetNext() {
                // Looks in Models.town's queue, not in the town that holds this building.
                return Models.town.GetNextBuilding(type);
            }

            public Constants.Building GetCon() {
                return Models.con.buildings[type];
            }
        }

        /// <summary>
        /// Supply is the sum of non-negative energy, demand the negated sum of negative energy;
        /// supply 80 and demand 100 give 0.8, and no consumers give 1.0.
        /// </summary>
        public double energyLevel {
            get {
                int supply = 0;
                int demand = 0;
                foreach(Building b in buildings.Values) {
                    if(b.energy >= 0) supply += b.energy;
                    else demand -= b.energy;
                }

                double energyLevel = 1.0;
                if(demand > 0) energyLevel = ((double) supply) / demand;

                // a too large energyLevel would result in a too large energyPenalty,
                // which would be negated by rounding (Mathf.RoundToInt(0.9999 * x)).
                // thus excess energy should not be radiated back.
                return Math.Min(1.0, energyLevel);
            }
        }

        /// <summary>
        /// TryGetValue leaves level at 0 for unresearched types. Research needs a further cost
        /// entry, met requirements, and no research job queued at all, whatever its type.
        /// </summary>
        public bool MayResearch(Constants.Research r) {

            int level;
            research.TryGetValue(r.type, out level);
            if(level >= r.costs.Count) return false;

            // Each requirement maps a building type to a minimum level in Models.town.
            if(!r.buildingRequirements.All((e) => e.Value <= Models.town.buildings[e.Key].level)) return false;
            if(!r.researchRequirements.All((e) => e.Value <= Models.town.research[e.Key])) return false;

            if(HasNext("research")) return false;
            
            return true;
        }

        public bool IsStorageFull(string resource) {
            // True at or above the cap for that resource name.
            return wares[resource] >= maxWares[resource];
        }

        /// <summary>
        /// costs is indexed by the current level, so level 0 checks costs[0]; false once every
        /// level is researched.
        /// </summary>
        public bool HasSufficientWaresToResearch(Constants.Research r) {

            int level;
            research.TryGetValue(r.type, out level);
            if(level >= r.costs.Count) return false;

            return r.costs[level] <= Models.town.wares;
        }

        public NextEntry GetNextResearch(string type) {
            return GetNext("research", type);
        }

        public NextEntry GetNextUnits(string nextClass) {
            // Only the first queued job of the class is returned.
            return GetNext(nextClass);
        }

        public bool MayUpgrade(Building b) {
            // Blocked at max level, on unmet building requirements, or while this building type
            // already has a queued job.
            if(b.level >= b.GetCon().maxLevel) return false;
            if(!b.buildingRequirements.All((e) => e.Value <= buildings[e.Key].level)) return false;
            if(b.GetNext() != null) return false;
            return true;
        }

        public bool HasSufficientWaresToUpgrade(Building b) {
            return b.upgradeCosts <= Models.town.wares;
        }

        public bool HasSufficientWares(Ware w) {
            return w <= wares;
        }

        public int GetJobCoins() {
            // 10 coins once two or more building jobs are queued, otherwise 0.
            return GetNextCountByClass("building") >= 2 ? 10 : 0; 
        }

        // ------------------------------------------------------------------------
        // P R I V A T E
        // ------------------------------------------------------------------------

        private NextEntry GetNextBuilding(string type) { return GetNext("building", type); }

        private NextEntry GetNext(string nextClass, string type) {
            // First job matching both class and type, or null.
            return next.Values.FirstOrDefault((n) => n.clazz == nextClass && n.type == type);
        }

        private NextEntry GetNext(string nextClass) {
            return next.Values.FirstOrDefault((n) => n.clazz == nextClass);
        }

        private bool HasNext(string nextClass) {
            return next.Values.Any((n) => n.clazz == nextClass);
        }

        private bool HasNext(string nextClass, string type) {
            return next.Values.Any((n) => n.clazz == nextClass && n.type == type);
        }

        private int GetNextCountByClass(string nextClass) {
            return next.Values.Count((n) => n.clazz == nextClass);
        }
    }    
}
