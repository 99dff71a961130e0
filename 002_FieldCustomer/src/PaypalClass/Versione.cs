/*
 * Holds the library's version number and date and joins them into one display string.
 */
using System;

namespace PaypalClass {
    public class Versione {
        public static readonly String VERSION_NUMBER = "1.0.0";
        public static readonly String VERSION_DATE = "19/01/2021";
        public static readonly String COMPLETE_VERSION = VERSION_NUMBER + " del " + VERSION_DATE;
    }
}
