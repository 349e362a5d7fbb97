/*
 * Keeps one timer per unit type queued in the town's next list, so built units are added to the
 * town while the app runs. Each Town change matches unitBattle and unitDefense entries by unit
 * type: new types get an entry and timer, and known ones take the new model. Entries whose model
 * is no longer in the town's list lose their timer and are dropped. When a timer fires, one unit
 * is added to Models.town.units, the remaining count is recomputed and a town change is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mercApp.core;

namespace mercApp.models.manager
{
    public sealed class NextModelManager
    {
        private List<UnitNextEntry> _unitNextEntries = new List<UnitNextEntry>();

        public NextModelManager()
        {
            Town.Changed += OnTownChanged;
        }

        void OnTownChanged(object sender, ChangedArgs<Town> e)
        {
            foreach (var entry in e.Now.next.Values)
            {
                if (entry.clazz == "unitBattle" || entry.clazz == "unitDefense")
                {
                    var unitEntry = _unitNextEntries.FirstOrDefault(elem => elem.model.type == entry.type);
                    if (unitEntry == null)
                        _unitNextEntries.Add(new UnitNextEntry(entry));
                    else
                        unitEntry.UpdateModel(entry);
                }
            }

            // Iterates over a copy because entries are removed inside the loop.
            foreach (var unitEntry in _unitNextEntries.ToArray())
            {
                // UpdateModel stores the incoming entry, so entries still present are found here.
                if (!e.Now.next.ContainsValue(unitEntry.model))
                {
                    unitEntry.Deregister();
                    _unitNextEntries.Remove(unitEntry);
                }
            }
        }

        private sealed class UnitNextEntry
        {
            private TimerController.Timer _unitTimer;

            public UnitNextEntry(Town.NextEntry model)
            {
                this.model = model;
                int duration = Models.con.units[model.type].duration;
                // The unit's build duration from config is passed along with the end time.
                _unitTimer = TimerController.RegisterTimer(model.dtEnd, OnUnitFinish, duration);
                AdjustModelByPasedTime();
            }

            public Town.NextEntry model { get; private set; }

            private void OnUnitFinish(double totalSecondsTillEnd)
            {
                // The first finished unit of a type creates its count at 1.
                if (Models.town.units.ContainsKey(model.type))
                    Models.town.units[model.type]++;
                else
                    Models.town.units.Add(model.type, 1);

                AdjustModelByPasedTime();
                Town.MaybeFireChanged(null, Models.town);
            }

            public void Deregister()
            {
                TimerController.DeregisterTimer(_unitTimer);
            }

            public void UpdateModel(Town.NextEntry model)
            {
                // More units of the type move the end later, so the timer runs on to the new end.
                if (model.dtEnd != this.model.dtEnd)
                {
                    Deregister();
                    _unitTimer = TimerController.RegisterTimer(model.dtEnd, OnUnitFinish, Models.con.units[model.type].duration);
                }
                this.model = model;
                AdjustModelByPasedTime();
            }

            private void AdjustModelByPasedTime()
            {
                // Remaining units are the seconds left over the build duration, rounded up.
                // Example: 250 s left and 100 s per unit give ceil(249/100) = 3. Subtracting one
                // second counts a unit finishing within the next second as done.
                double secondsLeft = model.dtEnd.Subtract(App.ServerNow).TotalSeconds - 1;
                int duration = Models.con.units[model.type].duration;
                model.num = (int)Math.Ceiling(secondsLeft / duration);
            }
        }
    }
}
