/*
 * Exposes one OnTick event for subscribers to attach handlers to.
 */
using System;

namespace Utilities
{
    public interface ISecondTicker
    {
        event EventHandler OnTick;
    }
}
