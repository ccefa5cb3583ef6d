/*
 * Declares serializable histogram quality levels with explicit, non-sequential integer values
 * rather than default ordinal numbering.
 */
using System;

namespace Chromatica.Operators
{
    [Serializable]
    public enum HistogramQuality
    {
        Low = 140,
        Medium = 220,
        High = 400
    }
}
