using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;
using Contracts.ViewModel.ActiveRegion;
using Localisation;
using Localisation.Globalisation;
using Reactive.Bindings.Extensions;
using ApplicationCore;
using ReadOnlyReactiveProperty = Reactive.Bindings.ReadOnlyReactiveProperty;
using Utilities;
using Utilities.Windows;

namespace ViewModels.MainWindow.Contact
{
  /// <summary>
  /// Bindable contact card; equality with another contact view-model is by Id only.
  /// </summary>
  public class ContactViewModel : Observable, IEquatable<IContactViewModel>, IContactViewModel
  {
    private readonly IResourceLookup m_resourceLookup;
    private SkypeContactAvailability m_availability;
    private ImageSource m_image;
    private string m_line1;
    private string m_line2;
    private string m_line3;
    private string m_defaultAddress;
    private bool m_hasDefaultAddress;
    private Action m_contactAction;

    public delegate IContactViewModel ContactViewModelFactory();

    public ContactViewModel(IResourceLookup resourceLookup)
    {
      m_resourceLookup = resourceLookup;

      // The description is built here, while m_line1 is still null, so it never holds the
      // contact's name.
      SelectionCommand = new DelegateCommand(PerformAction, $"Select contact {m_line1}", "Select contact");
    }

    private void PerformAction()
    {
      m_contactAction?.Invoke();
    }

    /// <summary>
    /// The current <see cref="SkypeContactAvailability" /> of the contact.
    /// </summary>
    public SkypeContactAvailability Availability
    {
      get { return m_availability; }
      set { SetAndRaiseIfChanged(ref m_availability, value); }
    }
    /// <summary>
    /// The <see cref="ImageSource"/> representing the contact's photo.
    /// </summary>
    public ImageSource Image
    {
      get { return m_image; }
      set { SetAndRaiseIfChanged(ref m_image, value); }
    }
    /// <summary>
    /// The first line of text to be displayed in the external contact's display.
    /// </summary>
    public string Line1
    {
      get { return m_line1; }
      set { SetAndRaiseIfChanged(ref m_line1, value); }
    }
    /// <summary>
    /// The second line of text to be displayed in the external contact's display.
    /// </summary>
    public string Line2
    {
      get { return m_line2; }
      set { SetAndRaiseIfChanged(ref m_line2, value); }
    }
    /// <summary>
    /// The third line of text to be displayed in the external contact's display.
    /// </summary>
    public string Line3
    {
      get { return m_line3; }
      set { SetAndRaiseIfChanged(ref m_line3, value); }
    }
    /// <summary>
    /// The default (primary) device address for the contact.
    /// </summary>
    public string DefaultAddress
    {
      get { return m_defaultAddress; }
      private set { SetAndRaiseIfChanged(ref m_defaultAddress, value); }
    }
    /// <summary>
    /// A value indicating whether or not this <see cref="IContactViewModel"/> has a valid default address.
    /// </summary>
    public bool HasDefaultAddress
    {
      get { return m_hasDefaultAddress; }
      private set { SetAndRaiseIfChanged(ref m_hasDefaultAddress, value); }
    }
    /// <summary>
    /// The identifier of the contact.
    /// </summary>
    public string Id { get; private set; }
    /// <summary>
    /// A command that performs the action stored for this contact.
    /// </summary>
    public ICommand SelectionCommand { get; }

    /// <summary>
    /// Sets the contact, binding the ui to the new contact object.
    /// </summary>
    /// <param name="contact">The <see cref="IUIContact"/> to bind the ui to.</param>
    /// <param name="contactAction">Action to store and execute when the user interacts
    /// in some way with the view representing the contact.</param>
    public void SetContact(IUIContact contact, System.Action contactAction)
    {
      // Compared before Id is overwritten, so the first call, with Id still null, counts as a new
      // contact unless the contact's Id is also null.
      var isNewContact = Id != contact.Id;

      Id = contact.Id;
      Availability = contact.Availability;
      Line1 = contact.Line1;
      // The text doubles as resource key and fallback, so an unknown key displays as given.
      Line2 = m_resourceLookup.Lookup(contact.Line2, contact.Line2);
      Line3 = contact.Line3;
      DefaultAddress = m_resourceLookup.Lookup(contact.DefaultAddress, contact.DefaultAddress);
      // Tested on the raw address, not the looked-up text shown in DefaultAddress.
      HasDefaultAddress = !string.IsNullOrWhiteSpace(contact.DefaultAddress);
      m_contactAction = contactAction;
      // The image goes last so every text field is set even when the photo cannot be read.
      SetImage(contact.Photo, isNewContact);
    }

    /// <summary>
    /// Sets the photo of the current contact.
    /// </summary>
    /// <param name="photo">The photo to populate with, as a memory stream</param>
    /// <param name="isNewContact">A value indicating whether or not the photo is being set for a
    /// new skype contact (as apposed to an update).</param>
    private void SetImage(Stream photo, bool isNewContact)
    {
      // For an update of the same contact an existing photo is kept and the stream is not read
      // again.
      if (!isNewContact && Image != null)
      {
        return;
      }

      if (isNewContact)
      {
        // Cleared first so a new contact never shows the previous contact's photo, even when its
        // own photo is missing or bad.
        Image = null;
      }

      if (photo == null)
      {
        return;
      }
      
      // The photo is copied into an array so the bitmap can be decoded from a stream this method
      // owns; read errors or an empty photo leave Image as it is.
      byte[] bytes;
      using (MemoryStream ms = new MemoryStream())
      {
        try
        {    
          photo.CopyTo(ms);
          bytes = ms.ToArray();
          if (bytes.Length <= 0)
          {
            return;
          }
        }
        catch
        {
          return;
        }
      }

      try
      {
        BitmapImage image;
        using (MemoryStream mem = new MemoryStream(bytes))
        {
          mem.Position = 0;
          image = new BitmapImage();
          image.BeginInit();
          image.StreamSource = mem;
          // OnLoad decodes during EndInit, so the stream can be disposed when the using block
          // ends.
          image.CacheOption = BitmapCacheOption.OnLoad;
          image.EndInit();
          // Freezing makes the bitmap read-only and usable from any thread.
          image.Freeze();
        }

        Image = image;
      }
      catch (Exception)
      {
        // ignored
      }
    }

    public bool Equals(IContactViewModel other)
    {
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      if (other == null)
      {
        return false;
      }

      // Throws if this Id is null; a null other Id just gives false.
      return Id.Equals(other.Id);
    }
  }
}
