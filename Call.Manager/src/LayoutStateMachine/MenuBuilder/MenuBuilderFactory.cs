/*
 * Holds one menu builder for each call state, from none through offering, ringback, connected,
 * held and parked to the transfer stages. Callers pick a builder by state through IMenuBuilder
 * properties without knowing the concrete types. The builders are injected as concrete classes and
 * stored once; the factory creates none of them. The static BuildEmptyMenu gives a menu with no
 * actions and no default.
 */
using System.Linq;
using Call.Manager.LayoutStateMachine.MenuBuilder.Builders;
using Contracts.Menus;

namespace Call.Manager.LayoutStateMachine.MenuBuilder
{
    internal class MenuBuilderFactory : IMenuBuilderFactory
    {
        public IMenuBuilder None { get; }
        public IMenuBuilder Offering { get; }
        public IMenuBuilder Ringback { get; }
        public IMenuBuilder Connected { get; }
        public IMenuBuilder Held { get; }
        public IMenuBuilder Parked { get; }
        public IMenuBuilder SupervisedTransfer { get; }
        public IMenuBuilder Transferring { get; }
        public IMenuBuilder StartingSupervisedTransfer { get; }
        public IMenuBuilder SupervisedTransferSwapped { get; }

        /// <summary>
        /// Held receives a MenuBuilderHold. The concrete parameter types are what let the container
        /// supply each builder.
        /// </summary>
        public MenuBuilderFactory(MenuBuilderNone none, MenuBuilderOffering offering, MenuBuilderRingback ringback, MenuBuilderConnected connected,
        MenuBuilderHold held, MenuBuilderParked parked, MenuBuilderSupervisedTransfer supervisedTransfer, MenuBuilderTransferring transferring,
        MenuBuilderStartingSupervisedTransfer startingSupervisedTransfer, MenuBuilderSupervisedTransferSwapped supervisedTransferSwapped
            )
        {
            None = none;
            Offering = offering;
            Ringback = ringback;
            Connected = connected;
            Held = held;
            Parked = parked;
            SupervisedTransfer = supervisedTransfer;
            Transferring = transferring;
            StartingSupervisedTransfer = startingSupervisedTransfer;
            SupervisedTransferSwapped = supervisedTransferSwapped;
        }

        /// <summary>
        /// Each call returns a new Menu. Because Menu compares by value, all such empty menus are
        /// equal, and each has the hash 17.
        /// </summary>
        public static IMenu BuildEmptyMenu()
        {
            return new Menu(Enumerable.Empty<IAction>(), null);
        }
    }
}
