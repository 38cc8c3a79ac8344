/*
 * Maps string keys to BoundsRect values. The property is get-only, but the entries of the returned
 * dictionary can still be changed.
 */
using System.Collections.Generic;

namespace Contracts.Preference
{
    public interface IWpfPreferences
    {
        IDictionary<string, BoundsRect> WindowsBounds { get; }
    }
}
