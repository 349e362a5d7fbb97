/*
 * Holds stored wares and their caps per building, keyed by string, as a model derived from
 * ChangeEventSource.
 */
using System.Collections.Generic;

namespace mercApp.models {
    public sealed class Wares : ChangeEventSource<Wares> {

        // ------------------------------------------------------------------------
        // P U B L I C
        // ------------------------------------------------------------------------

        public Dictionary<string, BuildingWares> buildings;
        public class BuildingWares {
            public int wares;
            public int maxWares;
        }
    }

}
