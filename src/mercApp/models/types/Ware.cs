/*
 * Holds amounts of four resources and gives them value semantics: field-wise equality, lookup by
 * resource name, component-wise comparison, scaling and subtraction.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace mercApp.models.types
{
    public sealed class Ware
    {
        public int food;
        public int buildingMat;
        public int fuel;
        public int ammo;

        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor, matching JSON property names
        /// to the parameter names.
        /// </summary>
        [JsonConstructor]
        public Ware(int food, int buildingMat, int fuel, int ammo)
        {
            this.food = food;
            this.buildingMat = buildingMat;
            this.fuel = fuel;
            this.ammo = ammo;
        }

        // Copy constructor
        public Ware(Ware w) : this(w.food, w.buildingMat, w.fuel, w.ammo) { }

        public override bool Equals(object o)
        {
            var other = o as Ware;
            return other != null && other.food == food && other.buildingMat == buildingMat && other.fuel == fuel && other.ammo == ammo;
        }

        public override int GetHashCode()
        {
            return 0; // Not important for the time being...
        }

        public int this[string res]
        {
            get
            {
                // Names must match exactly; any other string, including a different casing, throws
                // ArgumentException.
                switch (res)
                {
                    case "food": return food;
                    case "buildingMat": return buildingMat;
                    case "fuel": return fuel;
                    case "ammo": return ammo;
                    default: throw new ArgumentException("resource type " + res + " invalid");
                }
            }
        }

        public static bool operator <=(Ware w1, Ware w2)
        {
            // This is a partial order: (1,5,0,0) <= (2,4,0,0) and (1,5,0,0) >= (2,4,0,0) are both
            // false because food and building material disagree.
            return w1.food <= w2.food && w1.buildingMat <= w2.buildingMat && w1.fuel <= w2.fuel && w1.ammo <= w2.ammo;
        }

        public static bool operator >=(Ware w1, Ware w2)
        {
            return w1.food >= w2.food && w1.buildingMat >= w2.buildingMat && w1.fuel >= w2.fuel && w1.ammo >= w2.ammo;
        }

        public static Ware operator *(Ware w1, int scalar)
        {
            // Works on a copy, so the left operand is unchanged; (2,3,0,1) * 3 gives (6,9,0,3).
            var w = new Ware(w1);

            w.food *= scalar;
            w.buildingMat *= scalar;
            w.fuel *= scalar;
            w.ammo *= scalar;

            return w;
        }

        public static Ware operator -(Ware w1, Ware w2)
        {
            // Results are not clamped: (5,2,0,0) - (3,4,0,0) gives (2,-2,0,0).
            return new Ware(w1.food - w2.food, w1.buildingMat - w2.buildingMat, w1.fuel - w2.fuel, w1.ammo - w2.ammo);
        }
    }
}
