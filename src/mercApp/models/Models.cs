/*
 * Static access point to the model singletons: each property forwards to the matching type's
 * instance, so callers write Models.town instead of Town.instance. The abstract class and
 * protected constructor keep it from being created directly. InitManager creates a
 * NextModelManager and stores it in a private static field, replacing any earlier one on a
 * repeated call.
 */
using mercApp.models.manager;
using UnityEngine;

namespace mercApp.models {

    public abstract class Models {    

        // ------------------------------------------------------------------------
        // P U B L I C
        // ------------------------------------------------------------------------

        public static User user     { get { return User.instance; } }
        public static Town town     { get { return Town.instance; } }
        public static Group group   { get { return Group.instance; } }
        public static Map map       { get { return Map.instance; } }
        public static Wares wares   { get { return Wares.instance; } }
        public static Constants con { get { return Constants.instance; } }
        public static Localization i18n { get { return Localization.instance; } }

        public static void InitManager() { nextManager = new NextModelManager(); }

        // ------------------------------------------------------------------------
        // P R O T E C T E D
        // ------------------------------------------------------------------------

        protected Models() {}

        // ------------------------------------------------------------------------
        // P R I V A T E
        // ------------------------------------------------------------------------

        private static NextModelManager nextManager;
    }    
}
