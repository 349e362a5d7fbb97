/*
 * Defines the two fixed unit classes, battle and defense, each tying a class name, the clazz of
 * its queued jobs, a title key and its unit list from constants. FromString and FromBuildingType
 * map names to them and throw ArgumentException for anything else. Counts read Models.town:
 * stationed units match through the constants' clazz, queued ones through the next-class string.
 * The static fields read Models.con during type initialization, so constants must be loaded before
 * UnitClass is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace mercApp.models {

    public sealed class UnitClass {
        private readonly string _name;
        private readonly string _nextClass;
        private readonly string _titleID;
        private readonly List<Constants.Unit> _units;

        public static readonly UnitClass BATTLE  = new UnitClass("battle",  "unitBattle",  "title.offense", Models.con.battleUnits);
        public static readonly UnitClass DEFENSE = new UnitClass("defense", "unitDefense", "title.defense", Models.con.defenseUnits);

        private UnitClass(string name, string nextClass, string titleID, List<Constants.Unit> units) {
            _name = name;
            _nextClass = nextClass;
            _titleID = titleID;
            _units = units;
        }

        public override string ToString() {
            return _name;
        }

        public string GetTitle() {
            return Models.i18n.Get(_titleID);
        }

        public List<Constants.Unit> GetUnits() {
            return _units;
        }

        public Constants.Unit GetFirstUnit() {
            // Throws if the class has no units.
            return _units[0];
        }

        public int GetRecruitableUnitCount() {
            // The dictionary indexer throws when the town has no entry for this name.
            return Models.town.recruitableUnits[_name];
        }

        public int GetUnitCount() {
            // Sums town units whose constant clazz equals this name, e.g. 3 riflemen plus 4
            // snipers give 7.
            return Models.town.units.Where(e => Models.con.units[e.Key].clazz == _name).Sum(e => e.Value);
        }

        public int GetNextUnitCount() {
            // Units still pending across every queued job of this class; a job past its end counts none.
            return Models.town.next.Values.Where(n => n.clazz == _nextClass).Sum(n => Math.Max(0, n.GetNumLeft()));
        }

        public Town.NextEntry GetNext() {
            return Models.town.GetNextUnits(_nextClass);
        }


        public static UnitClass FromString(string name) {
            switch(name) {
                case "battle":  return BATTLE;
                case "defense": return DEFENSE;
                default: throw new ArgumentException("name = "+name);
            }
        }

        public static UnitClass FromBuildingType(string name) {
            switch(name) {
                // The barracks building maps to the battle class.
                case "barracks": return BATTLE;
                case "defense":  return DEFENSE;
                default: throw new ArgumentException("name = "+name);
            }
        }
    }
}
