/*
 * Static registry of the six tutorial steps, built on first use and shared afterwards, so each
 * accessor returns the same instance on every call. Reset deletes the PlayerPrefs entry stored
 * under each step's name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using mercApp.models;

namespace mercApp.tutorial
{
    class Tutorial
    {
        /// <summary>
        /// Keyed by each step's stepName, which is also its PlayerPrefs key in Reset.
        /// </summary>
        private static Dictionary<string, ATutorialStep> _steps;
        private static bool _initialized = false;

        private static void Init()
        {
            // The guard constructs each step once, so GroupHint subscribes to User changes only
            // once.
            if (_initialized)
            {
                return;
            }
            _steps = new Dictionary<string, ATutorialStep>(){
                               { Welcome.stepName, new Welcome() },
                               { ClanSectorSolo.stepName, new ClanSectorSolo() },
                               { ClanSectorGrouped.stepName, new ClanSectorGrouped() },
                               { MapHint.stepName, new MapHint() },
                               { Victory.stepName, new Victory() },
                               { GroupHint.stepName, new GroupHint() },
                           };
            _initialized = true;
        }

        private static ATutorialStep Step(string stepName)
        {
            Init();
            if (!_steps.ContainsKey(stepName))
            {
                // An unknown name throws. The public accessors pass only registered names.
                throw new Exception("illegal tutorial step called: " + stepName);
            }
            return _steps[stepName];
        }

        public static void Reset()
        {
            // Init runs first, so Reset clears every step's key even if no step has been used yet.
            Init();
            foreach (string key in _steps.Keys)
            {
                PlayerPrefs.DeleteKey(key);
            }
        }

        public static ATutorialStep WelcomeStep()
        {
            return Step(Welcome.stepName);
        }

        public static ATutorialStep ClanSectorSoloStep()
        {
            return Step(ClanSectorSolo.stepName);
        }

        public static ATutorialStep ClanSectorGroupedStep()
        {
            return Step(ClanSectorGrouped.stepName);
        }

        public static ATutorialStep MapStep()
        {
            return Step(MapHint.stepName);
        }

        public static ATutorialStep VictoryStep()
        {
            return Step(Victory.stepName);
        }

        public static ATutorialStep GroupStep()
        {
            return Step(GroupHint.stepName);
        }
    }
}
