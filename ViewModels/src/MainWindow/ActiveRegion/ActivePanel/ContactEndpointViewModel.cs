/*
 * Wraps one actionable endpoint for display: the constructor copies its address, resolves a
 * display label for its type through the resource lookup and keeps its action, which the selection
 * command runs before tracing the selected address.
 */
using System;
using System.Windows.Input;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.ViewModel.ActiveRegion;
using Localisation.Globalisation;
using Utilities.Windows;

namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
  public class ContactEndpointViewModel : IContactEndpointViewModel
  {
    #region Fields

    private readonly ILogger m_logger;
    private readonly Action m_endpointAction;

    #endregion

    #region Constructor

    public ContactEndpointViewModel(IUIActionableEndpoint endpoint, IResourceLookup lookup, ILogger logger)
    {
      m_logger = logger;
      Address = endpoint.Address;
      AddressType = lookup.Lookup(endpoint.NameResourceId);
      m_endpointAction = endpoint.EndpointAction;

      EndpointSelectionCommand = new DelegateCommand(PerformSelection, "Select endpoint", string.Empty);
    }

    #endregion

    #region Properties

    public ICommand EndpointSelectionCommand { get; }

    public string AddressType { get; }

    public string Address { get; }
    #endregion

    #region Methods

    private void PerformSelection()
    {
      // The endpoint's action runs first, and the trace line is written only after it returns, so
      // an exception from the action also skips the log.
      m_endpointAction.Invoke();

      m_logger.TraceStructured("Select [Endpoint={Address}]", Address);
    }
    #endregion
  }
}
