using System;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The caller to pop up a screen for: the caller's name and address.
    /// </summary>
    public class ScreenPopArgs : EventArgs
    {
        public ScreenPopArgs(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; }
        public string Address { get; }
    }
}
