/*
 * Declares an interface whose implementers expose a settable Guid identifier.
 */
using System;

namespace BoardBaseClasses {
    public  interface BoardRunnable {
        Guid Guid { get; set; }
    }
}
