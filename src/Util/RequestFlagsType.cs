/*
 * Request options as bit flags combined with bitwise OR; each value is its own power of two, so
 * SchemaValidation | MtomEncoding is 17.
 */
using System;
using Dradatix.Core.Util;

namespace Dradatix.Core.Util
{

    [Flags]
    internal enum RequestFlagsType
    {
        None = 0,

        SchemaValidation = 1,

        /// <summary>
        /// Marked obsolete as an error, so any use of this member fails to compile.
        /// </summary>
        [Obsolete("No current intention to implement this option, so marked as deprecated.", true)]
        SchematronValidation = 2,

        [Obsolete("No current intention to implement this option, so marked as deprecated.", true)]
        XbrlValidation = 4,

        Security = 8,

        MtomEncoding = 16,

        [Obsolete("No current intention to implement this option, so marked as deprecated.", true)]
        MessageTypeValidation = 32

    }
}
